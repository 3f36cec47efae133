// Stand-in for the SIP part of the Ozeki VoIP SDK, which no package registry serves: only the members
// this project's files call, written from those callers.
namespace Ozeki.VoIP
{
    public enum KeepAliveMode
    {
        None,
        SIP,
        STUN
    }

    /// <summary>
    /// A SIP account: what a phone line registers with. Settable, so that settings files round-trip it.
    /// </summary>
    public class SIPAccount
    {
        public string DisplayName { get; set; }

        public string UserName { get; set; }

        public string RegisterName { get; set; }

        public string RegisterPassword { get; set; }

        public string DomainServerHost { get; set; }

        public int? DomainServerPort { get; set; }

        public bool RegistrationRequired { get; set; }
    }
}
