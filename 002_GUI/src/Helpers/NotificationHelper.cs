/*
 * Shows notifications by adding them to the Notifications collection, which must be set
 * beforehand, filtered by the flags in NotificationSettings. Every shown notification closes
 * itself: after 5 seconds IsClose is set, and 3 seconds later it is removed. CloseNotification
 * starts that close sequence at once, and NotifyChange switches the flags the filter reads.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BLL.Concrete;
using Common.Models.Settings;
using GUI.ViewModel;

namespace GUI.Helpers
{
    public class NotificationHelper : INotificationHelper
    {
        #region Property

        public ObservableCollection<NotificationViewModel> Notifications { get; set; }

        public NotificationSettingsModel NotificationSettings { get; set; }

        public NotificationType NotificationType { get; set; }

        #endregion

        public void ShowNotification(NotificationViewModel model, bool isAlwaysShow = false)
        {
            // isAlwaysShow skips every filter, including the check for missing settings.
            if (isAlwaysShow)
            {
                Show(model);
                return;
            }
            if (NotificationSettings == null || !NotificationSettings.IsShowNotifications)
                return;
            // Types without a case here, such as Normal, are shown whenever the main switch is on.
            switch (model.NotificationType)
            {
                case NotificationType.Info:
                    if (!NotificationSettings.IsShowInfoNotifications)
                        return;
                    break;
                case NotificationType.Error:
                    if (!NotificationSettings.IsShowErrorNotifications)
                        return;
                    break;
                case NotificationType.Warning:
                    if (!NotificationSettings.IsShowWarningNotifications)
                        return;
                    break;
            }
            Show(model);
        }

        /// <summary>
        /// The removal task is started and not awaited, so the caller returns as soon as the item
        /// is added.
        /// </summary>
        private void Show(NotificationViewModel model)
        {
            Notifications.Add(model);
            // ReSharper disable once UnusedVariable
            var task = WaitRemoveNotification(model);
        }

        /// <summary>
        /// A notification closed here still gets a second close from its own 5-second timer; that
        /// second Remove finds nothing and changes nothing.
        /// </summary>
        public void CloseNotification(NotificationViewModel model)
        {
            // ReSharper disable once UnusedVariable
            var task = CloseNotificationWithAnimation(model);
        }

        /// <summary>
        /// NotificationSettings must be set; Normal maps to the main switch.
        /// </summary>
        public void NotifyChange(bool value, NotificationType notificationType)
        {
            switch (notificationType)
            {
                case NotificationType.Normal:
                    NotificationSettings.IsShowNotifications = value;
                    break;

                case NotificationType.Info:
                    NotificationSettings.IsShowInfoNotifications = value;
                    break;

                case NotificationType.Error:
                    NotificationSettings.IsShowErrorNotifications = value;
                    break;

                case NotificationType.Warning:
                    NotificationSettings.IsShowWarningNotifications = value;
                    break;
            }
        }

        private async Task WaitRemoveNotification(NotificationViewModel model)
        {
            await Task.Delay(TimeSpan.FromSeconds(5));
            // ConfigureAwait(false) affects only what runs after the close finishes, which is
            // nothing, so setting IsClose and the later Remove still resume on the caller's
            // synchronization context.
            await CloseNotificationWithAnimation(model).ConfigureAwait(false);
        }

        private async Task CloseNotificationWithAnimation(NotificationViewModel model)
        {
            model.IsClose = true;
            await Task.Delay(TimeSpan.FromSeconds(3));
            Notifications.Remove(model);
        }
    }
}
