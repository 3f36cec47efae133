using Common.Concrete;

using Ozeki.Camera;
using Ozeki.Media;


namespace Common.Models.Settings {
    /// <summary>
    /// Helps to open URLs in browser when events happen
    /// </summary>
    public class BrowserSettingsModel {

        /// <summary>
        /// Create event
        /// </summary>
        public string HostCreate { get; set; }

        /// <summary>
        /// Answered event
        /// </summary>
        public string HostAnswer { get; set; }

        /// <summary>
        /// Update event
        /// </summary>
        public string HostUpdate { get; set; }

        /// <summary>
        /// Hangup event
        /// </summary>
        public string HostEnd { get; set; }

        /// <summary>
        /// Create event
        /// </summary>
        public bool IsCreatedEventEnabled { get; set; }

        /// <summary>
        /// Answered event
        /// </summary>
        public bool IsAnsweredEventEnabled { get; set; }

        /// <summary>
        /// Update event
        /// </summary>
        public bool IsUpdatedEventEnabled { get; set; }

        /// <summary>
        /// Hangup event
        /// </summary>
        public bool IsHangUpEventEnabled { get; set; }

        /// <summary>
        /// When set, the browser opened for an event is closed again.
        /// </summary>
        public bool IsCloseBrowser { get; set; }
    }
}
