/*
 * Wraps a VoIP soft phone for a WPF view. It creates the soft phone with a media port range and a
 * chosen set of codecs, builds SIP phone lines from stored settings, and keeps lines and calls in
 * observable lists that the view binds to. Line and call events flow into handlers that start or
 * stop ringtones, attach or detach audio and video for the selected call, and drop ended calls.
 * Those handlers also raise this class's own events and property-change notices for button states.
 * Call commands act on SelectedCall, and most call-list and media work runs under one shared lock.
 */
namespace GUI.Models.SIP
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Collections.Specialized;
  using System.Diagnostics;
  using System.Linq;
  using System.Net;
  using System.Runtime.CompilerServices;
  using System.Threading;
  using System.Threading.Tasks;
  using System.Windows;

  using Autofac;

  using Common.Concrete;
  using Common.Extensions;

  using BLL.Abstract;

  using Data;

  using GUI.ViewModel;

  using Ozeki.Common;
  using Ozeki.Media;
  using Ozeki.Network;
  using Ozeki.VoIP;

  using NLog;

  // System.Net has a TransportType too.
  using TransportType = Ozeki.Network.TransportType;

  /// <summary>
  /// Single owner of the soft phone, its lines and its calls; every view-facing flag below is
  /// computed on read from SelectedLine, SelectedCall and the lists, so it stays correct only if
  /// the matching property-change notice is raised whenever those inputs change.
  /// </summary>
  public class SoftphoneEngine : ISoftphoneEngine, IDisposable, INotifyPropertyChanged
  {
    protected static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Lines the user added by hand; entries are matched by reference, so only the same line
    /// objects enable the edit and remove buttons.
    /// </summary>
    public List<IPhoneLine> ManuallyAddedPhoneLines { get; set; }

    /// <summary>
    /// Asks the factory again on every read, so it reflects the current network interfaces rather
    /// than a cached list.
    /// </summary>
    public List<IPAddress> LocalIPAddressList
    {
      get
      {
        return SoftPhoneFactory.GetAddressList();
      }
    }

    /// <summary>
    /// Lower bound of the media port range handed to the factory; Init replaces it with 20000 when
    /// both bounds are still zero.
    /// </summary>
    public int MinPort { get; set; }

    public int MaxPort { get; set; }

    /// <summary>
    /// Used for the soft phone only when InitSoftphone is called with useFixIP true, and as the
    /// preferred local address for NAT discovery.
    /// </summary>
    public IPAddress LocalIP { get; set; }

    public ObservableList<IPhoneLine> PhoneLines { get; set; }

    public ObservableList<LogEntry> LogEntries { get; set; }

    /// <summary>
    /// Raised with true before PhoneLineConfigChanged rebuilds the lines and with false after, even
    /// when the rebuild fails.
    /// </summary>
    public event EventHandler<bool> PhoneLineConfigChangedEvent;

    private IPhoneLine selectedLine;
    /// <summary>
    /// Every flag that reads SelectedLine is re-announced here, because the view has no other way
    /// to learn that they changed.
    /// </summary>
    public IPhoneLine SelectedLine
    {
      get
      {
        return this.selectedLine;
      }
      set
      {
        this.selectedLine = value;
        this.OnPropertyChanged("SelectedLine");
        this.OnPropertyChanged("IsNotRegistered");
        this.OnPropertyChanged("IsRegistered");
        this.OnPropertyChanged("IsRegisterButtonEnabled");
        this.OnPropertyChanged("IsLineStatusVisible");
        this.OnPropertyChanged("IsEditRemoveSIPAccountButtonEnabled");
        this.OnPropertyChanged("PhoneLineStatus");
      }
    }

    public string PhoneLineStatus
    {
      get
      {
        return this.GetPhoneLineStatus();
      }
    } 

    public ObservableList<IPhoneCall> PhoneCalls { get; set; }

    private IPhoneCall selectedCall;
    /// <summary>
    /// Changing the selection moves the media: audio and video are first detached from whatever
    /// call had them, then attached to the new call only if it already has remote media; otherwise
    /// Call_CallStateChanged attaches them later when that call reaches that state.
    /// </summary>
    public IPhoneCall SelectedCall
    {
      get
      {
        return this.selectedCall;
      }
      set
      {
        this.selectedCall = value;

        this.MediaHandlers.DetachAudio();
        this.MediaHandlers.DetachVideo();

        if (this.selectedCall != null && this.selectedCall.CallState.IsRemoteMediaCommunication())
        {
          this.MediaHandlers.AttachAudio(this.selectedCall);
          this.MediaHandlers.AttachVideo(this.selectedCall);
        }

        this.OnPropertyChanged("SelectedCall");
        this.UpdateState();
      }
    }

    public List<CallType> CallTypes { get; private set; }

    public MediaHandlers MediaHandlers { get; set; }

    public ObservableList<string> InstantMessages { get; set; }

    /// <summary>
    /// Lock shared by the call commands, call-event handlers and disposal; Monitor locks are
    /// re-entrant, so these methods can call each other on one thread without blocking.
    /// </summary>
    private object _sync;

    private BLL.Abstract.ISettingsHelper _settingsHelper;

    /// <summary>
    /// Replaced whenever InitSoftphone runs; all line, call and codec work goes through the current
    /// instance.
    /// </summary>
    private ISoftPhone _softPhone = null;

    public bool IsNotRegistered
    {
      get
      {
        return this.SelectedLine == null || this.SelectedLine.RegState != RegState.RegistrationSucceeded;
      }
    }

    public bool IsRegistered
    {
      get
      {
        return this.SelectedLine != null && this.SelectedLine.RegState == RegState.RegistrationSucceeded;
      }
    }

    /// <summary>
    /// Enabled only for a selected line that is not registered, and only while fewer than two lines
    /// are registered; with two lines already registered it returns false.
    /// </summary>
    public bool IsRegisterButtonEnabled
    {
      get
      {
        if (this.SelectedLine != null && this.SelectedLine.RegState != RegState.RegistrationSucceeded)
        {
          return this.PhoneLines.Count(pl => pl.RegState == RegState.RegistrationSucceeded) < 2;
        }
        return false;
      }
    }

    public bool IsLineStatusVisible
    {
      get
      {
        return this.SelectedLine != null;
      }
    }

    /// <summary>
    /// Unlike the reject flag, this does not require the Ringing state, only an incoming call that
    /// has not been answered.
    /// </summary>
    public bool IsAnswerButtonEnabled
    {
      get
      {
        return selectedCall != null && selectedCall.IsIncoming && !selectedCall.IsAnswered;
      }
    }

    public bool IsRejectButtonEnabled
    {
      get
      {
        return this.SelectedCall != null && this.SelectedCall.IsIncoming && this.SelectedCall.CallState == CallState.Ringing;
      }
    }

    public bool IsHangUpButtonEnabled
    {
      get
      {
        return this.SelectedCall != null && !this.SelectedCall.CallState.IsCallEnded();
      }
    }

    public bool IsForwardButtonEnabled
    {
      get
      {
        return this.SelectedCall != null && this.SelectedCall.IsIncoming && this.SelectedCall.CallState.IsRinging();
      }
    }

    public bool IsTransferButtonEnabled
    {
      get
      {
        return this.SelectedCall != null && this.SelectedCall.CallState.IsInCall();
      }
    }

    public bool IsHoldButtonEnabled
    {
      get
      {
        return this.SelectedCall != null && this.SelectedCall.CallState == CallState.InCall;
      }
    }

    public bool IsHoldButtonVisible
    {
      get
      {
        return !this.IsHold;
      }
    }

    public bool IsUnHoldButtonVisible
    {
      get
      {
        return this.IsHold;
      }
    }

    /// <summary>
    /// Counts both Hold and LocalHold as held, so the hold and unhold buttons swap no matter which
    /// side put the call on hold.
    /// </summary>
    public bool IsHold
    {
      get
      {
        return this.SelectedCall != null && (this.SelectedCall.CallState == CallState.Hold || this.SelectedCall.CallState == CallState.LocalHold);
      }
    }

    public bool IsEditRemoveSIPAccountButtonEnabled
    {
      get
      {
        return this.ManuallyAddedPhoneLines.Any(pl => pl == SelectedLine);
      }
    }

    public event EventHandler<GEventArgs<IPhoneLine>> PhoneLineStateChanged;

    public event EventHandler<GEventArgs<IPhoneCall>> IncomingCall;

    public event EventHandler<GEventArgs<IPhoneCall>> PhoneCallStateChanged;

    public event EventHandler<PhoneCallInstantMessageArgs> CallInstantMessageReceived;

    public event EventHandler<MessageSummaryArgs> MessageSummaryReceived;
    public event EventHandler<GEventArgs<NatInfo>> NatDiscoveryFinished;

    /// <summary>
    /// Resolves the settings helper before Init runs, because InitSoftphone reads codec and video
    /// settings from it.
    /// </summary>
    public SoftphoneEngine()
    {
      Logger.Trace("Resolving helpers");
      this._settingsHelper = IoC.Instance.Resolve<ISettingsHelper>();
      Logger.Trace("Resolved helpers");

      this._sync = new object();

      Logger.Trace("Initializing license");
      // The license is set only when the current license type differs from the enum's default
      // value.
      if (Ozeki.Common.LicenseManager.Instance.LicenseType != default(LicenseType))
      {
        Logger.Trace("Updating license");
        Ozeki.Common.LicenseManager.Instance.SetLicense("YOUR-LICENSE-NAME", "YOUR-LICENSE-KEY");
        Logger.Trace("Updated license");
      }
      Logger.Trace("Initialized license");

      Logger.Trace("Initializing lists");
      // The lists must exist before Init, which subscribes to PhoneCalls and hands lines and calls
      // to these collections.
      this.PhoneLines = new ObservableList<IPhoneLine>();
      this.PhoneCalls = new ObservableList<IPhoneCall>();
      this.LogEntries = new ObservableList<LogEntry>();
      this.InstantMessages = new ObservableList<string>();
      this.ManuallyAddedPhoneLines = new List<IPhoneLine>();
      this.CallTypes = new List<CallType> { CallType.Audio, CallType.AudioVideo };
      Logger.Trace("Initialized lists");

      this.Init();
    }

    /// <summary>
    /// Creates the media handlers and the soft phone, and follows the call list, so that lines,
    /// calls and codecs can be used. Runs once, from the constructor.
    /// </summary>
    public void Init()
    {
      Logger.Trace("Initializing media handlers");
      this.MediaHandlers = new MediaHandlers();
      Logger.Trace("Initialized media handlers");

      // The port range of the calls' media.
      if (this.MinPort == 0 && this.MaxPort == 0)
      {
        this.MinPort = 20000;
        this.MaxPort = 20500;
      }

      Logger.Trace("Initializing softphone");
      this.InitSoftphone(false);
      Logger.Trace("Initialized softphone");

      // Every add or remove in the call list re-announces the call-button flags through
      // UpdateState.
      this.PhoneCalls.CollectionChanged += this.PhoneCallsOnCollectionChanged;
    }

    /// <summary>
    /// Errors from change notices are logged and swallowed so that a failing binding cannot break
    /// the list change that raised them.
    /// </summary>
    private void PhoneCallsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
    {
      try
      {
        this.UpdateState();
      }
      catch (Exception e)
      {
        Logger.Error(e);
      }
    }

    /// <summary>
    /// Builds or rebuilds the soft phone; when one already exists its registered lines are
    /// unregistered and its incoming-call handler is removed before it is closed, so the old
    /// instance no longer feeds calls into this engine.
    /// </summary>
    internal void InitSoftphone(bool useFixIP)
    {
      // phone lines
      if (this._softPhone != null)
      {
        Logger.Trace("Unregistering phone lines");
        this.UnregisterPhoneLines();
        Logger.Trace("Unregistered phone lines");

        Logger.Trace("Closing Softphone");
        this._softPhone.IncomingCall -= this.SoftPhone_IncomingCall;
        this._softPhone.Close();
        Logger.Trace("Closed Softphone");
      }

      // create soft phone
      Logger.Trace("Creating ISoftPhone");
      this._softPhone = this.CreateSoftPhone(useFixIP);
      this._softPhone.IncomingCall += this.SoftPhone_IncomingCall;
      Logger.Trace("Created ISoftPhone");

      Logger.Trace("Initializing codecs");
      // An audio codec is enabled when the settings list is null, or when its payload type is both
      // in that list and one of the six supported audio types; every video codec is enabled. On a
      // first run the list is still null, so all audio codecs are enabled here before the default
      // list is stored below.
      foreach (var codec in this._softPhone.Codecs)
      {
        if ((this._settingsHelper.SIPSettings.CodecSettings.Codecs == null || this._settingsHelper.SIPSettings.CodecSettings.Codecs.Any(x => x == codec.PayloadType && (codec.PayloadType == (int)CodecPayloadType.PCMU || codec.PayloadType == (int)CodecPayloadType.PCMA || codec.PayloadType == (int)CodecPayloadType.TelephoneEvent || codec.PayloadType == (int)CodecPayloadType.G722 || codec.PayloadType == (int)CodecPayloadType.G729 || codec.PayloadType == (int)CodecPayloadType.GSM)))
          || codec.MediaType == CodecMediaType.Video)
        {
          Logger.Trace($"Enabling codec '{(CodecPayloadType)codec.PayloadType}'");
          this._softPhone.EnableCodec(codec.PayloadType);
          Logger.Trace($"Enabled codec '{(CodecPayloadType)codec.PayloadType}'");
        }
        else
        {
          Logger.Trace($"Disabling codec '{(CodecPayloadType)codec.PayloadType}'");
          this._softPhone.DisableCodec(codec.PayloadType);
          Logger.Trace($"Disabled codec '{(CodecPayloadType)codec.PayloadType}'");
        }
      }
      Logger.Trace("Initialized codecs");

      Logger.Trace($"Initializing VideoEncoderQuality {(VideoQuality)this._settingsHelper.SIPSettings.CodecSettings.EncodingType}");
      // Undefined means no stored choice, and the soft phone then keeps its own default quality.
      if (this._settingsHelper.SIPSettings.CodecSettings.EncodingType != (int)VideoQuality.Undefined)
      {
        this._softPhone.VideoEncoderQuality = (VideoQuality)this._settingsHelper.SIPSettings.CodecSettings.EncodingType;
      }
      Logger.Trace($"Initialized VideoEncoderQuality {(VideoQuality)this._settingsHelper.SIPSettings.CodecSettings.EncodingType}");

      Logger.Trace("Initializing settings codecs");
      // Stores the defaults only after the codec loop, so they take effect from the next
      // InitSoftphone call.
      if (this._settingsHelper.SIPSettings.CodecSettings.Codecs == null)
      {
        this._settingsHelper.SIPSettings.CodecSettings.Codecs = new List<int>
        {
          (int)CodecPayloadType.PCMA, 
          (int)CodecPayloadType.PCMU, 
          (int)CodecPayloadType.TelephoneEvent, 
          (int)CodecPayloadType.G722, 
          (int)CodecPayloadType.G729, 
          (int)CodecPayloadType.GSM, 
          (int)CodecPayloadType.H263,
          (int)CodecPayloadType.theora, 
          (int)CodecPayloadType.H264Low
        }; 
      }
      Logger.Trace("Initialized settings codecs");
    }

    /// <summary>
    /// Binds to LocalIP only when useFixIP is true and an address is set; otherwise the factory
    /// picks the address and only the port range is passed.
    /// </summary>
    private ISoftPhone CreateSoftPhone(bool useFixIP)
    {
      ISoftPhone ret;
      if (this.LocalIP == null || !useFixIP)
      {
        Logger.Trace("Creating ISoftPhone with MinPort:'" + this.MinPort.ToArgument() + "' MaxPort:'" + this.MaxPort.ToArgument() + "'");
        ret = Ozeki.VoIP.SoftPhoneFactory.CreateSoftPhone(this.MinPort, this.MaxPort);
        Logger.Trace("Created ISoftPhone with MinPort:'" + this.MinPort.ToArgument() + "' MaxPort:'" + this.MaxPort.ToArgument() + "'");
      }
      else
      {
        Logger.Trace("Creating ISoftPhone with MinPort:'" + this.MinPort.ToArgument() + "' MaxPort:'" + this.MaxPort.ToArgument() + "' LocalIP:'" + this.LocalIP.ToArgument() + "'");
        ret = Ozeki.VoIP.SoftPhoneFactory.CreateSoftPhone(this.LocalIP, this.MinPort, this.MaxPort);
        Logger.Trace("Created ISoftPhone with MinPort:'" + this.MinPort.ToArgument() + "' MaxPort:'" + this.MaxPort.ToArgument() + "' LocalIP:'" + this.LocalIP.ToArgument() + "'");
      }
      return ret;
    }

    public void UnregisterPhoneLines()
    {
      this.UnregisterPhoneLines(this.PhoneLines);
    }
    /// <summary>
    /// Only lines whose registration succeeded are unregistered; lines in other states are left
    /// alone.
    /// </summary>
    protected virtual void UnregisterPhoneLines(IEnumerable<IPhoneLine> phoneLines)
    {
      foreach (var phoneLine in phoneLines.Where(x => x.RegState == RegState.RegistrationSucceeded))
      {
        this._softPhone.UnregisterPhoneLine(phoneLine);
      }
    }

    /// <summary>
    /// Releases the media handlers before closing the soft phone, under the lock so no call handler
    /// runs in between.
    /// </summary>
    public void Dispose()
    {
      lock (this._sync)
      {
        this.MediaHandlers.Dispose();
        this._softPhone.Close();
      }
    }

    /// <summary>
    /// Order matters: calls are ended first, then lines are unregistered and disposed, and the
    /// media players and recorders are stopped last.
    /// </summary>
    public void LogoutDispose()
    {
      lock (this._sync)
      {
        this.DisposePhoneCalls();
        this.DisposePhoneLines();
        this.ManuallyAddedPhoneLines.Clear();
        // The next user does not see this user's messages.
        this.ClearInstantMessages();
        this.MediaHandlers.StopRingback();
        this.MediaHandlers.StopRingtone();
        this.MediaHandlers.StopVideo();
        this.MediaHandlers.StopWavPlayback();
        this.MediaHandlers.StopWavRecording();
      }
      // Raised outside the lock because the selected line's status text has changed once its lines
      // are gone.
      this.OnPropertyChanged("PhoneLineStatus");
    }

    /// <summary>
    /// Walks a copy because ending a call raises state events that remove it from PhoneCalls during
    /// the loop. Each call is selected first so that HangUpCall and RejectCall act on it; a call
    /// still incoming and ringing after hang-up is then rejected.
    /// </summary>
    private void DisposePhoneCalls()
    {
      foreach (var call in this.PhoneCalls.ToList())
      {
        this.SelectedCall = call;
        if (!call.CallState.IsCallEnded())
        {
          this.HangUpCall();
        }
        if (call.IsIncoming && call.CallState == CallState.Ringing)
        {
          this.RejectCall();
        }
      }

      // Cleared through the application dispatcher so the bound collection changes on the UI
      // thread.
      Application.Current.Dispatcher.Invoke(() => { this.PhoneCalls.Clear(); });
    }

    private void DisposePhoneLines()
    {
      // Each line is shut down on its own task so their unregister waits overlap, and WaitAll
      // blocks until every line is done.
      Task.WaitAll(this.PhoneLines.Select(line => Task.Factory.StartNew(
        () =>
          {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            if (line.RegState == RegState.RegistrationSucceeded)
            {
              this._softPhone.UnregisterPhoneLine(line);
              // Polls every half second for the line to reach NotRegistered, and stops waiting
              // once the elapsed time's seconds component exceeds ten.
              while (line.RegState != RegState.NotRegistered)
              {
                Thread.Sleep(TimeSpan.FromSeconds(0.5));
                if (sw.Elapsed.Seconds > 10)
                {
                  break;
                }
              }
            }
            // Event handlers are removed before disposal so a disposed line can no longer call
            // back into the engine.
            this.UnsubscribeFromLineEvents(line);
            line.Dispose();
          })).ToArray());
      Application.Current.Dispatcher.Invoke(() => { this.PhoneLines.Clear(); });
    }


    private void OnIncomingCall(IPhoneCall call)
    {
      this.IncomingCall?.Invoke(this, new GEventArgs<IPhoneCall>(call));
    }

    private void OnPhoneCallStateChanged(IPhoneCall call)
    {
      this.PhoneCallStateChanged?.Invoke(this, new GEventArgs<IPhoneCall>(call));
    }

    private void OnCallInstantMessageReceived(PhoneCallInstantMessageArgs args)
    {
      this.CallInstantMessageReceived?.Invoke(this, args);
    }

    private void OnPhoneLineStateChanged(IPhoneLine line)
    {
      this.PhoneLineStateChanged?.Invoke(this, new GEventArgs<IPhoneLine>(line));
    }

    private void OnMessageSummaryReceived(MessageSummaryArgs args)
    {
      this.MessageSummaryReceived?.Invoke(this, args);
    }
    private void OnNatDiscoveryFinished(NatInfo args)
    {
      this.NatDiscoveryFinished?.Invoke(this, new GEventArgs<NatInfo>(args));
    }

    /// <summary>
    /// Adding a new user to the phone to which you can log in.
    /// </summary>
    /// <param name="account">
    /// A SIPAccount object that holds the identity of the SIP account that is used on the phone.
    /// </param>
    public IPhoneLine AddPhoneLine(SIPAccount account)
    {
      // A missing STUN server address is passed on as an empty string rather than null.
      NatConfiguration natConfig = new NatConfiguration
                                     {
                                       TraversalMethodType = this._settingsHelper.SIPSettings.NatTraversalMethod, 
                                       AutoDetect = this._settingsHelper.SIPSettings.AutoDetectNat, 
                                       StunServerAddress = this._settingsHelper.SIPSettings.STUNServerAddress ?? string.Empty
                                     };
      return this.AddPhoneLine(account, this._settingsHelper.SIPSettings.TransportType, natConfig, this._settingsHelper.SIPSettings.SRTPMode);
    }

    /// <summary>
    /// Adds the keep-alive mode and interval from settings to the given transport, NAT and SRTP
    /// choices.
    /// </summary>
    public IPhoneLine AddPhoneLine(SIPAccount account, TransportType transportType, NatConfiguration natConfig, SRTPMode srtpMode)
    {
      PhoneLineConfiguration phoneLineConfiguration = new PhoneLineConfiguration(account)
                                                        {
                                                          TransportType = transportType, 
                                                          NatConfig = natConfig, 
                                                          SRTPMode = srtpMode, 
                                                          KeepAliveMode = this._settingsHelper.SIPSettings.KeepAliveMode, 
                                                          KeepAliveInterval = this._settingsHelper.SIPSettings.KeepAliveInterval
                                                        };
      return this.AddPhoneLine(phoneLineConfiguration);
    }

    /// <summary>
    /// The new line is subscribed to before it joins PhoneLines, but it is not registered here;
    /// RegisterPhoneLine or PhoneLineConfigChanged does that.
    /// </summary>
    public IPhoneLine AddPhoneLine(PhoneLineConfiguration config)
    {
      var line = this._softPhone.CreatePhoneLine(config);
      this.SubscribeToLineEvents(line);
      this.PhoneLines.Add(line);
      return line;
    }

    /// <summary>
    /// Removing a user from the phone to which you can log in.
    /// </summary>
    /// <param name="line">
    /// IPhoneLine object which determines the phone line.</param>
    public void RemovePhoneLine(IPhoneLine line)
    {
      // Hangs up the line's calls and unregisters it before it leaves the list.
      this.ClosePhoneLine(line);
      this.PhoneLines.Remove(line);
    }

    private void ClosePhoneLine(IPhoneLine line)
    {
      if (line == null)
      {
        return;
      }
      // Any call still open on the line is hung up before unregistration.
      foreach (IPhoneCall call in line.PhoneCalls)
      {
        call.HangUp();
      }
      this._softPhone.UnregisterPhoneLine(line);
    }

    /// <summary>
    /// Registering the current SIP account to SoftPhone object.
    /// </summary>
    public void RegisterPhoneLine()
    {
      // A missing selection is ignored, matching the register button being disabled without a
      // line.
      if (this.SelectedLine == null)
      {
        return;
      }
      this._softPhone.RegisterPhoneLine(this.SelectedLine);
    }

    /// <summary>
    /// Unregistering the current SIP account from SoftPhone object.
    /// </summary>
    public void UnregisterPhoneLine()
    {
      if (this.SelectedLine == null)
      {
        return;
      }
      this._softPhone.UnregisterPhoneLine(this.SelectedLine);
    }

    private void SubscribeToLineEvents(IPhoneLine line)
    {
      if (line == null)
      {
        return;
      }
      line.RegistrationStateChanged += this.Line_RegistrationStateChanged;
      line.InstantMessaging.MessageReceived += this.Line_InstantMessageReceived;
      line.MWISubscription.NotificationReceived += this.MWISubscription_NotificationReceived;
    }

    private void UnsubscribeFromLineEvents(IPhoneLine line)
    {
      if (line == null)
      {
        return;
      }
      line.RegistrationStateChanged -= this.Line_RegistrationStateChanged;
      line.InstantMessaging.MessageReceived -= this.Line_InstantMessageReceived;
      line.MWISubscription.NotificationReceived -= this.MWISubscription_NotificationReceived;
    }

    /// <summary>
    /// Raises notices whatever line changed, because IsRegisterButtonEnabled counts registrations
    /// across all lines, not only the selected one.
    /// </summary>
    private void Line_RegistrationStateChanged(object sender, RegistrationStateChangedArgs e)
    {
      if (!(sender is IPhoneLine))
      {
        return;
      }
      OnPropertyChanged("SelectedLine.RegisteredInfo");
      this.OnPropertyChanged("IsNotRegistered");
      this.OnPropertyChanged("IsRegistered");
      this.OnPropertyChanged("IsRegisterButtonEnabled");
      this.OnPropertyChanged("IsLineStatusVisible");
      this.OnPropertyChanged("PhoneLineStatus");
    }

    /// <summary>
    /// The sender is the line's subscription; its owner line gets the summary stored under
    /// "MessageSummary" before listeners are told.
    /// </summary>
    private void MWISubscription_NotificationReceived(object sender, SIPEventNotificationArgs e)
    {
      var line = (sender as ISIPSubscription)?.Owner as IPhoneLine;
      if (line == null)
      {
        return;
      }
      line.CustomProperties.AddOrUpdate("MessageSummary", e.MessageSummary);
      this.OnMessageSummaryReceived(new MessageSummaryArgs(line, e.MessageSummary));
    }

    private void Line_InstantMessageReceived(object sender, InstantMessage e)
    {
      this.AddInstantMessage(e.Sender, e.Content);
    }

    /// <summary>
    /// Stored as "sender: text", so sender "100" and text "hi" give "100: hi".
    /// </summary>
    public void AddInstantMessage(string sender, string data)
    {
      this.InstantMessages.Add(string.Format("{0}: {1}", sender, data));
    }

    internal void ClearInstantMessages()
    {
      this.InstantMessages.Clear();
    }

    /// <summary>
    /// Starts a new call with the dial number specified, using the selected SIP line.
    /// </summary>
    /// <param name="dialNumber">
    /// The number of the called party.
    /// </param>
    /// <param name="callType">
    /// The type of the call.
    /// </param>
    public void Dial(string dialNumber, CallType callType)
    {
      // An empty or null number starts no call.
      if (string.IsNullOrEmpty(dialNumber))
      {
        return;
      }

      Logger.Trace("Creating DialParameters with dialNumber:'" + dialNumber.ToArgument() + "' callType:'" + callType.ToArgument() + "'");
      var dialParams = new DialParameters(dialNumber) { CallType = callType };
      Logger.Trace("Created DialParameters with dialNumber:'" + dialNumber.ToArgument() + "' callType:'" + callType.ToArgument() + "'");

      Logger.Trace("Creating CallObject with SelectedLine:'" + this.SelectedLine.ToArgument() + "' dialParams:'" + dialParams.ToArgument() + "'");
      IPhoneCall call = this._softPhone.CreateCallObject(this.SelectedLine, dialParams);
      Logger.Trace("Creating CallObject with SelectedLine:'" + this.SelectedLine.ToArgument() + "' dialParams:'" + dialParams.ToArgument() + "'");

      // Call setup, event subscription and list insertion are shared with DialIP through
      // StartCall.
      this.StartCall(call);
    }

    public void DialIP(string address, CallType callType)
    {
      if (string.IsNullOrEmpty(address))
      {
        return;
      }
      var dialParams = new DirectIPDialParameters("5060") { CallType = callType };
      var call = this._softPhone.CreateDirectIPCallObject(this.SelectedLine, dialParams, address);
      this.StartCall(call);
    }

    /// <summary>
    /// Subscribes before Start so no state change of the new call is missed; the call becomes
    /// SelectedCall only when nothing is selected, so a call already in progress keeps the media.
    /// </summary>
    private void StartCall(IPhoneCall call)
    {
      lock (this._sync)
      {
        if (call == null)
        {
          Logger.Warn("Call is null");
          return;
        }

        Logger.Trace("Subscribbing to call events '" + call.ToArgument() + "'");
        this.SubscribeToCallEvents(call);
        Logger.Trace("Subscribbed to call events '" + call.ToArgument() + "'");

        Logger.Trace("Starting call '" + call.ToArgument() + "'");
        call.Start();
        Logger.Trace("Started call '" + call.ToArgument() + "'");

        Logger.Trace("Inserting call to PhoneCalls '" + call.ToArgument() + "'");
        // Adding to PhoneCalls raises CollectionChanged, which re-announces the button flags.
        this.PhoneCalls.Add(call);
        Logger.Trace("Inserted call to PhoneCalls '" + call.ToArgument() + "'");

        if (this.SelectedCall == null)
        {
          Logger.Trace("Selecting call as SelectedCall '" + call.ToArgument() + "'");
          this.SelectedCall = call;
          Logger.Trace("Selected call as SelectedCall '" + call.ToArgument() + "'");
        }
      }
    }

    /// <summary>
    /// Always answers with audio and video, whatever type the caller offered.
    /// </summary>
    public void AnswerCall()
    {
      lock (this._sync)
      {
        if (this.SelectedCall == null)
        {
          Logger.Warn("Selected call is null");
          return;
        }

        Logger.Trace("Answering call '" + this.SelectedCall.ToArgument() + "'");
        this.SelectedCall.Answer(CallType.AudioVideo);
        Logger.Trace("Answered call '" + this.SelectedCall.ToArgument() + "'");
      }
    }

    public void RejectCall()
    {
      lock (this._sync)
      {
        if (this.SelectedCall == null)
        {
          Logger.Warn("Selected call is null");
          return;
        }

        Logger.Trace("Rejecting call '" + this.SelectedCall.ToArgument() + "'");
        this.SelectedCall.Reject();
        Logger.Trace("Rejected call '" + this.SelectedCall.ToArgument() + "'");
      }
    }

    public void HangUpCall()
    {
      lock (this._sync)
      {
        if (this.SelectedCall == null)
        {
          Logger.Warn("Selected call is null");
          return;
        }

        Logger.Trace("HangUping call '" + this.SelectedCall.ToArgument() + "'");
        this.SelectedCall.HangUp();
        Logger.Trace("HangUped call '" + this.SelectedCall.ToArgument() + "'");
      }
    }

    public void HoldCall()
    {
      lock (this._sync)
      {
        if (this.SelectedCall == null)
        {
          Logger.Warn("Selected call is null");
          return;
        }

        Logger.Trace("Holding call '" + this.SelectedCall.ToArgument() + "'");
        this.SelectedCall.Hold();
        Logger.Trace("Holded call '" + this.SelectedCall.ToArgument() + "'");
      }
    }

    public void UnholdCall()
    {
      lock (this._sync)
      {
        if (this.SelectedCall == null)
        {
          Logger.Warn("Selected call is null");
          return;
        }

        Logger.Trace("UnHolding call '" + this.SelectedCall.ToArgument() + "'");
        this.SelectedCall.Unhold();
        Logger.Trace("UnHolded call '" + this.SelectedCall.ToArgument() + "'");
      }
    }

    /// <summary>
    /// Only an incoming call can be forwarded; an outgoing selected call is logged and left as it
    /// is.
    /// </summary>
    public void ForwardCall(string target)
    {
      lock (this._sync)
      {
        if (this.SelectedCall == null)
        {
          Logger.Warn("Selected call is null");
          return;
        }

        if (this.SelectedCall.IsIncoming == false)
        {
          Logger.Warn("Selected call is not incoming '" + this.SelectedCall.ToArgument() + "'");
          return;
        }

        Logger.Trace("Forwarding call '" + this.SelectedCall.ToArgument() + "'");
        this.SelectedCall.Forward(target);
        Logger.Trace("Forwarded call '" + this.SelectedCall.ToArgument() + "'");
      }
    }

    /// <summary>
    /// An empty target is rejected before the selected call is checked.
    /// </summary>
    public void BlindTransfer(string target)
    {
      lock (this._sync)
      {
        if (string.IsNullOrEmpty(target))
        {
          Logger.Warn("target is null");
          return;
        }

        if (this.SelectedCall == null)
        {
          Logger.Warn("Selected call is null");
          return;
        }

        Logger.Trace("Transfering call '" + this.SelectedCall.ToArgument() + "' to '" + target.ToArgument() + "'");
        this.SelectedCall.BlindTransfer(target);
        Logger.Trace("Transfered call '" + this.SelectedCall.ToArgument() + "' to '" + target.ToArgument() + "'");
      }
    }

    /// <summary>
    /// Joins the selected call to targetCall; both must be present or the request is only logged.
    /// </summary>
    public void AttendedTransfer(IPhoneCall targetCall)
    {
      lock (this._sync)
      {
        if (this.SelectedCall == null)
        {
          Logger.Warn("Selected call is null");
          return;
        }

        if (targetCall == null)
        {
          Logger.Warn("Target call is null");
          return;
        }

        Logger.Trace("Attenging transfer call '" + this.SelectedCall.ToArgument() + "' to '" + targetCall.ToArgument() + "'");
        this.SelectedCall.AttendedTransfer(targetCall);
        Logger.Trace("Attenged transfer call '" + this.SelectedCall.ToArgument() + "' to '" + targetCall.ToArgument() + "'");
      }
    }

    /// <summary>
    /// A call whose CallID is already in PhoneCalls is ignored, so the same call is never listed
    /// twice.
    /// </summary>
    private void SoftPhone_IncomingCall(object sender, VoIPEventArgs<IPhoneCall> e)
    {
      var call = e.Item;
      lock (this._sync)
      {
        if (this.PhoneCalls.Any(x => string.Equals(call.CallID, x.CallID)))
        {
          Logger.Warn("Phone calls not exist call with id '" + call.CallID.ToArgument() + "'");
          return;
        }

        Logger.Trace("Subscribing to events for call '" + call.ToArgument() + "'");
        // Subscribing before the ended check means a state change arriving during setup is still
        // handled; a call that has already ended is unsubscribed again and never listed.
        this.SubscribeToCallEvents(call);
        Logger.Trace("Subscribed to events for call '" + call.ToArgument() + "'");

        if (call.CallState.IsCallEnded())
        {
          Logger.Info("Call with id '" + call.CallID + "' already ended");
          this.UnsubscribeFromCallEvents(call);
          return;
        }
        Logger.Trace("Inserting to PhoneCalls call with id '" + call.CallID + "'");
        this.PhoneCalls.Add(call);
        Logger.Trace("Inserted to PhoneCalls call with id '" + call.CallID + "'");

        if (this.SelectedCall == null)
        {
          Logger.Trace("Selecting as SelectedCall call with id '" + call.CallID + "'");
          this.SelectedCall = call;
          Logger.Trace("Selected as SelectedCall call with id '" + call.CallID + "'");
        }
      }
      // Raised outside the lock so listeners can call back into the engine without holding _sync.
      this.OnIncomingCall(call);
    }

    /// <summary>
    /// Raises PhoneCallStateChanged and refreshes the button flags first, then stops tones no call
    /// needs, then acts on the new state; for an ended call the selection is cleared before the
    /// call leaves the list.
    /// </summary>
    private void Call_CallStateChanged(object sender, CallStateChangedArgs e)
    {
      IPhoneCall call = sender as IPhoneCall;
      if (call == null)
      {
        Logger.Warn("Sender is not phone call when call state changed");
        return;
      }
      this.OnPhoneCallStateChanged(call);

      this.UpdateState();

      // Both checks run before a new tone starts, so a call that just stopped ringing silences its
      // tone while a call that just started ringing can restart one.
      this.CheckStopRingback();
      this.CheckStopRingtone();

      lock (this._sync)
      {
        CallState state = e.State;

        if (state.IsRinging())
        {
          if (call.IsIncoming)
          {
            this.MediaHandlers.StartRingtone();
          }
          else
          {
            this.MediaHandlers.StartRingback();
          }
        }
        else if (state == CallState.Connected)
        {
          // handled by remote state
        }
        else if (state.IsRemoteMediaCommunication())
        {
          // Media follows only the selected call; another call reaching media keeps its audio and
          // video detached until the user selects it.
          if (this.SelectedCall != null && this.SelectedCall.Equals(call))
          {
            this.MediaHandlers.AttachAudio(call);
            this.MediaHandlers.AttachVideo(call);
          }
        }
        else if (state == CallState.Hold || state == CallState.LocalHold || state.IsCallEnded())
        {
          if (this.SelectedCall != null && this.SelectedCall.Equals(call))
          {
            this.MediaHandlers.DetachAudio();
            this.MediaHandlers.DetachVideo();
          }
        }

        if (state.IsCallEnded())
        {
          // DisposeCall clears SelectedCall when it is this call, which detaches media and
          // re-announces flags through the setter.
          this.DisposeCall(call);
          this.PhoneCalls.Remove(call);
        }
      }
    }

    /// <summary>
    /// Stops the ringback tone once no outgoing call is ringing; an outgoing ringing call alongside
    /// an incoming one keeps it playing, and an empty list stops it.
    /// </summary>
    private void CheckStopRingback()
    {
      lock (this._sync)
      {
        if (this.PhoneCalls.All(phoneCall => phoneCall.IsIncoming || !phoneCall.CallState.IsRinging()))
        {
          this.MediaHandlers.StopRingback();
        }
      }
    }

    /// <summary>
    /// Mirror of CheckStopRingback: the ringtone stops once no incoming call is ringing, including
    /// when the list is empty.
    /// </summary>
    private void CheckStopRingtone()
    {
      lock (this._sync)
      {
        if (this.PhoneCalls.All(phoneCall => phoneCall.IsIncoming == false || phoneCall.CallState.IsRinging() == false))
        {
          this.MediaHandlers.StopRingtone();
        }
      }
    }

    /// <summary>
    /// Unsubscribes the ended call so it raises no more events, and clears the selection if it was
    /// selected.
    /// </summary>
    private void DisposeCall(IPhoneCall call)
    {
      lock (this._sync)
      {
        this.UnsubscribeFromCallEvents(call);
        if (call.Equals(this.SelectedCall))
        {
          this.SelectedCall = null;
        }
      }
    }

    private void SubscribeToCallEvents(IPhoneCall call)
    {
      if (call == null)
      {
        return;
      }
      call.CallStateChanged += Call_CallStateChanged;
      call.DtmfReceived += Call_DtmfReceived;
      call.DtmfStarted += Call_DtmfStarted;
    }

    private void UnsubscribeFromCallEvents(IPhoneCall call)
    {
      if (call == null)
      {
        return;
      }
      call.CallStateChanged -= Call_CallStateChanged;
      call.DtmfReceived -= Call_DtmfReceived;
      call.DtmfStarted -= Call_DtmfStarted;
    }

    /// <summary>
    /// Offers only the six supported audio types, the same set that InitSoftphone lets the settings
    /// enable, and is empty until a soft phone exists.
    /// </summary>
    public IEnumerable<CodecInfo> AudioCodecs
    {
      get
      {
        if (this._softPhone == null)
        {
          return Enumerable.Empty<CodecInfo>();
        }
        return this._softPhone.Codecs.Where(c => c.MediaType == CodecMediaType.Audio).Where(oc => oc.PayloadType == (int)CodecPayloadType.PCMA || oc.PayloadType == (int)CodecPayloadType.PCMU || oc.PayloadType == (int)CodecPayloadType.TelephoneEvent || oc.PayloadType == (int)CodecPayloadType.G722 || oc.PayloadType == (int)CodecPayloadType.G729 || oc.PayloadType == (int)CodecPayloadType.GSM);
      }
    }

    public IEnumerable<CodecInfo> VideoCodecs
    {
      get
      {
        if (this._softPhone == null)
        {
          return Enumerable.Empty<CodecInfo>();
        }
        return this._softPhone.Codecs.Where(c => c.MediaType == CodecMediaType.Video);
      }
    }

    /// <summary>
    /// Changes the live soft phone only; the stored codec settings list is not updated, so
    /// InitSoftphone reapplies the settings on its next run.
    /// </summary>
    public void EnableCodec(int payloadType)
    {
      this._softPhone.EnableCodec(payloadType);
    }

    public void DisableCodec(int payloadType)
    {
      this._softPhone.DisableCodec(payloadType);
    }

    /// <summary>
    /// Setting the video quality of the outgoing video streams.
    /// </summary>
    /// <param name="videoQuality">            
    /// The video quality.
    /// </param>
    public void SetVideoEncoderQuality(VideoQuality videoQuality)
    {
      this._softPhone.VideoEncoderQuality = videoQuality;
    }

    /// <summary>
    /// The integer is cast to a named event without a range check.
    /// </summary>
    public void StartDtmfSignal(int signal)
    {
      this.StartDtmfSignal((DtmfNamedEvents)signal);
    }

    /// <summary>
    /// The tone is played locally even with no selected call; it is sent to the remote party only
    /// when a call is selected.
    /// </summary>
    public void StartDtmfSignal(DtmfNamedEvents signal)
    {
      lock (this._sync)
      {
        this.MediaHandlers.StartDtmf(signal);
        
        if (this.SelectedCall == null)
        {
          return;
        }

        this.SelectedCall.StartDTMFSignal(signal);
      }
    }


    public void StopDtmfSignal(int signal)
    {
      this.StopDtmfSignal((DtmfNamedEvents)signal);
    }

    internal void StopDtmfSignal(DtmfNamedEvents signal)
    {
      lock (this._sync)
      {
        this.MediaHandlers.StopDtmf(signal);

        if (this.SelectedCall == null)
        {
          return;
        }

        this.SelectedCall.StopDTMFSignal(signal);
      }
    }

    /// <summary>
    /// A remote DTMF start is played locally, and the matching received event below stops the same
    /// tone.
    /// </summary>
    private void Call_DtmfStarted(object sender, VoIPEventArgs<DtmfInfo> e)
    {
      var signal = e.Item.Signal.Signal;
      this.MediaHandlers.StartDtmf(signal);
    }

    private void Call_DtmfReceived(object sender, VoIPEventArgs<DtmfInfo> e)
    {
      DtmfSignal signal = e.Item.Signal;
      this.MediaHandlers.StopDtmf(signal.Signal);
    }

    /// <summary>
    /// Uses the configured LocalIP, otherwise the factory's local address, otherwise an empty
    /// string; the result arrives later through NatDiscoveryCallback as a NatDiscoveryFinished
    /// event.
    /// </summary>
    public void BeginNatDiscovery()
    {
      var localIPString = string.Empty;
      if (this.LocalIP == null)
      {
        var localIpAddr = SoftPhoneFactory.GetLocalIP();
        if (localIpAddr != null)
        {
          localIPString = localIpAddr.ToString();
        }
      }
      else
      {
        localIPString = this.LocalIP.ToString();
      }

      this._softPhone.BeginNatDiscovery(localIPString, "stun.ozekiphone.com", this.NatDiscoveryCallback);
    }

    private void NatDiscoveryCallback(NatInfo info)
    {
      this.OnNatDiscoveryFinished(info);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string propertyName)
    {
      this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Rebuilds every line from current settings, re-registers those that were registered, and
    /// restores the selection. As an async void method it gives callers nothing to await, so errors
    /// are caught and logged here and the finally block always sends the closing false.
    /// </summary>
    public async void PhoneLineConfigChanged()
    {
      this.PhoneLineConfigChangedEvent?.Invoke(this, true);

      try
      {
        // Works on a copy because RemovePhoneLine and AddPhoneLine change PhoneLines during the
        // loop.
        var oldPhoneLines = this.PhoneLines.ToList();
        SIPAccount selectedSipAccount = null;
        if (this.SelectedLine != null)
        {
          selectedSipAccount = this.SelectedLine.SIPAccount;
        }
        foreach (var phoneLine in oldPhoneLines)
        {
          var sipAcc = phoneLine.SIPAccount;
          var regState = phoneLine.RegState;

          this.RemovePhoneLine(phoneLine);
          // The new line takes transport, NAT, SRTP and keep-alive values from the current
          // settings, which is what applies a changed configuration.
          var changedPhoneLine = this.AddPhoneLine(sipAcc);

          if (regState == RegState.RegistrationSucceeded)
          {
            // Re-registers only while fewer than two lines are counted as registered; with three
            // formerly registered lines, the third is left unregistered once two registrations
            // have succeeded.
            if (this.PhoneLines.Count(pl => pl.RegState == RegState.RegistrationSucceeded) < 2)
            {
              await this._softPhone.RegisterPhoneLineAsync(changedPhoneLine);
            }
          }

          // The selection is matched by account fields rather than by line object, because every
          // line object is replaced.
          if (selectedSipAccount != null && this.SIPEquals(selectedSipAccount, sipAcc))
          {
            this.SelectedLine = changedPhoneLine;
          }
        }

        // When no rebuilt line matches the old account, for example after its password changed,
        // the first line is selected instead.
        if (this.SelectedLine == null && this.PhoneLines.Any())
        {
          this.SelectedLine = this.PhoneLines.FirstOrDefault();
        }
      }
      catch (Exception e)
      {
        Logger.Error(e);
      }
      finally
      {
        this.PhoneLineConfigChangedEvent?.Invoke(this, false);
      }
    }

    /// <summary>
    /// Maps the selected line's registration state to status text, with no line giving an empty
    /// string.
    /// </summary>
    private string GetPhoneLineStatus()
    {
      if (this.SelectedLine == null)
        return "";

      switch (this.SelectedLine.RegState)
      {
        case RegState.RegistrationFailed:
        {
          switch (this.SelectedLine.RegistrationInfo.Error)
          {
            case RegError.ConnectionError:
              return "Registration connection error";

            case RegError.ExpiryPeriodIsInvalid:
              return "Registration invalid expiry period";

            case RegError.ExpiryPeriodIsTooShort:
              return "Registration invalid minimum expiry period";

            case RegError.Timeout:
              return "Registration timed out";

            case RegError.TransportError:
              return "Registration transport error";


            case RegError.UserNotFound:
              return "Registration failed, check username and password";


            case RegError.Others:
              return "Registration request failed";

            case RegError.IntervalTooBrief:
              return "Registration interval too brief";

            // For any other error the server's reason phrase is shown when one exists, else a
            // generic message.
            default:
            {
              if (!string.IsNullOrEmpty(this.SelectedLine.RegistrationInfo.ReasonPhrase))
              {
                return this.SelectedLine.RegistrationInfo.ReasonPhrase;
              }
              return "We experienced an error";
            }

          }
        }

        case RegState.RegistrationInProgress:
          return "Registering, please wait…";

        case RegState.RegistrationSucceeded:
          return "Successful registration";

        case RegState.UnregistrationInProgress:
          return "Unregistering, please wait…";

        case RegState.NotRegistered:
          return "Not registered";

        default:
          return "";
      }
    }

    /// <summary>
    /// Accounts are equal only when display name, user name, register name, domain host, domain
    /// port value and register password all match; one differing field makes them unequal.
    /// </summary>
    public bool SIPEquals(SIPAccount sipAccount, SIPAccount sipAccount2)
    {
      bool equals = sipAccount.DisplayName.Equals(sipAccount2.DisplayName);

      if (!sipAccount.UserName.Equals(sipAccount2.UserName))
        equals = false;

      if (!sipAccount.RegisterName.Equals(sipAccount2.RegisterName))
        equals = false;

      if (!sipAccount.DomainServerHost.Equals(sipAccount2.DomainServerHost))
        equals = false;

      if (!sipAccount.DomainServerPort.Value.Equals(sipAccount2.DomainServerPort.Value))
        equals = false;

      if (!sipAccount.RegisterPassword.Equals(sipAccount2.RegisterPassword))
        equals = false;

      return equals;
    }

    /// <summary>
    /// Re-announces the call-button flags so bindings read them again; the SelectedCall setter,
    /// call-list changes and call state changes all come through here.
    /// </summary>
    private void UpdateState()
    {
      this.OnPropertyChanged("IsAnswerButtonEnabled");
      this.OnPropertyChanged("IsHangUpButtonEnabled");
      this.OnPropertyChanged("IsRejectButtonEnabled");
      this.OnPropertyChanged("IsRejectButtonVisible");
      this.OnPropertyChanged("IsHangUpButtonVisible");
      this.OnPropertyChanged("IsHoldButtonVisible");
      this.OnPropertyChanged("IsHoldButtonEnabled");
      this.OnPropertyChanged("IsForwardButtonEnabled");
      this.OnPropertyChanged("IsTransferButtonEnabled");
      this.OnPropertyChanged("IsUnHoldButtonVisible");
    }
  }
}
