// Stand-in for the licensing and logging part of the Ozeki VoIP SDK, which no package registry serves, written
// from this project's callers. It never grants a licence: SetLicense accepts no key, so the program keeps
// running under its own unlicensed limits.
namespace Ozeki.Common
{
    public enum LicenseType
    {
        Unlicensed,
        Licensed
    }

    public sealed class LicenseManager
    {
        public static LicenseManager Instance { get; } = new LicenseManager();

        public LicenseType LicenseType { get; private set; }

        /// <summary>No licence server can be had here: every name and key is refused.</summary>
        public bool SetLicense(string name, string key)
        {
            LicenseType = LicenseType.Unlicensed;
            return false;
        }
    }

    /// <summary>Level of a SIP log line (GUI LogEntry).</summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
