/*
 * Drives the login window. The constructor resolves the user and settings helpers from the
 * container, loads the service list and the cached user settings, and preselects a server and
 * credentials. When no services come back, it falls back to the cached server if the cache is
 * recent enough. Username, Password and Service each raise a change for IsEnabledLoginButton, so
 * the button follows them. Login reads the password from the PasswordBox given as command
 * parameter, initializes the API client and awaits the login. On success it stores the user
 * settings, checks CDR permissions, opens the main window and closes the login windows; otherwise
 * it shows an error.
 */
using System.Collections.Generic;

using System.Linq;

using System.Threading.Tasks;

using System.Windows.Controls;



using Autofac;



using BLL.Abstract;

using BLL.Concrete;



using Common.Concrete;

using Common.Models.Settings;

using Common.Models.User;



using GalaSoft.MvvmLight;

using GalaSoft.MvvmLight.Command;



using GUI.Windows;



namespace GUI.ViewModel
{

    public class LoginViewModel : ViewModelBase
    {

        #region Variables

        private string _username;

        private readonly IUserHelper _userHelper;

        private readonly ISettingsHelper _settingsHelper;

        private string _password;

        private bool _isErrorMessageVisible;

        private string _errorText;

        private bool _isVisibleProgressBar;

        private ServiceSettings _service;

        #endregion



        #region Properties

        public bool IsErrorMessageVisible
        {
            get
            {
                return _isErrorMessageVisible;
            }
            set
            {

                _isErrorMessageVisible = value;

                RaisePropertyChanged(() => IsErrorMessageVisible);

            }
        }

        public string ErrorText
        {

            get
            {
                return _errorText;
            }

            set
            {

                _errorText = value;

                RaisePropertyChanged(() => ErrorText);

            }

        }

        public bool IsVisibleProgressBar
        {
            get
            {
                return _isVisibleProgressBar;
            }
            set
            {
                _isVisibleProgressBar = value;

                RaisePropertyChanged(() => IsVisibleProgressBar);
            }
        }

        public string Username
        {
            get
            {
                return _username;
            }
            set
            {
                // Skips the notifications, including the one for the login button, when the value
                // has not changed.
                if (_username == value)

                {

                    return;

                }

                _username = value;

                RaisePropertyChanged(() => Username);
                RaisePropertyChanged(() => IsEnabledLoginButton);
            }

        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (_password == value)
                {

                    return;

                }

                _password = value;

                RaisePropertyChanged(() => Password);
                RaisePropertyChanged(() => IsEnabledLoginButton);
            }

        }

        public List<ServiceSettings> Services { get; set; }

        public ServiceSettings Service
        {
            get
            {
                return _service;
            }

            set
            {

                _service = value;

                RaisePropertyChanged(() => IsEnabledLoginButton);

            }
        }

        /// <summary>
        /// True only when both text fields hold non-whitespace text and a service is chosen; a
        /// Username of "  " keeps it false.
        /// </summary>
        public bool IsEnabledLoginButton => !string.IsNullOrWhiteSpace(Username) && !string.IsNullOrWhiteSpace(Password) && Service != null;

        #endregion



        public LoginViewModel()

        {

            {

                _userHelper = IoC.Instance.Resolve<IUserHelper>();
                _settingsHelper = IoC.Instance.Resolve<ISettingsHelper>();

                LoginCommand = new RelayCommand<object>(Login);



                // Read before the service list because both branches below use the cached values.
                var userSettings = _settingsHelper.GetUserSettings();



                // Falls back to an empty list, so the Any check below never sees null.
                this.Services = _settingsHelper?.ServiceSettings?.Services ?? new List<ServiceSettings>();



                if (!this.Services.Any())
                {

                    // With neither services nor a cache there is nothing to offer; Service stays
                    // null, so the refreshed button state is disabled.
                    if (userSettings == null)
                    {

                        this.ErrorText = Properties.Resources.ServiceSettingsAPIUnavailable;

                        this.IsErrorMessageVisible = true;

                        RaisePropertyChanged(() => IsEnabledLoginButton);

                        return;

                    }



                    // Cache older than 14 days: saved on the 1st and opened on the 16th means
                    // stale, and the credentials are cleared. A cache without LastDateTime counts
                    // as fresh.
                    if (userSettings.LastDateTime.HasValue && System.DateTime.Now > userSettings.LastDateTime.Value.AddDays(14))
                    {

                        this.Username = string.Empty;

                        this.Password = string.Empty;

                        this.ErrorText = Properties.Resources.ServiceSettingsOldCached;

                    }
                    else
                    {

                        // Builds an entry for the cached server, naming it by its URL when no
                        // server name was stored.
                        this.Service = new ServiceSettings()
                        {

                            URL = userSettings.ServerUrl,

                            Name = !string.IsNullOrEmpty(userSettings.ServerName) ? userSettings.ServerName : userSettings.ServerUrl

                        };

                        // Added so the list holds the entry that Service points to.
                        this.Services.Add(this.Service);

                        this.Username = userSettings.UserName;

                        this.Password = userSettings.Password;

                        this.ErrorText = Properties.Resources.ServiceSettingsCached;

                    }



                    // Both the stale-cache and the cached-server paths end by showing their
                    // message.
                    this.IsErrorMessageVisible = true;



                    return;

                }



                // Services are available: the cached credentials are kept only if the cached URL
                // matches a listed service exactly (case-sensitive string equality). Otherwise
                // they are cleared and the first service is chosen. Without a cached URL or user
                // name nothing is preselected.
                if (userSettings?.ServerUrl != null && userSettings.UserName != null)
                {

                    this.Username = userSettings.UserName;

                    this.Password = userSettings.Password;

                    this.Service = this.Services.FirstOrDefault(s => s.URL.Equals(userSettings.ServerUrl));

                    if (this.Service != null)
                    {

                        return;

                    }

                    this.Username = string.Empty;

                    this.Password = string.Empty;

                    this.Service = this.Services.FirstOrDefault();

                }

            }

        }

        public RelayCommand<object> LoginCommand { get; set; }

        /// <summary>
        /// An async void command handler, so the command cannot await it.
        /// </summary>
        public async void Login(object passwordBox)

        {

            this.IsErrorMessageVisible = false;



            // The parameter must be a PasswordBox, or the cast throws; the password is taken from
            // the control, not from the Password property.
            var password = ((PasswordBox)passwordBox).Password;



            // Shows the error panel with whatever ErrorText already holds.
            if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(this._username))

            {

                this.IsErrorMessageVisible = true;



                return;

            }


            IsVisibleProgressBar = true;



            var loginModel = new LoginModel()

            {

                Login = _username,

                Password = password,

                Service = this.Service

            };



            bool result;

            // The ApiClient gets the credentials and server URL before LoginAsync runs.
            // this.Service must be set here, which IsEnabledLoginButton requires.
            using (var scope = IoC.Instance.BeginLifetimeScope())

            {

                scope.Resolve<ApiClient>().Init(_username, password, this.Service.URL);

            }



            // ConfigureAwait(true) resumes on the UI thread, which the window and bound-property
            // work below needs.
            result = await _userHelper.LoginAsync(loginModel).ConfigureAwait(true);



            // Success is judged by CurrentUser.IsLoggedIn; result only picks the error text. A
            // true result without a login shows "Server is unavailable", a false one shows
            // "Invalid credentials".
            if (CurrentUser.IsLoggedIn)

            {

                // LastDateTime is stamped with the current time here; the 14-day checks in this
                // constructor and in the main view model's timer compare against it.
                _settingsHelper.SetUserSettings(new UserSettingsStorageModel()

                {
                    ServerUrl = CurrentUser.ServerUrl,

                    ServerName = this.Service?.Name,

                    UserName = CurrentUser.UserModel?.AuthUserName,

                    Password = password,

                    LastDateTime = System.DateTime.Now

                });



                _settingsHelper.UpdateUserInFile(CurrentUser.UserModel);



                using (var scope = IoC.Instance.BeginLifetimeScope())

                {
                    // .Result waits synchronously for the permission check before the main window
                    // opens, so IsCDRAvailable is set when the main view model reads it.
                    CurrentUser.IsCDRAvailable = scope.Resolve<ICdrsHelper>().CheckCdrsListPermissions().Result;

                }



                // The main window is shown before the login windows close, so a window stays open
                // throughout.
                MainWindow main = new MainWindow();

                main.Show();

                
                var windowsToClose = System.Windows.Application.Current.Windows.OfType<LoginWindow>();

                foreach (var window in windowsToClose)

                {

                    window.Close();

                }

            }

            else

            {

                this.ErrorText = result ? "Server is unavailable" : "Invalid credentials";

                this.IsErrorMessageVisible = true;

            }



            // Reached on both the success and the failure branch.
            IsVisibleProgressBar = false;

        }

    }

}
