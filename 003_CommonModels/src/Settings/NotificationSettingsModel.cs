/*
 * Holds on/off switches for notifications: one general switch plus one each for info, warning and
 * error messages. The constructor turns all four on, so a new settings object shows every kind.
 */
namespace Common.Models.Settings {

    /// <summary>
    /// Helps to configure different notifications events.
    /// </summary>
    public class NotificationSettingsModel {

        /// <summary>
        /// Shows the notifications
        /// </summary>
        public bool IsShowNotifications { get; set; }

        public bool IsShowInfoNotifications { get; set; }

        public bool IsShowErrorNotifications { get; set; }

        public bool IsShowWarningNotifications { get; set; }

        public NotificationSettingsModel() {
            IsShowNotifications        = true;
            IsShowInfoNotifications    = true;
            IsShowWarningNotifications = true;
            IsShowErrorNotifications   = true;
        }
    }
}
