/*
 * Declares what a softphone engine offers the GUI. It raises events for line state, incoming
 * calls, call state, in-call instant messages, message summaries and NAT discovery. It exposes
 * codec and video settings, the selected line and call, and lists of lines and calls. Read-only
 * status and button-enable flags are declared alongside the line and call operations. Because it
 * extends INotifyPropertyChanged and IDisposable, consumers can observe property changes and
 * should dispose it when finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ozeki.Media;
using Ozeki.Network;
using Ozeki.VoIP;
using GUI.Models.SIP.Data;

namespace GUI.Models.SIP
{
  public interface ISoftphoneEngine : IDisposable, INotifyPropertyChanged
  {
    event EventHandler<GEventArgs<IPhoneLine>> PhoneLineStateChanged;
    event EventHandler<GEventArgs<IPhoneCall>> IncomingCall;
    event EventHandler<GEventArgs<IPhoneCall>> PhoneCallStateChanged;
    event EventHandler<PhoneCallInstantMessageArgs> CallInstantMessageReceived;
    event EventHandler<MessageSummaryArgs> MessageSummaryReceived;
    /// <summary>
    /// The NatInfo payload arrives through this event.
    /// </summary>
    event EventHandler <GEventArgs<NatInfo>> NatDiscoveryFinished;

    IEnumerable<CodecInfo> AudioCodecs { get; }
    IEnumerable<CodecInfo> VideoCodecs { get; }
    /// <summary>
    /// The codec to enable or disable is given by an integer payload type, not by a CodecInfo.
    /// </summary>
    void EnableCodec(int payloadType);
    void DisableCodec(int payloadType);
    void SetVideoEncoderQuality(VideoQuality videoQuality);

    IPhoneLine SelectedLine { get; set; }
    IPhoneCall SelectedCall { get; set; }

    MediaHandlers MediaHandlers { get; set; }

    /// <summary>
    /// This is a plain List, so unlike PhoneLines and PhoneCalls it raises no change notifications
    /// of its own.
    /// </summary>
    List<IPhoneLine> ManuallyAddedPhoneLines { get; set; }
    ObservableList<IPhoneLine> PhoneLines { get; set; }
    ObservableList<IPhoneCall> PhoneCalls { get; set; }

    string PhoneLineStatus { get; }
    bool IsRegistered { get; }
    /// <summary>
    /// Both registration states are separate properties, so a binding can use either one without a
    /// converter.
    /// </summary>
    bool IsNotRegistered { get; }

    bool IsRegisterButtonEnabled { get; }
    bool IsEditRemoveSIPAccountButtonEnabled { get; }
    bool IsAnswerButtonEnabled { get; }
    bool IsRejectButtonEnabled { get; }
    bool IsHangUpButtonEnabled { get; }
    bool IsForwardButtonEnabled { get; }
    bool IsTransferButtonEnabled { get; }
    bool IsHoldButtonEnabled { get; }
    bool IsHoldButtonVisible { get; }
    bool IsUnHoldButtonVisible { get; }
    bool IsHold { get; }

    void Init();
    IPhoneLine AddPhoneLine(SIPAccount account);
    void RegisterPhoneLine();
    void RemovePhoneLine(IPhoneLine line);
    void UnregisterPhoneLine();
    void PhoneLineConfigChanged();
    void LogoutDispose();
    void AnswerCall();
    void RejectCall();
    void HangUpCall();
    void ForwardCall(string target);
    void HoldCall();
    void UnholdCall();
    /// <summary>
    /// A blind transfer takes a target string, while an attended transfer takes an existing call as
    /// its target.
    /// </summary>
    void BlindTransfer(string target);
    void AttendedTransfer(IPhoneCall targetCall);
    bool SIPEquals(SIPAccount sipAccount, SIPAccount sipAccount2);
    void Dial(string dialNumber, CallType callType);
    void DialIP(string address, CallType callType);
    /// <summary>
    /// DTMF tones are given as paired start and stop calls with the same signal number.
    /// </summary>
    void StartDtmfSignal(int signal);
    void StopDtmfSignal(int signal);

  }
}
