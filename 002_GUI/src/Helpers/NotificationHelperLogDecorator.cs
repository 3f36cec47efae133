/*
 * Wraps the INotificationHelper passed to the constructor and forwards each method call to it
 * unchanged, writing a trace entry before and after. The properties read and write straight
 * through to the wrapped helper without logging. If the wrapped call throws, the exception passes
 * through and the "Invoked" entry is not written.
 */
using System.Collections.ObjectModel;
using BLL.Concrete;
using Common.Extensions;
using Common.Models.Settings;
using GUI.ViewModel;

namespace GUI.Helpers
{
    /// <summary>
    /// INotificationHelper's log decorator.
    /// </summary>
    class NotificationHelperLogDecorator : BaseLogDecorator<INotificationHelper>, INotificationHelper
    {
        #region Constructors

        public NotificationHelperLogDecorator(INotificationHelper instance) : base(instance) { }

        #endregion

        #region Properties

        /// <summary>
        /// Assigning a collection here sets it on the wrapped helper, which then adds and removes
        /// notifications in that collection.
        /// </summary>
        public ObservableCollection<NotificationViewModel> Notifications
        {
            get { return Instance.Notifications; }
            set { Instance.Notifications = value; }
        }

        /// <summary>
        /// Settings assigned here are the ones the wrapped helper filters with and NotifyChange
        /// updates.
        /// </summary>
        public NotificationSettingsModel NotificationSettings
        {
            get { return Instance.NotificationSettings; }
            set { Instance.NotificationSettings = value; }
        }

        #endregion

        #region Treatements

        public void ShowNotification(NotificationViewModel model, bool isAlwaysShow = false)
        {
            Logger.Trace($"Invoking ShowNotification with model:'{model.ToArgument()}' isAlwaysShow:'{isAlwaysShow.ToArgument()}'");
            Instance.ShowNotification(model, isAlwaysShow);
            Logger.Trace($"Invoked ShowNotification with model:'{model.ToArgument()}' isAlwaysShow:'{isAlwaysShow.ToArgument()}'");
        }

        public void CloseNotification(NotificationViewModel model)
        {
            Logger.Trace($"Invoking CloseNotification with model:'{model.ToArgument()}'");
            Instance.CloseNotification(model);
            Logger.Trace($"Invoked CloseNotification with model:'{model.ToArgument()}'");
        }

        public void NotifyChange(bool value, NotificationType notificationType)
        {
            Logger.Trace($"Invoking NotifyChange with value:'{value.ToArgument()}' notificationType:'{notificationType.ToArgument()}'");
            Instance.NotifyChange(value, notificationType);
            Logger.Trace($"Invoked NotifyChange with value:'{value.ToArgument()}' notificationType:'{notificationType.ToArgument()}'");
        }

        #endregion
    }
}
