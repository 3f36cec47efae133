// Stand-in for the SIP part of the Ozeki VoIP SDK, which no package registry serves: only the members
// this project's files call, written from those callers. No SIP message is sent: the soft phone keeps its lines
// and calls in memory and raises, synchronously on the calling thread, the events a real stack would raise
// (a registered line reports success, a started call rings, answer puts it in call, hang up ends it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Ozeki.Media;
using Ozeki.Network;
using TransportType = Ozeki.Network.TransportType;

namespace Ozeki.VoIP
{
    public enum KeepAliveMode
    {
        None,
        SIP,
        STUN
    }

    public enum CallType
    {
        None,
        Audio,
        Video,
        AudioVideo
    }

    /// <summary>States of a call; every state from Completed on is an end state (see IsCallEnded).</summary>
    public enum CallState
    {
        Setup,
        Ringing,
        Connected,
        InCall,
        Hold,
        LocalHold,
        Completed,
        Cancelled,
        Rejected,
        Forwarded,
        Transferred
    }

    public enum RegState
    {
        NotRegistered,
        RegistrationInProgress,
        RegistrationSucceeded,
        RegistrationFailed,
        UnregistrationInProgress,
        Error
    }

    public enum RegError
    {
        None,
        ConnectionError,
        ExpiryPeriodIsInvalid,
        ExpiryPeriodIsTooShort,
        Timeout,
        TransportError,
        UserNotFound,
        Others,
        IntervalTooBrief
    }

    /// <summary>DTMF events numbered as in RFC 4733: the digits 0-9 are their own values.</summary>
    public enum DtmfNamedEvents
    {
        Dtmf0,
        Dtmf1,
        Dtmf2,
        Dtmf3,
        Dtmf4,
        Dtmf5,
        Dtmf6,
        Dtmf7,
        Dtmf8,
        Dtmf9,
        DtmfStar,
        DtmfHashMark,
        DtmfA,
        DtmfB,
        DtmfC,
        DtmfD
    }

    /// <summary>
    /// A SIP account: what a phone line registers with. Settable, so that settings files round-trip it. The port
    /// starts at the SIP default 5060, as the callers assume (they read DomainServerPort.Value).
    /// </summary>
    public class SIPAccount
    {
        public string DisplayName { get; set; }

        public string UserName { get; set; }

        public string RegisterName { get; set; }

        public string RegisterPassword { get; set; }

        public string DomainServerHost { get; set; }

        public int? DomainServerPort { get; set; } = 5060;

        public bool RegistrationRequired { get; set; }

        public override string ToString() => UserName + "@" + DomainServerHost + ":" + DomainServerPort;
    }

    public class VoIPException : Exception
    {
        public VoIPException(string message)
            : base(message)
        {
        }
    }

    public class VoIPEventArgs<T> : EventArgs
    {
        public VoIPEventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; }
    }

    public class CallStateChangedArgs : EventArgs
    {
        public CallStateChangedArgs(CallState state)
        {
            State = state;
        }

        public CallState State { get; }
    }

    public class RegistrationStateChangedArgs : EventArgs
    {
        public RegistrationStateChangedArgs(RegState state, string reasonPhrase)
        {
            State = state;
            ReasonPhrase = reasonPhrase;
        }

        public RegState State { get; }

        public string ReasonPhrase { get; }
    }

    /// <summary>Outcome of the last registration attempt of a line.</summary>
    public class RegistrationInfo
    {
        public RegError Error { get; internal set; }

        public string ReasonPhrase { get; internal set; }
    }

    public class DtmfSignal
    {
        public DtmfSignal(DtmfNamedEvents signal)
        {
            Signal = signal;
        }

        public DtmfNamedEvents Signal { get; }
    }

    public class DtmfInfo
    {
        public DtmfInfo(DtmfSignal signal)
        {
            Signal = signal;
        }

        public DtmfSignal Signal { get; }
    }

    public class InstantMessage
    {
        public InstantMessage(string sender, string content)
        {
            Sender = sender;
            Content = content;
        }

        public string Sender { get; }

        public string Content { get; }
    }

    /// <summary>Instant messages of a line. Nothing arrives here, so MessageReceived is never raised.</summary>
    public class InstantMessaging
    {
        public event EventHandler<InstantMessage> MessageReceived;
    }

    /// <summary>Free-form values a program keeps on a line.</summary>
    public class CustomProperties : Dictionary<string, object>
    {
        public void AddOrUpdate(string key, object value)
        {
            this[key] = value;
        }
    }

    /// <summary>Message-waiting summary of a mailbox: one line per message class.</summary>
    public class MessageSummary
    {
        public List<MessageSummaryLine> Lines { get; } = new List<MessageSummaryLine>();
    }

    public class MessageSummaryLine
    {
        public string MessageContextClass { get; set; }

        public int NewMessages { get; set; }

        public int OldMessages { get; set; }
    }

    public class SIPEventNotificationArgs : EventArgs
    {
        public SIPEventNotificationArgs(MessageSummary messageSummary)
        {
            MessageSummary = messageSummary;
        }

        public MessageSummary MessageSummary { get; }
    }

    /// <summary>A SIP event subscription (message waiting). No SIP server answers here, so it never notifies.</summary>
    public interface ISIPSubscription
    {
        object Owner { get; }
        event EventHandler<SIPEventNotificationArgs> NotificationReceived;
    }

    internal sealed class SIPSubscription : ISIPSubscription
    {
        public SIPSubscription(object owner)
        {
            Owner = owner;
        }

        public object Owner { get; }

        public event EventHandler<SIPEventNotificationArgs> NotificationReceived;
    }

    /// <summary>A SIP address: "Name" &lt;sip:user@host:port;params&gt;, or parts of it.</summary>
    public class SIPAddress
    {
        public string DisplayName { get; set; }

        public string UserName { get; set; }

        public string Host { get; set; }

        public int? Port { get; set; }

        public override string ToString()
        {
            var user = string.IsNullOrEmpty(UserName) ? "" : UserName + (string.IsNullOrEmpty(Host) ? "" : "@");
            return "sip:" + user + Host + (Port.HasValue ? ":" + Port : "");
        }
    }

    /// <summary>The remote party of a call, from a dial string or SIP address text.</summary>
    public class DialInfo
    {
        private readonly string text;

        public DialInfo(string text)
        {
            this.text = text ?? "";
            SIPCallerID = Parse(this.text);
        }

        public SIPAddress SIPCallerID { get; }

        public override string ToString() => text;

        private static SIPAddress Parse(string text)
        {
            var address = new SIPAddress();
            var rest = text.Trim();
            var open = rest.IndexOf('<');
            if (open >= 0)
            {
                address.DisplayName = rest.Substring(0, open).Trim().Trim('"');
                rest = rest.Substring(open + 1).TrimEnd('>');
            }
            var isUri = rest.StartsWith("sip:") || rest.StartsWith("sips:");
            if (isUri)
            {
                rest = rest.Substring(rest.IndexOf(':') + 1);
            }
            rest = rest.Split(';')[0];
            var at = rest.IndexOf('@');
            if (at < 0 && !isUri)
            {
                address.UserName = rest;
                return address;
            }
            address.UserName = at < 0 ? "" : rest.Substring(0, at);
            var hostPort = rest.Substring(at + 1).Split(':');
            address.Host = hostPort[0];
            if (hostPort.Length > 1 && int.TryParse(hostPort[1], out int port))
            {
                address.Port = port;
            }
            return address;
        }
    }

    public class PhoneLineConfiguration
    {
        public PhoneLineConfiguration(SIPAccount sipAccount)
        {
            SIPAccount = sipAccount ?? throw new ArgumentNullException(nameof(sipAccount));
        }

        public SIPAccount SIPAccount { get; }

        public TransportType TransportType { get; set; }

        public NatConfiguration NatConfig { get; set; }

        public SRTPMode SRTPMode { get; set; }

        public KeepAliveMode KeepAliveMode { get; set; }

        public int KeepAliveInterval { get; set; }
    }

    public class DialParameters
    {
        public DialParameters(string dialNumber)
        {
            DialNumber = dialNumber;
        }

        public string DialNumber { get; }

        public CallType CallType { get; set; }
    }

    public class DirectIPDialParameters
    {
        public DirectIPDialParameters(string port)
        {
            Port = port;
        }

        public string Port { get; }

        public CallType CallType { get; set; }
    }

    public interface ISoftPhone
    {
        event EventHandler<VoIPEventArgs<IPhoneCall>> IncomingCall;
        IEnumerable<CodecInfo> Codecs { get; }
        VideoQuality VideoEncoderQuality { get; set; }
        void EnableCodec(int payloadType);
        void DisableCodec(int payloadType);
        IPhoneLine CreatePhoneLine(PhoneLineConfiguration config);
        void RegisterPhoneLine(IPhoneLine line);
        void UnregisterPhoneLine(IPhoneLine line);
        IPhoneCall CreateCallObject(IPhoneLine line, DialParameters dialParameters);
        IPhoneCall CreateDirectIPCallObject(IPhoneLine line, DirectIPDialParameters dialParameters, string address);
        void BeginNatDiscovery(string localIP, string stunServer, Action<NatInfo> callback);
        void Close();
    }

    public interface IPhoneLine : IDisposable
    {
        event EventHandler<RegistrationStateChangedArgs> RegistrationStateChanged;
        RegState RegState { get; }
        SIPAccount SIPAccount { get; }
        PhoneLineConfiguration Config { get; }
        RegistrationInfo RegistrationInfo { get; }
        /// <summary>A snapshot of the calls on this line that have not ended.</summary>
        IEnumerable<IPhoneCall> PhoneCalls { get; }
        InstantMessaging InstantMessaging { get; }
        CustomProperties CustomProperties { get; }
        /// <summary>The line's message-waiting subscription, whose Owner is the line.</summary>
        ISIPSubscription MWISubscription { get; }
    }

    public interface IPhoneCall
    {
        event EventHandler<CallStateChangedArgs> CallStateChanged;
        event EventHandler<VoIPEventArgs<DtmfInfo>> DtmfStarted;
        event EventHandler<VoIPEventArgs<DtmfInfo>> DtmfReceived;
        string CallID { get; }
        CallState CallState { get; }
        bool IsIncoming { get; }
        bool IsAnswered { get; }
        IPhoneLine PhoneLine { get; }
        DialInfo DialInfo { get; }
        /// <summary>Why the call is in its state: the target of a forward or transfer, else null.</summary>
        string ReasonOfState { get; }
        void Start();
        void Answer(CallType callType);
        void Reject();
        void HangUp();
        void Hold();
        void Unhold();
        void Forward(string target);
        void BlindTransfer(string target);
        void AttendedTransfer(IPhoneCall targetCall);
        void StartDTMFSignal(DtmfNamedEvents signal);
        void StopDTMFSignal(DtmfNamedEvents signal);
    }

    public static class SoftPhoneFactory
    {
        /// <summary>
        /// This stub ignores the local address and port range and opens no socket, while the SDK's
        /// soft phone takes its SIP and media ports from that range.
        /// </summary>
        public static ISoftPhone CreateSoftPhone(int minPort, int maxPort) => new SoftPhone();

        public static ISoftPhone CreateSoftPhone(IPAddress localAddress, int minPort, int maxPort) => new SoftPhone();

        /// <summary>The IPv4 addresses of this machine's network interfaces that are up, loopback excluded.</summary>
        public static List<IPAddress> GetAddressList()
        {
            try
            {
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Select(u => u.Address)
                    .Where(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a))
                    .Distinct()
                    .ToList();
            }
            catch (NetworkInformationException)
            {
                return new List<IPAddress>();
            }
        }

        /// <summary>The first address of GetAddressList, or null when there is none.</summary>
        public static IPAddress GetLocalIP() => GetAddressList().FirstOrDefault();
    }

    public static class VoIPExtensions
    {
        /// <summary>Media flows both ways only while the call is in call (not held, not ringing).</summary>
        public static bool IsRemoteMediaCommunication(this CallState state) => state == CallState.InCall;

        public static bool IsCallEnded(this CallState state) => state >= CallState.Completed;

        public static bool IsRinging(this CallState state) => state == CallState.Ringing;

        /// <summary>Answered and not ended: in call or on hold.</summary>
        public static bool IsInCall(this CallState state) => state == CallState.InCall || state == CallState.Hold || state == CallState.LocalHold;

        public static bool IsRegistered(this RegState state) => state == RegState.RegistrationSucceeded;

        /// <summary>The account as SIP address text, e.g. "sip:100@pbx.example:5060;transport=udp".</summary>
        public static string AsSIPAddress(this SIPAccount account, TransportType transportType)
        {
            var port = account.DomainServerPort.HasValue ? ":" + account.DomainServerPort : "";
            return "sip:" + account.UserName + "@" + account.DomainServerHost + port + ";transport=" + transportType.ToString().ToLowerInvariant();
        }
    }

    /// <summary>The in-memory soft phone. Nothing here makes incoming calls: no SIP peer can reach it.</summary>
    internal sealed class SoftPhone : ISoftPhone
    {
        private readonly List<PhoneLine> lines = new List<PhoneLine>();

        private readonly List<CodecInfo> codecs = new List<CodecInfo>
        {
            new CodecInfo(CodecPayloadType.PCMU, CodecMediaType.Audio),
            new CodecInfo(CodecPayloadType.PCMA, CodecMediaType.Audio),
            new CodecInfo(CodecPayloadType.G722, CodecMediaType.Audio),
            new CodecInfo(CodecPayloadType.G729, CodecMediaType.Audio),
            new CodecInfo(CodecPayloadType.GSM, CodecMediaType.Audio),
            new CodecInfo(CodecPayloadType.TelephoneEvent, CodecMediaType.Audio),
            new CodecInfo(CodecPayloadType.H263, CodecMediaType.Video),
            new CodecInfo(CodecPayloadType.H264Low, CodecMediaType.Video),
            new CodecInfo(CodecPayloadType.theora, CodecMediaType.Video)
        };

        public event EventHandler<VoIPEventArgs<IPhoneCall>> IncomingCall;

        public IEnumerable<CodecInfo> Codecs => codecs.AsReadOnly();

        /// <summary>
        /// This stub only stores the value, and no video is encoded. In the SDK, this setting sets
        /// the quality of the outgoing video.
        /// </summary>
        public VideoQuality VideoEncoderQuality { get; set; }

        public void EnableCodec(int payloadType)
        {
            // In this stub, enabling or disabling only flips Enabled, and nothing is negotiated
            // with a peer. In a real SIP stack, the enabled codecs are the ones offered in the
            // call's media negotiation.
            codecs.Where(c => c.PayloadType == payloadType).ToList().ForEach(c => c.Enabled = true);
        }

        public void DisableCodec(int payloadType)
        {
            codecs.Where(c => c.PayloadType == payloadType).ToList().ForEach(c => c.Enabled = false);
        }

        public IPhoneLine CreatePhoneLine(PhoneLineConfiguration config)
        {
            var line = new PhoneLine(config ?? throw new ArgumentNullException(nameof(config)));
            lock (lines)
            {
                lines.Add(line);
            }
            return line;
        }

        public void RegisterPhoneLine(IPhoneLine line)
        {
            var phoneLine = Own(line);
            phoneLine.SetRegState(RegState.RegistrationInProgress, null);
            // Registration succeeds at once whatever the account holds, even an empty host or a
            // wrong password. A real SIP registration waits for the server's answer and can end in
            // RegistrationFailed.
            phoneLine.SetRegState(RegState.RegistrationSucceeded, "OK");
        }

        /// <summary>Does nothing for a line that is not registered or is disposed.</summary>
        public void UnregisterPhoneLine(IPhoneLine line)
        {
            if (line is PhoneLine old && (old.IsDisposed || old.RegState == RegState.NotRegistered))
            {
                return;
            }
            var phoneLine = Own(line);
            phoneLine.SetRegState(RegState.UnregistrationInProgress, null);
            phoneLine.SetRegState(RegState.NotRegistered, null);
        }

        public IPhoneCall CreateCallObject(IPhoneLine line, DialParameters dialParameters)
        {
            var phoneLine = Own(line);
            var number = dialParameters.DialNumber;
            var account = phoneLine.SIPAccount;
            var target = number.Contains("@") || number.StartsWith("sip:") ? number
                : new SIPAccount { UserName = number, DomainServerHost = account.DomainServerHost, DomainServerPort = account.DomainServerPort }
                    .AsSIPAddress(phoneLine.Config.TransportType);
            return new PhoneCall(phoneLine, new DialInfo(target), false);
        }

        public IPhoneCall CreateDirectIPCallObject(IPhoneLine line, DirectIPDialParameters dialParameters, string address)
        {
            return new PhoneCall(Own(line), new DialInfo("sip:" + address + ":" + dialParameters.Port), false);
        }

        /// <summary>No STUN server can be asked here: the callback gets the local address and no public one.</summary>
        public void BeginNatDiscovery(string localIP, string stunServer, Action<NatInfo> callback)
        {
            callback?.Invoke(new NatInfo(localIP, stunServer));
        }

        /// <summary>Ends every call and unregisters every line.</summary>
        public void Close()
        {
            PhoneLine[] all;
            lock (lines)
            {
                all = lines.ToArray();
            }
            foreach (var line in all.Where(l => !l.IsDisposed))
            {
                line.EndCalls();
                UnregisterPhoneLine(line);
            }
        }

        private static PhoneLine Own(IPhoneLine line)
        {
            var phoneLine = line as PhoneLine ?? throw new VoIPException("No phone line of this soft phone was given");
            if (phoneLine.IsDisposed)
            {
                throw new VoIPException("The phone line is disposed");
            }
            return phoneLine;
        }
    }

    internal sealed class PhoneLine : IPhoneLine
    {
        private readonly List<PhoneCall> calls = new List<PhoneCall>();

        public PhoneLine(PhoneLineConfiguration config)
        {
            Config = config;
            MWISubscription = new SIPSubscription(this);
        }

        public event EventHandler<RegistrationStateChangedArgs> RegistrationStateChanged;

        public RegState RegState { get; private set; }

        public SIPAccount SIPAccount => Config.SIPAccount;

        public PhoneLineConfiguration Config { get; }

        public RegistrationInfo RegistrationInfo { get; } = new RegistrationInfo();

        public IEnumerable<IPhoneCall> PhoneCalls
        {
            get
            {
                lock (calls)
                {
                    return calls.ToArray();
                }
            }
        }

        public InstantMessaging InstantMessaging { get; } = new InstantMessaging();

        public CustomProperties CustomProperties { get; } = new CustomProperties();

        public ISIPSubscription MWISubscription { get; }

        internal bool IsDisposed { get; private set; }

        public void Dispose()
        {
            EndCalls();
            RegState = RegState.NotRegistered;
            IsDisposed = true;
        }

        public override string ToString() => SIPAccount + " (" + RegState + ")";

        internal void SetRegState(RegState state, string reasonPhrase)
        {
            RegState = state;
            // Because this stub always resets Error to None, RegistrationInfo never reports a
            // cause such as Timeout or UserNotFound, as it can after a refused registration.
            RegistrationInfo.Error = RegError.None;
            RegistrationInfo.ReasonPhrase = reasonPhrase;
            RegistrationStateChanged?.Invoke(this, new RegistrationStateChangedArgs(state, reasonPhrase));
        }

        internal void EndCalls()
        {
            foreach (var call in PhoneCalls)
            {
                call.HangUp();
            }
        }

        internal void Add(PhoneCall call)
        {
            lock (calls)
            {
                calls.Add(call);
            }
        }

        internal void Remove(PhoneCall call)
        {
            lock (calls)
            {
                calls.Remove(call);
            }
        }
    }

    internal sealed class PhoneCall : IPhoneCall
    {
        private readonly PhoneLine line;

        public PhoneCall(PhoneLine line, DialInfo dialInfo, bool isIncoming)
        {
            this.line = line;
            DialInfo = dialInfo;
            IsIncoming = isIncoming;
        }

        public event EventHandler<CallStateChangedArgs> CallStateChanged;

        public event EventHandler<VoIPEventArgs<DtmfInfo>> DtmfStarted;

        public event EventHandler<VoIPEventArgs<DtmfInfo>> DtmfReceived;

        public string CallID { get; } = Guid.NewGuid().ToString("N");

        public CallState CallState { get; private set; }

        public bool IsIncoming { get; }

        public bool IsAnswered { get; private set; }

        public IPhoneLine PhoneLine => line;

        public DialInfo DialInfo { get; }

        public string ReasonOfState { get; private set; }

        /// <summary>An outgoing call is sent and rings; there is no remote party to answer it.</summary>
        public void Start()
        {
            if (IsIncoming || CallState != CallState.Setup)
            {
                return;
            }
            line.Add(this);
            Change(CallState.Ringing);
        }

        public void Answer(CallType callType)
        {
            if (CallState == CallState.Ringing)
            {
                IsAnswered = true;
                Change(CallState.InCall);
            }
        }

        public void Reject()
        {
            if (CallState == CallState.Ringing)
            {
                Change(CallState.Rejected);
            }
        }

        public void HangUp()
        {
            if (!CallState.IsCallEnded())
            {
                Change(IsAnswered ? CallState.Completed : CallState.Cancelled);
            }
        }

        public void Hold()
        {
            if (CallState == CallState.InCall)
            {
                Change(CallState.LocalHold);
            }
        }

        public void Unhold()
        {
            if (CallState == CallState.LocalHold)
            {
                Change(CallState.InCall);
            }
        }

        public void Forward(string target)
        {
            if (IsIncoming && CallState == CallState.Ringing)
            {
                Change(CallState.Forwarded, target);
            }
        }

        public void BlindTransfer(string target)
        {
            if (CallState.IsInCall())
            {
                Change(CallState.Transferred, target);
            }
        }

        /// <summary>Connects the two remote parties: both calls end as transferred.</summary>
        public void AttendedTransfer(IPhoneCall targetCall)
        {
            if (CallState.IsInCall() && targetCall is PhoneCall other && other != this && other.CallState.IsInCall())
            {
                Change(CallState.Transferred, other.DialInfo.ToString());
                other.Change(CallState.Transferred, DialInfo.ToString());
            }
        }

        public void StartDTMFSignal(DtmfNamedEvents signal)
        {
            if (!CallState.IsCallEnded())
            {
                DtmfStarted?.Invoke(this, new VoIPEventArgs<DtmfInfo>(new DtmfInfo(new DtmfSignal(signal))));
            }
        }

        /// <summary>The signal is complete: raised as DtmfReceived.</summary>
        public void StopDTMFSignal(DtmfNamedEvents signal)
        {
            if (!CallState.IsCallEnded())
            {
                DtmfReceived?.Invoke(this, new VoIPEventArgs<DtmfInfo>(new DtmfInfo(new DtmfSignal(signal))));
            }
        }

        public override string ToString() => (IsIncoming ? "from " : "to ") + DialInfo + " (" + CallState + ")";

        /// <summary>Sets the state and raises CallStateChanged; an ended call leaves its line's PhoneCalls first.</summary>
        internal void Change(CallState state, string reason = null)
        {
            CallState = state;
            ReasonOfState = reason;
            if (state.IsCallEnded())
            {
                line.Remove(this);
            }
            CallStateChanged?.Invoke(this, new CallStateChangedArgs(state));
        }
    }
}
