/*
 * Registers the application's view models with the MvvmLight SimpleIoc container and exposes each
 * one as a property for XAML bindings. Every getter resolves through ServiceLocator with the same
 * process-wide key. SimpleIoc caches keyed instances, so repeated reads return one shared instance
 * per type. The static constructor must run first to register the types and connect
 * ServiceLocator. Cleanup then closes a subset of those shared instances.
 */
using System;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace GUI.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Instance key generated once per process. Every lookup in this class uses it, which is
        /// what makes all bindings see the same view models.
        /// </summary>
        private static string _currentKey;

        public static string CurrentKey
        {
            get { return _currentKey; }
            private set { _currentKey = value; }
        }

        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        static ViewModelLocator()
        {
            _currentKey = Guid.NewGuid().ToString();

            // Points ServiceLocator.Current at SimpleIoc.Default; without it, the property getters
            // below would have no provider to resolve from.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Registration only records the types; SimpleIoc creates each instance lazily, on the
            // first GetInstance call for a key.
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<LoginViewModel>();
            SimpleIoc.Default.Register<MakeCallViewModel>();
            SimpleIoc.Default.Register<ControlPanelViewModel>();
            SimpleIoc.Default.Register<TelephoneCallViewModel>();
            SimpleIoc.Default.Register<NumberCallViewModel>();
            SimpleIoc.Default.Register<SettingsViewModel>();
            SimpleIoc.Default.Register<ChangeColorViewModel>();
            SimpleIoc.Default.Register<MessageViewModel>();
            SimpleIoc.Default.Register<MoveVoicemailViewModel>();
            SimpleIoc.Default.Register<CopyVoicemailViewModel>();
            SimpleIoc.Default.Register<SIPViewModel>();
            SimpleIoc.Default.Register<CallsHistoryViewModel>();
            SimpleIoc.Default.Register<AccountViewModel>();
        }

        public MainViewModel Main
        {
            // The first read creates MainViewModel under CurrentKey, and later reads return that
            // same cached object; every accessor below behaves the same way.
            get { return ServiceLocator.Current.GetInstance<MainViewModel>(CurrentKey); }
        }

        public LoginViewModel Login
        {
            get { return ServiceLocator.Current.GetInstance<LoginViewModel>(CurrentKey); }
        }

        public MakeCallViewModel MakeCall
        {
            get { return ServiceLocator.Current.GetInstance<MakeCallViewModel>(CurrentKey); }
        }

        public ControlPanelViewModel ControlPanel
        {
            get { return ServiceLocator.Current.GetInstance<ControlPanelViewModel>(CurrentKey); }
        }

        public TelephoneCallViewModel TelephoneCall
        {
            get { return ServiceLocator.Current.GetInstance<TelephoneCallViewModel>(CurrentKey); }
        }

        public NumberCallViewModel NumberCall
        {
            get { return ServiceLocator.Current.GetInstance<NumberCallViewModel>(CurrentKey); }
        }

        /// <summary>
        /// Static, unlike the other accessors, so code can reach the shared settings view model
        /// without a locator instance.
        /// </summary>
        public static SettingsViewModel Settings
        {
            get { return ServiceLocator.Current.GetInstance<SettingsViewModel>(CurrentKey); }
        }
        public ChangeColorViewModel ChangeColor
        {
            get { return ServiceLocator.Current.GetInstance<ChangeColorViewModel>(CurrentKey); }
        }

        public MessageViewModel Message
        {
            get { return ServiceLocator.Current.GetInstance<MessageViewModel>(CurrentKey); }
        }

        public MoveVoicemailViewModel MoveVoicemail
        {
            get { return ServiceLocator.Current.GetInstance<MoveVoicemailViewModel>(CurrentKey); }
        }

        public CopyVoicemailViewModel CopyVoicemail
        {
            get { return ServiceLocator.Current.GetInstance<CopyVoicemailViewModel>(CurrentKey); }
        }

        public SIPViewModel SIP
        {
            get { return ServiceLocator.Current.GetInstance<SIPViewModel>(CurrentKey); }
        }

        public CallsHistoryViewModel CallHistory
        {
            get { return ServiceLocator.Current.GetInstance<CallsHistoryViewModel>(CurrentKey); }
        }

        public AccountViewModel AccountViewModel
        {
            get { return ServiceLocator.Current.GetInstance<AccountViewModel>(CurrentKey); }
        }

        /// <summary>
        /// Calls Close on six of the registered view models, in the order listed. GetInstance
        /// creates an instance if none exists yet for the key, so a view model that was never read
        /// is built just to be closed.
        /// </summary>
        public static void Cleanup()
        {
            // Clear the ViewModels
            ServiceLocator.Current.GetInstance<SIPViewModel>(CurrentKey).Close();
            ServiceLocator.Current.GetInstance<MessageViewModel>(CurrentKey).Close();
            ServiceLocator.Current.GetInstance<CallsHistoryViewModel>(CurrentKey).Close();
            ServiceLocator.Current.GetInstance<ControlPanelViewModel>(CurrentKey).Close();
            ServiceLocator.Current.GetInstance<SettingsViewModel>(CurrentKey).Close();
            ServiceLocator.Current.GetInstance<TelephoneCallViewModel>(CurrentKey).Close();
        }

        /// <summary>
        /// Refresh
        /// </summary>
        public static void Refresh()
        {

        }
    }
}
