/*
 * Backs the main window. The constructor wires the notification helper to a Notifications
 * collection registered for cross-thread updates, applies the saved window geometry, subscribes to
 * a shared daily timer and decides whether an update is on offer. WindowLoaded then calls Init,
 * which starts the timer, and shows the update dialog when one was found. Each timer tick re-reads
 * the service list and cached user settings, and logs out when the list is empty, the cache is
 * older than 14 days, the cached server is gone or the re-login fails. Logout stops the timer,
 * cancels API requests and swaps the open windows for a login window. WindowClosing saves geometry
 * and settings, deletes the messages folder and clears the cached user.
 */
using System;

using System.Collections.ObjectModel;

using System.Configuration;

using System.IO;

using System.Linq;

using System.Timers;

using System.Windows;

using System.Windows.Data;



using Autofac;



using BLL.Abstract;

using BLL.Concrete;



using Common.Concrete;

using Common.Models.Settings;
using Common.Models.User;


using GalaSoft.MvvmLight;

using GalaSoft.MvvmLight.Command;

using GalaSoft.MvvmLight.Messaging;



using GUI.Helpers;

using GUI.Messages;

using GUI.ViewModel.Abstract;

using GUI.Windows;



using NLog;



namespace GUI.ViewModel
{

    public class MainViewModel : ViewModelBase, IViewModelBase

    {

        #region Variables



        private readonly ISettingsHelper _settingsHelper;
        private bool _isCDRAvailable;

        private bool _makeCallSelected;

        private bool _sipSelected;

        private bool _isUpdateAvailable;

        private WindowSettingsModel _userWindowSettings;



        #endregion



        #region Properties



        /// <summary>
        /// Filled by the notification helper, which receives this instance in the constructor.
        /// </summary>
        public ObservableCollection<NotificationViewModel> Notifications { get; set; }



        public string Username => CurrentUser.UserModel?.UserName;

        public string ServerUrl
        {
            get
            {
                if (!string.IsNullOrEmpty(CurrentUser.ServerUrl) &&
                    System.Uri.TryCreate(CurrentUser.ServerUrl, UriKind.Absolute, out var serverUri))
                {
                    return serverUri.Host;
                }

                return CurrentUser.ServerUrl;
            }
        }
        public string Service => CurrentUser.Service;

        public WindowSettingsModel UserWindowSettings => _userWindowSettings;

        public bool SipSelected
        {
            get
            {
                return _sipSelected;
            }
            set
            {
                _sipSelected = value;
                RaisePropertyChanged(() => SipSelected);
            }
        }
        public bool MakeCallSelected
        {
            get
            {
                return _makeCallSelected;
            }
            set
            {
                _makeCallSelected = value;

                RaisePropertyChanged(() => MakeCallSelected);
            }
        }

        public bool IsCDRAvailable
        {

            get
            {
                return _isCDRAvailable;

            }

            set
            {

                _isCDRAvailable = value;

                RaisePropertyChanged(() => IsCDRAvailable);

            }

        }


        #endregion



        public MainViewModel()

        {

            _settingsHelper = IoC.Instance.Resolve<ISettingsHelper>();



            LogoutCommand = new RelayCommand(Logout);

            WindowClosingCommand = new RelayCommand<object>(WindowClosing);

            WindowLoadedCommand = new RelayCommand<Window>(WindowLoaded);



            Notifications = new ObservableCollection<NotificationViewModel>();

            var collectionLock = new object();

            // Registers the collection with WPF, using collectionLock, so that bindings accept
            // changes raised off the UI thread.
            BindingOperations.EnableCollectionSynchronization(Notifications, collectionLock);

            var notificationHelper = IoC.Instance.Resolve<INotificationHelper>();

            notificationHelper.Notifications = Notifications;

            notificationHelper.NotificationSettings = _settingsHelper.Settings.NotificationSettings;



            // Written to the backing field, so no change notification is raised while
            // constructing.
            this._isCDRAvailable = CurrentUser.IsCDRAvailable;

            ChangeWindowSize();

            // ServiceTimer is static, so every MainViewModel shares it and each constructed
            // instance adds its own handler. The timer is only enabled later, in Init.
            ServiceTimer.Elapsed += ServiceTimerOnElapsed;

            ServiceTimer.AutoReset = true;

            // Only sets _isUpdateAvailable; the dialog itself waits for WindowLoaded.
            CheckAutoUpdate();

        }



        #region Commands



        public RelayCommand LogoutCommand { get; set; }



        public RelayCommand<object> WindowClosingCommand { get; set; }



        public RelayCommand<Window> WindowLoadedCommand { get; set; }



        #endregion



        #region IViewModelBase Members



        public void Init()

        {

            IsCDRAvailable = CurrentUser.IsCDRAvailable;

            // The constructor runs only for the first main window; after a logout the settings are
            // read again, so each new main window takes its size and the notification choices here.
            ChangeWindowSize();

            IoC.Instance.Resolve<INotificationHelper>().NotificationSettings = _settingsHelper.Settings.NotificationSettings;

            // Enabling starts a full interval, so the first check comes one day after the window
            // loads.
            ServiceTimer.Enabled = true;

        }



        public void Close()

        {

        }



        public bool IsInit { get; set; }



        #endregion



        protected static readonly ILogger Log = LogManager.GetCurrentClassLogger();



        #region CommandsMethods



        public void Logout()

        {

            // The login state and the timer are cleared first, so no service check starts while
            // the windows are swapped.
            CurrentUser.IsLoggedIn = false;

            ServiceTimer.Enabled = false;

            using (var scope = IoC.Instance.BeginLifetimeScope())

            {

                // Cancels the token source of the ApiClient the container resolves in this scope.
                scope.Resolve<ApiClient>().CancellationTokenSource.Cancel();

            }

            var windows = Application.Current.Windows;

            // The login window is opened before the loop, then each window in the collection read
            // above is hidden and closed.
            LoginWindow login = new LoginWindow();
            login.Show();
            foreach (Window window in windows)
            {
                window.Hide();

                window.Close();

            }

        }



        /// <summary>
        /// Any exception is logged rather than rethrown, so a failed save does not stop the window
        /// from closing.
        /// </summary>
        public void WindowClosing(object windowObj)

        {

            try

            {

                if (!(windowObj is Window window))

                {

                    return;

                }



                // Hidden first so the window disappears while settings are written.
                if (window.IsVisible)

                {

                    window.Hide();

                }



                var setting = _settingsHelper.Settings;

                // Without settings there is nothing to save, and the folder and the cached user
                // are left as they are.
                if (setting == null)

                {

                    return;

                }

                // The view models' Close copies the layout, SIP lines and notification choices into
                // the settings, so it runs before they are saved.
                ViewModelLocator.Cleanup();

                // The casts truncate fractional sizes, e.g. a Width of 812.6 is stored as 812.
                setting.WindowSettings = new WindowSettingsModel()
                {
                    Top = (int?)window.Top,
                    Left = (int?)window.Left,
                    Height = (int?)window.Height,
                    Width = (int?)window.Width,
                    IsMaximized = window.WindowState == WindowState.Maximized
                };

                setting.Username = Username;



                _settingsHelper.SaveUserAppSettingsToFile();



                // Deletes the folder recursively, with all its files and subfolders.
                if (Directory.Exists(AppSettings.MessagesPath))

                {

                    Directory.Delete(AppSettings.MessagesPath, true);

                }



                // Runs after the settings are saved, so the cached login is gone for the next
                // start.
                _settingsHelper.ClearUserSettings();



            }

            catch (System.Exception ex)

            {

                Log.Error(ex);

            }

        }



        /// <summary>
        /// Init runs first, so the timer and window settings are in place before the message goes
        /// out and before the modal update dialog blocks.
        /// </summary>
        public void WindowLoaded(Window window)

        {

            Init();

            Messenger.Default.Send(new MainWindowMessage());

            if (_isUpdateAvailable)

            {

                ShowUpdateWindow();

            }

        }



        #endregion



        #region Methods



        /// <summary>
        /// Applies saved geometry only when every value is set. It touches only MainWindow
        /// instances other than Application.Current.MainWindow. A maximized setting ignores the
        /// stored size and position.
        /// </summary>
        private void ChangeWindowSize()

        {

            var windowSettings = _settingsHelper.GetWindowSettings();

            if (windowSettings == null || !windowSettings.IsAllValuesSet)

            {

                return;

            }

            var windows = Application.Current.Windows.OfType<MainWindow>();

            foreach (var window in windows)

            {

                if (!Equals(window, Application.Current.MainWindow))

                {

                    if (windowSettings.IsMaximized)

                    {

                        window.WindowState = WindowState.Maximized;

                    }

                    else

                    {

                        if (windowSettings.Width != null)

                            window.Width = (double)windowSettings.Width;

                        if (windowSettings.Height != null)

                            window.Height = (double)windowSettings.Height;

                        if (windowSettings.Top != null)

                            window.Top = (double)windowSettings.Top;

                        if (windowSettings.Left != null)

                            window.Left = (double)windowSettings.Left;

                    }

                }

            }

        }

        /// <summary>
        /// Interval of one day (86,400,000 ms).
        /// </summary>
        protected static Timer ServiceTimer = new Timer(System.TimeSpan.FromDays(1).TotalMilliseconds);

        private async void ServiceTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)

        {

            // The timer raises this on a thread-pool thread, and Logout opens and closes windows,
            // so Logout is run on the UI thread.
            Log.Info("Checking services...");

            using (var scope = IoC.Instance.BeginLifetimeScope())

            {

                var settingsHelper = scope.Resolve<ISettingsHelper>();

                var serviceSettings = settingsHelper.GetServiceSettings();



                // An empty or missing service list ends the session at once.
                if (serviceSettings == null || !serviceSettings.Services.Any())

                {

                    Log.Info("Services is unavailable -> logout");

                    Application.Current.Dispatcher.Invoke(Logout);

                    return;

                }



                var userSettings = settingsHelper.GetUserSettings();



                if (userSettings.LastDateTime.HasValue)

                {

                    // Same 14-day rule as the login window: a cache stamped on the 1st forces a
                    // logout from the 16th.
                    if (System.DateTime.Now > userSettings.LastDateTime.Value.AddDays(14))

                    {

                        Log.Info("Services is unavailable and cached is not valid -> logout");

                        Application.Current.Dispatcher.Invoke(Logout);

                        return;

                    }

                }



                if (userSettings.ServerUrl != null)

                {

                    // Exact string match of URLs, as in the login window.
                    var service = serviceSettings.Services.FirstOrDefault(s => s.URL.Equals(userSettings.ServerUrl));

                    if (service == null)

                    {

                        Log.Info("Cached service no longer exists -> logout");

                        Application.Current.Dispatcher.Invoke(Logout);

                        return;

                    }



                    var model = new LoginModel()

                    {

                        Login = userSettings.UserName,

                        Password = userSettings.Password,

                        Service = service

                    };



                    // The ApiClient is re-initialized with the cached credentials before the
                    // silent re-login, which must succeed for the session to continue.
                    scope.Resolve<ApiClient>().Init(userSettings.UserName, userSettings.Password, service.URL);



                    if (!await scope.Resolve<IUserHelper>().LoginAsync(model).ConfigureAwait(true))

                    {

                        Log.Info("Cached service no longer exists -> logout");

                        Application.Current.Dispatcher.Invoke(Logout);

                    }

                }

            }

        }



        private void CheckAutoUpdate()

        {

            // After a login offered from the cached server the service list is null; then there is
            // no version to compare.
            if (_settingsHelper.Settings.IsAutoUpdate && _settingsHelper.ServiceSettings != null)

            {

                // Versions compare numerically by component, e.g. "1.10.0" is newer than "1.9.0".
                // A string that is not a version makes the Version constructor throw.
                var appVersion = new Version(_settingsHelper.CurrentVersion);

                var serviceVersion = new Version(_settingsHelper.ServiceSettings.Version);

                // A version the user chose to skip is never offered, even if it is newer.
                if (!string.IsNullOrEmpty(_settingsHelper.Settings.SkippedVersion) && serviceVersion == new Version(_settingsHelper.Settings.SkippedVersion))

                {

                    _isUpdateAvailable = false;



                    return;

                }

                if (serviceVersion > appVersion)

                {

                    _isUpdateAvailable = true;

                }

            }

        }



        private void ShowUpdateWindow()

        {

            // UpdateDownloadUrl is a format string that takes the service version.
            var sourceFile = string.Format(AppSettings.UpdateDownloadUrl, _settingsHelper.ServiceSettings.Version);

            var destFile = Path.Combine(AppSettings.FilePath, $@"valdafen_windows.{_settingsHelper.ServiceSettings.Version}.msi");



            var updateWindow = new UpdateAvailableWindow()

            {

                SourceFile = sourceFile,

                DestinationFile = destFile,

                NewVersion = _settingsHelper.ServiceSettings.Version

            };



            var close = updateWindow.ShowDialog();



            // ShowDialog returns true only when the dialog reports acceptance; the application
            // then shuts down.
            if (close == true)

            {



                Application.Current.Shutdown();

            }

            else

            {

                if (updateWindow.WasSkipped)

                {

                    // Stored in Settings, which WindowClosing writes to file, so the skip lasts
                    // beyond this run.
                    _settingsHelper.Settings.SkippedVersion = _settingsHelper.ServiceSettings.Version;

                    // Otherwise the next main window of this run, after a logout, offers it again.
                    _isUpdateAvailable = false;

                }

            }

        }



        #endregion



    }

}
