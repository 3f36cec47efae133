/*
 * Logs a user in through the API client, stores the returned user through the settings helper, and
 * then marks that user as current in the shared CurrentUser state. LoginAsync reports success as a
 * bool and logs failures instead of throwing. The decorator traces the login name and result but
 * never the password.
 */
using BLL.Abstract;
using System.Threading.Tasks;
using Autofac;
using Common.Annotations;
using Common.Concrete;
using Common.Extensions;
using Common.Models.Settings;
using Common.Models.User;
using NLog;

namespace BLL.Concrete
{
    public class UserHelper : IUserHelper
    {
        protected readonly ILogger Logger = LogManager.GetLogger("UserHelper");
        public UserHelper(ApiClient client)
        {
            Client = client;
        }

        protected ApiClient Client { get; }

        /// <summary>
        /// Any exception from the API call, the file write or InitializeCurrentUser returns false.
        /// A null model also ends here, through the exception thrown on model.Login.
        /// </summary>
        public async Task<bool> LoginAsync(LoginModel model)
        {
            try
            {
                var user = await Client.GetUserLoginAsync(model.Login, model.Password);
                // The file is written before the current user is set, so a write failure leaves
                // no user logged in while the call reports false.
                UpdateUserInFile(user);
                InitializeCurrentUser(user, model.Service);
                return true;
            }
            catch(System.Exception e)
            {
                Logger.Error(e);
                return false;
            }
        }

        /// <summary>
        /// IsLoggedIn is set last; GetUserSettingsFromFile checks it before reading UserModel. A
        /// null service throws after UserModel is already assigned.
        /// </summary>
        public void InitializeCurrentUser(UserModel user, ServiceSettings service)
        {
            CurrentUser.UserModel = user;
            CurrentUser.ServerUrl = service.URL;
            CurrentUser.Service = service.Name;
            CurrentUser.IsLoggedIn = true;
        }

        /// <summary>
        /// Resolves ISettingsHelper in a short-lived scope. SettingsHelper.UpdateUserInFile skips a
        /// null user, which is why the parameter may be null.
        /// </summary>
        protected virtual void UpdateUserInFile([CanBeNull] UserModel user)
        {
            using (var scope = IoC.Instance.BeginLifetimeScope())
            {
                scope.Resolve<ISettingsHelper>().UpdateUserInFile(user);
            }
        }
    }

    internal class UserHelperLogDecorator : BaseLogDecorator<IUserHelper>, IUserHelper
    {
        public UserHelperLogDecorator(IUserHelper instance) : base(instance)
        {
        }

        public async Task<bool> LoginAsync(LoginModel model)
        {
            // The ?. chain yields null for a null model, which prints as empty; the call still
            // reaches LoginAsync, which returns false.
            Logger.Trace($"Invoking {nameof(LoginAsync)} with login:'{model?.Login.ToArgument()}'");
            var result = await Instance.LoginAsync(model);
            Logger.Trace($"Invoked {nameof(LoginAsync)} '{result.ToArgument()}'");
            return result;
        }

        public void InitializeCurrentUser(UserModel user, ServiceSettings service)
        {
            Logger.Trace($"Invoking {nameof(InitializeCurrentUser)} with user:'{user.ToArgument()}' serverUrl:'{service.URL.ToArgument()}'");
            Instance.InitializeCurrentUser(user, service);
            Logger.Trace($"Invoked {nameof(InitializeCurrentUser)}");
        }
    }
}
