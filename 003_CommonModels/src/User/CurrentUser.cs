/*
 * Keeps process-wide session values in static properties that any code can read or replace;
 * nothing ties IsLoggedIn to whether UserModel is set.
 */
using Common.Enums;

namespace Common.Models.User
{
    public static class CurrentUser
    {
        public static UserModel UserModel { get; set; }
        public static bool IsLoggedIn { get; set; }
        public static string ServerUrl { get; set; }
        public static string Service { get; set; }
        public static bool IsCDRAvailable { get; set; }

        public static Role Role
        {
            get
            {
                // With no UserModel the role defaults to Role.User; otherwise the int is cast
                // unchecked, so a value with no matching enum member still comes back as that
                // number.
                if (UserModel != null)
                    return (Role) UserModel.Role;
                return Role.User;
            }
        }
    }
}
