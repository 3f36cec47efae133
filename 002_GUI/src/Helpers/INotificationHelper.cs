/*
 * Declares members for a collection of notification view models, its settings model, methods to
 * show or close one notification, and a method taking a flag with a notification type.
 */
using Common.Models.Settings;
using GUI.ViewModel;
using System.Collections.ObjectModel;

namespace GUI.Helpers
{
    interface INotificationHelper
    {
        ObservableCollection<NotificationViewModel> Notifications { get; set; }
        NotificationSettingsModel NotificationSettings { get; set; }

        /// <summary>
        /// Callers that omit isAlwaysShow pass false.
        /// </summary>
        void ShowNotification(NotificationViewModel model, bool isAlwaysShow = false);
        void CloseNotification(NotificationViewModel model);
        void NotifyChange(bool value, NotificationType notificationType);
    }
}
