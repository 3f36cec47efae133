/*
 * Turns the status code of an operation and the action performed into a notification text and
 * severity, then shows it through an INotificationHelper resolved from the IoC container inside a
 * lifetime scope disposed right after the call. A null code shows nothing.
 */
using Autofac;
using Common.Concrete;
using Common.Enums;
using Common.Models.Settings;
using GUI.ViewModel;
using GUI.Properties;

namespace GUI.Helpers
{
    public class ProcessResponseHelper : IProcessResponseHelper
    {
        #region Method Public

        public void ProcessResponse(int? code, Action action)
        {
            if (!code.HasValue)
                return;
            var text = "";
            var notificationType = NotificationType.Normal;
            // 200 and 204 give Info with a success text, 400 gives Error, 404 gives Warning, and 0
            // gives the server error text. Any other code keeps the Normal type and an empty text
            // and is still passed on. Example: 404 after Redirect gives the call-not-found text as
            // a Warning.
            switch (code)
            {
                case 200:
                case 204:
                    text = GetSuccessText(action);
                    notificationType = NotificationType.Info;
                    break;
                case 400:
                    text = GetErrorText(action);
                    notificationType = NotificationType.Error;
                    break;
                case 404:
                    text = GetNotFoundText(action);
                    notificationType = NotificationType.Warning;
                    break;
                case 0:
                    text = Resources.ServerError;
                    notificationType = NotificationType.Error;
                    break;
            }

            ShowNotification(text, notificationType);
        }

        #endregion

        #region Method Private

        /// <summary>
        /// An action without a case yields an empty text, still shown with the Info type.
        /// </summary>
        private string GetSuccessText(Action action)
        {
            switch (action)
            {
                case Action.Hangup:
                    return Resources.HangupSuccess;
                case Action.Redirect:
                    return Resources.RedirectSuccess;
                case Action.Call:
                    return Resources.StartCall;
                case Action.Spy:
                    return Resources.SpyStart;
            }
            return "";
        }

        /// <summary>
        /// All four listed actions share the same not-found text; any other action gets an empty
        /// string.
        /// </summary>
        private string GetNotFoundText(Action action)
        {
            switch (action)
            {
                case Action.Hangup:
                    return Resources.CallNotFound;
                case Action.Redirect:
                    return Resources.CallNotFound;
                case Action.Spy:
                    return Resources.CallNotFound;
                case Action.Call:
                    return Resources.CallNotFound;
            }
            return "";
        }

        /// <summary>
        /// Only Call has a text for code 400; every other action yields an empty string.
        /// </summary>
        private string GetErrorText(Action action)
        {
            if (action == Action.Call)
                return Resources.CallInputError;
            return "";
        }

        private void ShowNotification(string text, NotificationType notificationType)
        {
            using (var lifetimeScope = IoC.Instance.BeginLifetimeScope())
            {
                lifetimeScope.Resolve<INotificationHelper>().ShowNotification(new NotificationViewModel
                {
                    NotificationType = notificationType,
                    Text = text
                });
            }
        }

        #endregion
    }
}
