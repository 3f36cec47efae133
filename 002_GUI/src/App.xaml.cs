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

        private static Mutex _instanceCheckMutex;

        /// <summary>
        /// Each access resolves the instance for whatever ViewModelLocator.CurrentKey holds at that
        /// moment.
        /// </summary>
        private SIPViewModel SIPViewModel {
            get { return ServiceLocator.Current.GetInstance<SIPViewModel>(ViewModelLocator.CurrentKey); }
        }

        protected override void OnStartup(StartupEventArgs e) {
            // The single-instance check runs before anything else, so a second copy shows the
            // message and shuts down without touching the dispatcher, container or settings.
            if (!InstanceCheck()) {
                MessageBox.Show("Enswitch Client already running!");
                Shutdown();
                return;
            }

            // ViewModelLocator's static constructor sets the ServiceLocator provider, so it must run
            // before anything reads ServiceLocator.Current.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ViewModelLocator).TypeHandle);

            // Handled is never set, so the exception is only logged and WPF's default
            // unhandled-exception behaviour still applies.
            DispatcherUnhandledException += OnDispatcherUnhandledException;
            DispatcherHelper.Initialize();
            IoCConfig.Initialize();
            // Migration needs the container from IoCConfig.Initialize and has to run before
            // GetInitializedWindow reads the stored settings.
            MigrateSettings();
            GetInitializedWindow().Show();
        }

        private void MigrateSettings() {
            // Each settings read uses its own lifetime scope, which is disposed as soon as the
            // value is returned.
            using (ILifetimeScope scope = IoC.Instance.BeginLifetimeScope()) {
                scope.Resolve<ISettingsMigrationHelper>().Migrate(new SettingsMigration[] {
                    new SettingsMigration_1483933748()
                });
            }
        }

        private void OnDispatcherUnhandledException(object sender,
            DispatcherUnhandledExceptionEventArgs dispatcherUnhandledExceptionEventArgs) {
            Log.Error(dispatcherUnhandledExceptionEventArgs.Exception);
        }

        /// <summary>
        /// Any exception from disposing the SIP view model is swallowed so that application exit
        /// carries on.
        /// </summary>
        protected override void OnExit(ExitEventArgs e) {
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

            // When the service list is present, the saved server URL must appear in it or the user
            // goes back to login. When the list is null, any saved URL is accepted.
            if (serviceSettings.Services != null &&
                !serviceSettings.Services.Any(s => s.URL.Equals(userSettings.ServerUrl))) {
                return new LoginWindow();
            }

            ServiceSettings service = null;
            if (serviceSettings.Services != null) {
                service = serviceSettings.Services.FirstOrDefault(s => s.URL.Equals(userSettings.ServerUrl));
            }

            // This is reached only when the service list is null; it builds a service entry that
            // carries just the saved URL.
            if (service == null) {
                service = new ServiceSettings { URL = userSettings.ServerUrl };
            }

            InitializeCurrentUser(user, userSettings.Password, service);

            // The splash stays visible only while the MainWindow constructor runs. It is closed
            // before the main window is returned and shown by OnStartup.
            SplashScreenWindow splashScreen = new SplashScreenWindow();
            splashScreen.Show();
            MainWindow mainWindow = new MainWindow();
            splashScreen.Close();
            return mainWindow;
        }

        protected void InitializeCurrentUser([NotNull] UserModel user, [NotNull] string password,
            [NotNull] ServiceSettings service) {
            // The stored password is put on the user before initialization, because ApiClient.Init
            // below reads it back through CurrentUser.UserModel.AuthPassword.
            user.AuthPassword = password;
            using (ILifetimeScope scope = IoC.Instance.BeginLifetimeScope()) {
                scope.Resolve<IUserHelper>().InitializeCurrentUser(user, service);
                // If no current user was set up, the API client and CDR check are skipped, and the
                // caller still builds and returns the main window.
                if (CurrentUser.UserModel == null) {
                    return;
                }

                scope.Resolve<ApiClient>().Init(CurrentUser.UserModel.AuthUserName,
                    CurrentUser.UserModel.AuthPassword, CurrentUser.ServerUrl);
                // Result blocks the calling (startup) thread until the permission check finishes,
                // so IsCDRAvailable is set before MainWindow is constructed.
                CurrentUser.IsCDRAvailable = scope.Resolve<ICdrsHelper>().CheckCdrsListPermissions().Result;
            }
        }

        private static bool InstanceCheck() {
            bool createdNew;
            // The mutex is kept in a static field so it stays reachable for the life of the
            // process. createdNew is false when another process already owns the "EnswitchClient"
            // name.
            _instanceCheckMutex = new Mutex(true, "EnswitchClient", out createdNew);
            return createdNew;
        }
    }
}
namespace GUI.Annotations {
    /// <summary>
    ///     Marks a property, field or parameter whose values come from the named member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class ValueProviderAttribute : Attribute {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ValueProviderAttribute" /> class.
        /// </summary>
        /// <param name="name">The name of the member that denotes the source of the value.</param>
        public ValueProviderAttribute(string name) {
            Name = name;
        }

        /// <summary>
        ///     Gets a name of the member that denotes the source of the requested value.
        /// </summary>
        [NotNull]
        public string Name { get; private set; }
    }

    /// <summary>
    ///     Describes dependency between method input and output.
    ///     <para>Function Definition Table syntax:</para>
    ///     <list>
    ///         <item>FDT      ::= FDTRow [;FDTRow]*</item>
    ///         <item>FDTRow   ::= Input =&gt; Output | Output &lt;= Input</item>
    ///         <item>Input    ::= ParameterName: Value [, Input]*</item>
    ///         <item>Output   ::= [ParameterName: Value]* {halt|stop|void|nothing|Value}</item>
    ///         <item>Value    ::= true | false | null | notnull | canbenull</item>
    ///     </list>
    ///     If method has single input parameter, it impicit name could be omitted.
    ///     Using <c>halt</c> (or <c>void</c>/<c>nothing</c>, which is the same) for output means that the methos doesn't
    ///     return, or never returns successfully and terminates the program.
    ///     Notation for ref\out parameters supported: FDTRow extended with ref\out notation:
    ///     <item>FDTRow   ::= Input [=&gt; Output] | Output &lt;= Input</item>
    ///     ref\out-parameter should be explicitly set in Input section even if it should remain
    ///     unchanged.
    ///     Examples: <code>[ContractAnnotation("=> halt")]</code> means a method always throws exception.
    ///     <code>[ContractAnnotation("s:null => true")]</code> means <c>True</c>, if s is <c>null</c>,
    ///     <c>False</c> otherwise.
    ///     <code>[ContractAnnotation("focus => true")]</code> means <c>True</c>, if <c>focus</c> parameter is <c>True</c>,
    ///     unchanged, otherwise.
    ///     <code>[ContractAnnotation("halt &lt;= condition: false")]</code> means that the method throws exception, when
    ///     <c>condition</c>
    ///     parameter is <c>False</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContractAnnotationAttribute : Attribute {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ContractAnnotationAttribute" /> class.
        /// </summary>
        /// <param name="contract">The contract.</param>
        public ContractAnnotationAttribute([NotNull] string contract)
            : this(contract, false) {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ContractAnnotationAttribute" /> class.
        /// </summary>
        /// <param name="contract">The contract.</param>
        /// <param name="forceFullStates"><c>true</c> for full states, or <c>false</c> for most common states.</param>
        public ContractAnnotationAttribute([NotNull] string contract, bool forceFullStates) {
            Contract = contract;
            ForceFullStates = forceFullStates;
        }

        /// <summary>
        ///     Gets the contract.
        /// </summary>
        public string Contract { get; private set; }

        /// <summary>
        ///     Gets a value indicating whether full state notation should be used.
        /// </summary>
        public bool ForceFullStates { get; private set; }
    }
}
