using System;

namespace Common.Models.Settings {

    /// <summary>
    ///  $settings data
    /// </summary>
    [Serializable]
    public class UserSettingsStorageModel {

        /// <summary>
        /// The currently logged in user's username.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// The currently logged in user's server url.
        /// </summary>
        public string ServerUrl { get; set; }

        /// <summary>
        /// The currently logged in user's server name.
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// The currently logged in user's password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// The last time we logged in
        /// </summary>
        public Nullable<DateTime> LastDateTime { get; set; }
    }
}
