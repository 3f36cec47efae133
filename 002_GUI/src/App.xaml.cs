/*
 * Starts the WPF client. It refuses to run a second instance, then sets up global exception
 * logging, the UI dispatcher helper and the IoC container, applies settings migrations and shows
 * either a login window or the main window. The window depends on three saved items read through a
 * settings helper: service settings, user settings and the saved user. If any is missing, or the
 * saved server URL is absent from a non-null service list, the login window is shown. Each helper
 * method opens its own short container lifetime scope.
 */
#region

using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Autofac;
using BLL.Abstract;
using BLL.Concrete;
using Common.Annotations;
using Common.Concrete;
using Common.Models.Settings;
using Common.Models.User;
using GalaSoft.MvvmLight.Threading;
using GUI.AppStart;
using GUI.ViewModel;
using GUI.Windows;
using CommonServiceLocator;
using NLog;
using LogManager = NLog.LogManager;

#endregion

namespace GUI {
    /// <summary>
    ///     Interaction logic for App.xaml
    /// </summary>
    public partial class App {
        protected static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Held in a static field so the named mutex created at startup stays referenced while the
        /// app runs.
        /// </summary>
        private static Mutex _instanceCheckMutex;

        /// <summary>
        /// Resolved again from the service locator under the locator's current key on every read.
        /// </summary>
        private SIPViewModel SIPViewModel {
            get { return ServiceLocator.Current.GetInstance<SIPViewModel>(ViewModelLocator.CurrentKey); }
        }

        protected override void OnStartup(StartupEventArgs e) {
            if (!InstanceCheck()) {
                MessageBox.Show("Enswitch Client already running!");
                Shutdown();
                return;
            }

            // ViewModelLocator's static constructor sets the ServiceLocator provider, so it must run
            // before anything reads ServiceLocator.Current.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ViewModelLocator).TypeHandle);

            DispatcherUnhandledException += OnDispatcherUnhandledException;
            DispatcherHelper.Initialize();
            // Must come before MigrateSettings and GetInitializedWindow, which both resolve from
            // IoC.Instance.
            IoCConfig.Initialize();
            MigrateSettings();
            GetInitializedWindow().Show();
        }

        private void MigrateSettings() {
            using (ILifetimeScope scope = IoC.Instance.BeginLifetimeScope()) {
                // Migrations are passed as an array; currently only one is registered.
                scope.Resolve<ISettingsMigrationHelper>().Migrate(new SettingsMigration[] {
                    new SettingsMigration_1483933748()
                });
            }
        }

        private void OnDispatcherUnhandledException(object sender,
            DispatcherUnhandledExceptionEventArgs dispatcherUnhandledExceptionEventArgs) {
            Log.Error(dispatcherUnhandledExceptionEventArgs.Exception);
        }

        protected override void OnExit(ExitEventArgs e) {
            // Any exception from resolving or disposing the view model is swallowed, so exit
            // continues.
            try {
                SIPViewModel.Dispose();
            }
            catch (Exception) {
            }
        }

        [CanBeNull]
        protected UserSettingsStorageModel GetUserSettings() {
            using (ILifetimeScope scope = IoC.Instance.BeginLifetimeScope()) {
                return scope.Resolve<ISettingsHelper>().GetUserSettings();
            }
        }

        [CanBeNull]
        protected UserModel GetUser() {
            using (ILifetimeScope scope = IoC.Instance.BeginLifetimeScope()) {
                return scope.Resolve<ISettingsHelper>().GetUserFromFile();
            }
        }

        [CanBeNull]
        protected ServiceSettingsModel GetServiceSettings() {
            using (ILifetimeScope scope = IoC.Instance.BeginLifetimeScope()) {
                return scope.Resolve<ISettingsHelper>().GetServiceSettings();
            }
        }

        [NotNull]
        protected Window GetInitializedWindow() {
            Log.Trace("Getting service settings from API");
            ServiceSettingsModel serviceSettings = GetServiceSettings();
            if (serviceSettings == null) {
                return new LoginWindow();
            }

            UserSettingsStorageModel userSettings = GetUserSettings();
            if (userSettings == null) {
                return new LoginWindow();
            }

            UserModel user = GetUser();
            if (user == null) {
                return new LoginWindow();
            }

            // When Services is null this check is skipped and the saved URL is used as is.
            // Otherwise the saved URL must exactly equal some listed service's URL.
            if (serviceSettings.Services != null &&
                !serviceSettings.Services.Any(s => s.URL.Equals(userSettings.ServerUrl))) {
                return new LoginWindow();
            }

            ServiceSettings service = null;
            if (serviceSettings.Services != null) {
                service = serviceSettings.Services.FirstOrDefault(s => s.URL.Equals(userSettings.ServerUrl));
            }

            // This is reached only when Services is null, because a non-null list without a match
            // has already returned a login window.
            if (service == null) {
                service = new ServiceSettings { URL = userSettings.ServerUrl };
            }

            InitializeCurrentUser(user, userSettings.Password, service);

            // The splash screen stays visible while the MainWindow constructor runs, and closes
            // before the main window is returned to be shown.
            SplashScreenWindow splashScreen = new SplashScreenWindow();
            splashScreen.Show();
            MainWindow mainWindow = new MainWindow();
            splashScreen.Close();
            return mainWindow;
        }

        protected void InitializeCurrentUser([NotNull] UserModel user, [NotNull] string password,
            [NotNull] ServiceSettings service) {
            // The saved password is set on the user before the helper initializes the current user
            // from it.
            user.AuthPassword = password;
            using (ILifetimeScope scope = IoC.Instance.BeginLifetimeScope()) {
                scope.Resolve<IUserHelper>().InitializeCurrentUser(user, service);
                // If the helper leaves no current user, the API client and the CDR flag are left
                // unset, but the main window still opens.
                if (CurrentUser.UserModel == null) {
                    return;
                }

                scope.Resolve<ApiClient>().Init(CurrentUser.UserModel.AuthUserName,
                    CurrentUser.UserModel.AuthPassword, CurrentUser.ServerUrl);
                // Result blocks the startup thread until the permission check completes.
                CurrentUser.IsCDRAvailable = scope.Resolve<ICdrsHelper>().CheckCdrsListPermissions().Result;
            }
        }

        private static bool InstanceCheck() {
            bool createdNew;
            // createdNew is true only if this call created the mutex; if another process made it
            // first, this process does not get ownership.
            _instanceCheckMutex = new Mutex(true, "EnswitchClient", out createdNew);
            return createdNew;
        }
    }
}
