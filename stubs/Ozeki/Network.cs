// Stand-in for the network part of the Ozeki VoIP SDK, which no package registry serves: only the members
// this project's files call, written from those callers.
namespace Ozeki.Network
{
    public enum TransportType
    {
        Udp,
        Tcp,
        Tls
    }

    public enum SRTPMode
    {
        None,
        Prefer,
        Force
    }

    public enum NatTraversalMethod
    {
        None,
        STUN,
        TURN
    }
}
