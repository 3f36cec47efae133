/*
 * Groups every per-user setting into one object. The constructor builds fresh default sub-models,
 * including MediaSettingsModel, whose constructor queries the speaker, microphone and camera
 * devices. It also turns auto-update on and sets an empty skipped version. Browser is not created
 * in the constructor and stays null until assigned. GetInitialSettings runs that constructor and
 * then swaps in the default layout.
 */
using Common.Concrete;
using Common.Models.Call;
using System.Collections.ObjectModel;

namespace Common.Models.Settings {
    /// <summary>
    /// Stores the user settings
    /// </summary>
    public class UserSettingsModel {

        public string Username { get; set; }

        /// <summary>
        /// Stores the window related settings
        /// </summary>
        public WindowSettingsModel WindowSettings { get; set; }

        /// <summary>
        /// Stores the browser related settings 
        /// </summary>
        public BrowserSettingsModel Browser { get; set; }

        /// <summary>
        /// Stores the notification related settings
        /// </summary>
        public NotificationSettingsModel NotificationSettings { get; set; }

        /// <summary>
        /// CallFilterList is a public field rather than a property. As an ObservableCollection, it
        /// raises change notifications when filters are added or removed.
        /// </summary>
        public ObservableCollection<CallFilterModel> CallFilterList;

        public LayoutSettingsModel LayoutSettings { get; set; }

        public SIPSettingsModel SIPSettings { get; set; }

        public CallHistorySettingsModel CallHistorySettings { get; set; }

        public bool IsMoveListenedVoicemails { get; set; }

        public bool IsMinimizeToSystemTray { get; set; }

        public bool IsAutoUpdate { get; set; }

        public MediaSettingsModel MediaSettings { get; set; }

        public Enums.MessageFolders ReadMessageFolder { get; set; }

        public string SkippedVersion { get; set; }

        public UserSettingsModel() {
            WindowSettings           = new WindowSettingsModel();
            NotificationSettings     = new NotificationSettingsModel();
            CallFilterList           = new ObservableCollection<CallFilterModel>();
            LayoutSettings           = new LayoutSettingsModel();
            SIPSettings              = new SIPSettingsModel();
            CallHistorySettings      = new CallHistorySettingsModel();
            MediaSettings            = new MediaSettingsModel();

            IsAutoUpdate             = true;
            SkippedVersion           = string.Empty;
        }

        public static UserSettingsModel GetInitialSettings() {
            // The object initializer runs after the constructor, so the LayoutSettingsModel
            // created there is replaced by the one GetDefaultSettings returns.
            return new UserSettingsModel {
                LayoutSettings = new LayoutSettingsModel().GetDefaultSettings()
            };
        }
    }
}
