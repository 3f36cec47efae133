using System.Threading.Tasks;
using Common.Models.Settings;
using Common.Models.User;

namespace BLL.Abstract
{
    /// <summary>
    /// LoginAsync reports whether login succeeded.
    /// </summary>
    public interface IUserHelper
    {
        /// <summary>
        /// Авторизация пользователя
        /// </summary>
        /// <param name="model">Модель данных пользователя для авторизации в WPF</param>
        /// <returns></returns>
        Task<bool> LoginAsync(LoginModel model);

        /// <summary>
        /// Sets the current user from the user model and the service settings.
        /// </summary>
        void InitializeCurrentUser(UserModel user, ServiceSettings service);
    }
}
