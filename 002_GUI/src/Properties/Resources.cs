/*
 * Holds the fixed English texts shown to the user, each a static property whose getter returns the
 * same literal on every read, with no culture or resource lookup.
 */
namespace GUI.Properties
{
    /// <summary>
    /// The user-facing texts the code shows in notifications, menus and the login window.
    /// </summary>
    public static class Resources
    {
        #region API results

        /// <summary>
        /// These results each end in a plain sentence, so a text can be shown alone in a
        /// notification.
        /// </summary>
        public static string ServerError => "The server did not answer. Please try again.";

        public static string HangupSuccess => "The call was hung up.";

        public static string RedirectSuccess => "The call was redirected.";

        public static string StartCall => "The call is being started.";

        public static string SpyStart => "Listening to the call has started.";

        public static string CallNotFound => "The call was not found.";

        public static string CallInputError => "The call could not be made: please check the numbers.";

        #endregion

        #region Login

        /// <summary>
        /// The three server-list texts differ by fallback: none at all, a saved login too old to
        /// use, and the last used server offered instead.
        /// </summary>
        public static string ServiceSettingsAPIUnavailable => "The server list is unavailable. Please try again later.";

        public static string ServiceSettingsOldCached => "The server list is unavailable and the saved login is too old. Please try again later.";

        public static string ServiceSettingsCached => "The server list is unavailable: the last used server is offered.";

        #endregion

        #region Control panel and settings

        public static string RedirectStartMessage => "Redirect to...";

        /// <summary>
        /// Prefixes and numbers get separate texts, so the user learns which list already has the
        /// entry.
        /// </summary>
        public static string PredefinedPrefixAlreadyExists => "This prefix is already in the list.";

        public static string PredefinedNumberAlreadyExists => "This number is already in the list.";

        #endregion

        #region Softphone

        /// <summary>
        /// The account texts cover adding, an already existing line, removing and changing.
        /// </summary>
        public static string AddedSIPAccountMessage => "The SIP account was added.";

        public static string ExistsSIPAccountMessage => "A line with this SIP account already exists.";

        public static string RemovedSIPAccountMessage => "The SIP account was removed.";

        public static string ChangedSIPAccountMessage => "The SIP account was changed.";

        #endregion
    }
}
