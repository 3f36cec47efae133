using System;
using System.Configuration;
using System.IO;

namespace Common.Concrete
{
    /// <summary>
    /// File names and folders of the program. Each comes from the appSettings key of its own name, with
    /// environment variables expanded, else from a default under the user's local application data.
    /// </summary>
    public static class AppSettings
    {
        public static string FilePath => Read(nameof(FilePath),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PbxClient"));

        public static string MessagesPath => Read(nameof(MessagesPath), Path.Combine(FilePath, "Messages"));

        public static string UserFileName => Read(nameof(UserFileName), "user.json");

        public static string UserSettingsFileName => Read(nameof(UserSettingsFileName), "usersettings.dat");

        public static string AppSettingsFileName => Read(nameof(AppSettingsFileName), "appsettings.json");

        /// <summary>
        /// Format string of the installer's address; {0} is the version.
        /// </summary>
        public static string UpdateDownloadUrl => Read(nameof(UpdateDownloadUrl), null);

        private static string Read(string key, string defaultValue)
        {
            var value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : Environment.ExpandEnvironmentVariables(value);
        }
    }
}
