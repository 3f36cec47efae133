/*
 * Carries a login name, a password and a ServiceSettings value together as one plain object.
 */
using Common.Models.Settings;

namespace Common.Models.User
{
    public class LoginModel
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public ServiceSettings Service { get; set; }
    }
}
