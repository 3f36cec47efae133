// Stand-in for the network part of the Ozeki VoIP SDK, which no package registry serves: only the members
// this project's files call, written from those callers.
using System.Net;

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

    /// <summary>How a phone line gets through NAT; stored on the line's configuration and not acted on.</summary>
    public class NatConfiguration
    {
        public NatTraversalMethod TraversalMethodType { get; set; }

        public bool AutoDetect { get; set; }

        public string StunServerAddress { get; set; }
    }

    /// <summary>
    /// The result of a NAT discovery. No STUN server is asked here, so the public address stays unknown (null).
    /// </summary>
    public class NatInfo
    {
        public NatInfo(string localAddress, string stunServerAddress)
        {
            LocalAddress = localAddress;
            StunServerAddress = stunServerAddress;
        }

        public string LocalAddress { get; }

        public string StunServerAddress { get; }

        public IPAddress PublicAddress { get; }

        public override string ToString() => "local " + LocalAddress + ", public " + (PublicAddress?.ToString() ?? "unknown");
    }
}
