/*
 * Backs a WPF settings page, keeping its bound values in step with a shared settings store and
 * with the softphone engine. The constructor resolves the services, builds the combo box sources
 * and the commands, and subscribes to MainWindowMessage. When that message arrives, Init reads
 * stored values into backing fields, raises change notifications and picks audio and video
 * devices. Most setters then write straight through to the settings model, and some also tell the
 * engine to reapply line, codec or device settings. The predefined number and prefix lists exist
 * only after Init has run, and Close copies the notification flags back and empties those view
 * lists.
 */
using BLL.Abstract;
using Common.Models.Settings;
using Common.Models.User;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GUI.Helpers;
using GUI.Messages;
using GUI.Models;
using GUI.Models.SIP;
using CommonServiceLocator;
using NLog;
using Ozeki.Common;
using Ozeki.Media;
using Ozeki.Network;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Autofac;
using Common.Concrete;
using Common.Enums;
using GUI.ViewModel.Abstract;
using IEnumerable = System.Collections.IEnumerable;
using MediaHandlers = GUI.Models.SIP.MediaHandlers;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Controls;
using MessageBoxResult = System.Windows.MessageBoxResult;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using MessageBoxButton = System.Windows.MessageBoxButton;

namespace GUI.ViewModel
{
	/// <summary>
	/// Implements IViewModelBase through the public Init and Close methods and the IsInit flag.
	/// Values that live only in backing fields are exposed to the page through change
	/// notifications.
	/// </summary>
	public class SettingsViewModel : ViewModelBase, IViewModelBase
	{
		#region Private fields

		/// <summary>
		/// Holds the Settings and SIPSettings objects that the write-through setters change in
		/// place. All three services are resolved once, in the constructor.
		/// </summary>
		private readonly ISettingsHelper _settingsHelper;
		/// <summary>
		/// Supplies the codec lists, the media handlers and the engine calls that apply line, codec
		/// and video quality changes.
		/// </summary>
		private readonly SoftphoneEngine _softphoneEngine;
		private readonly IUserHelper _userHelper;

		/// <summary>
		/// Used only by WindowLoaded, to record an exception thrown during Init.
		/// </summary>
		protected static readonly ILogger Log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Text shown in the cost rounding box. It can be null or empty while the stored rounding
		/// value is 2.
		/// </summary>
		private string _costRound;
		private bool _isFullMicrophoneVolume;
		private bool _isFullSpeakerVolume;
		private bool _isCDRAvailable;
		private bool _isMoveListenedVoicemails;
		private bool _isMuteMicrophone;
		private bool _isMuteSpeaker;
		private bool _isNetworkSettingsEnabled;
		private bool _isShowErrorNotifications;
		private bool _isShowInfoNotifications;
		private bool _isShowNotifications;
		private bool _isShowWarningNotifications;
		private bool _isMinimizeToSystemTray;
		private bool _isAutoUpdate;
		private bool _isVisibleProgressBar;
		/// <summary>
		/// Current device selections. The device setters store null here but skip every other step
		/// for it.
		/// </summary>
		private AudioDeviceInfo _microphone;
		private float _microphoneVolume;
		private string _microphoneName;
		private PredefinedValueViewModel _newNumber;
		private PredefinedValueViewModel _newPrefix;
		private AudioDeviceInfo _speaker;
		private string _speakerName;
		private float _speakerVolume;
		private VideoDeviceInfo _camera;
		private string _cameraName;
		private VideoQuality _videoEncoderQuality;
		
		#endregion
		
		#region Browser event fields

		/// <summary>
		/// The getter reads false when the settings have no Browser block. The setter creates that
		/// block on first use, so a toggle never writes through a null reference. The other browser
		/// properties below follow the same pattern.
		/// </summary>
		public bool IsCreatedEventEnabled
		{
			get { return _settingsHelper.Settings.Browser?.IsCreatedEventEnabled ?? false; }
			set
			{
				_settingsHelper.Settings.Browser = _settingsHelper.Settings.Browser ?? new BrowserSettingsModel();
				_settingsHelper.Settings.Browser.IsCreatedEventEnabled = value;
				RaisePropertyChanged();
			}
		}
		
		public bool IsAnsweredEventEnabled
		{
			get { return _settingsHelper.Settings.Browser?.IsAnsweredEventEnabled ?? false; }
			set
			{
				_settingsHelper.Settings.Browser = _settingsHelper.Settings.Browser ?? new BrowserSettingsModel();
				_settingsHelper.Settings.Browser.IsAnsweredEventEnabled = value;
				RaisePropertyChanged();
			}
		}
		
		public bool IsUpdatedEventEnabled
		{
			get { return _settingsHelper.Settings.Browser?.IsUpdatedEventEnabled ?? false; }
			set
			{
				_settingsHelper.Settings.Browser = _settingsHelper.Settings.Browser ?? new BrowserSettingsModel();
				_settingsHelper.Settings.Browser.IsUpdatedEventEnabled = value;
				RaisePropertyChanged();
			}
		}
		
		public bool IsHangUpEventEnabled
		{
			get { return _settingsHelper.Settings.Browser?.IsHangUpEventEnabled ?? false; }
			set 
			{
				_settingsHelper.Settings.Browser = _settingsHelper.Settings.Browser ?? new BrowserSettingsModel();
				_settingsHelper.Settings.Browser.IsHangUpEventEnabled = value;
				RaisePropertyChanged();
			}
		}
			
		/// <summary>
		/// With no Browser block yet, this and the other host getters return null instead of an
		/// empty string.
		/// </summary>
		public string CrmHostCreate
		{
			get { return _settingsHelper.Settings.Browser?.HostCreate; }
			set 
			{
				_settingsHelper.Settings.Browser = _settingsHelper.Settings.Browser ?? new BrowserSettingsModel();
				_settingsHelper.Settings.Browser.HostCreate = value;
				RaisePropertyChanged();
			}
		}
		
		public string CrmHostAnswered
		{
			get { return _settingsHelper.Settings.Browser?.HostAnswer; }
			set 
			{
				_settingsHelper.Settings.Browser = _settingsHelper.Settings.Browser ?? new BrowserSettingsModel();
				_settingsHelper.Settings.Browser.HostAnswer = value;
				RaisePropertyChanged();
			}
		}
		
		public string CrmHostUpdate
		{
			get { return _settingsHelper.Settings.Browser?.HostUpdate; }
			set 
			{
				_settingsHelper.Settings.Browser = _settingsHelper.Settings.Browser ?? new BrowserSettingsModel();
				_settingsHelper.Settings.Browser.HostUpdate = value;
				RaisePropertyChanged();
			}
		}
		
		public string CrmHostEnd
		{
			get { return _settingsHelper.Settings.Browser?.HostEnd; }
			set 
			{
				_settingsHelper.Settings.Browser = _settingsHelper.Settings.Browser ?? new BrowserSettingsModel();
				_settingsHelper.Settings.Browser.HostEnd = value;
				RaisePropertyChanged();
			}
		}
		
		public bool IsCloseBrowser
		{
			get { return _settingsHelper.Settings.Browser?.IsCloseBrowser ?? false; }
			set
			{
				_settingsHelper.Settings.Browser = _settingsHelper.Settings.Browser ?? new BrowserSettingsModel();
				_settingsHelper.Settings.Browser.IsCloseBrowser = value;
				RaisePropertyChanged();
			}
		}
		

		#endregion

		/// <summary>
		/// Dependencies are resolved first because the MicrophoneVolume assignment below goes
		/// through MediaHandlers, which reads _softphoneEngine.
		/// </summary>
		public SettingsViewModel()
		{
			_settingsHelper = IoC.Instance.Resolve<ISettingsHelper>();
			_userHelper = IoC.Instance.Resolve<IUserHelper>();
			_softphoneEngine = IoC.Instance.Resolve<SoftphoneEngine>();

			// Labels are the enum names in upper case. For example, TransportType.Udp is shown as
			// "UDP".
			TransportTypes = new List<KeyValuePair<TransportType, string>>
				{
					new KeyValuePair<TransportType, string>(TransportType.Udp, TransportType.Udp.ToString().ToUpper()),
					new KeyValuePair<TransportType, string>(TransportType.Tcp, TransportType.Tcp.ToString().ToUpper()),
					new KeyValuePair<TransportType, string>(TransportType.Tls, TransportType.Tls.ToString().ToUpper())
				};
			NatTraversalMethods = EnumHelper.GetValuesForComboBox<NatTraversalMethod>();
			SRTPModes = EnumHelper.GetValuesForComboBox<SRTPMode>();
			VideoQualities = EnumHelper.GetValuesForComboBox<VideoQuality>();
			
			// The volume starts from the microphone's current volume, or 0 when there is no
			// microphone.
			MicrophoneVolume = MediaHandlers.Microphone?.Volume ?? 0;

			CodecCheckboxStateCommand = new RelayCommand<CheckBox>(CodecCheckboxState);
			SelectAllAudioCodecsCommand = new RelayCommand(SelectAllAudioCodecs);
			SelectAllVideoCodecsCommand = new RelayCommand(SelectAllVideoCodecs);
			DeselectAllAudioCodecsCommand = new RelayCommand(DeselectAllAudioCodecs);
			DeselectAllVideoCodecsCommand = new RelayCommand(DeselectAllVideoCodecs);
			RefreshMicrophonesCommand = new RelayCommand(RefreshMicrophones);
			RefreshSpeakersCommand = new RelayCommand(RefreshSpeakers);
			RefreshCamerasCommand = new RelayCommand(RefreshCameras);
			AddPredefinedNumberCommand = new RelayCommand<object>(AddPredefinedNumber);
			EditPredefinedNumberCommand = new RelayCommand<object>(EditPredefinedNumber);
			RemovePredefinedNumberCommand = new RelayCommand<object>(RemovePredefinedNumber);
			AddPredefinedPrefixCommand = new RelayCommand<object>(AddPredefinedPrefix);
			EditPredefinedPrefixCommand = new RelayCommand<object>(EditPredefinedPrefix);
			RemovePredefinedPrefixCommand = new RelayCommand<object>(RemovePredefinedPrefix);
			CopyHintVariableCommand = new RelayCommand<object>(CopyHintVariable);

			// Init runs each time a MainWindowMessage is delivered to this instance, not only
			// once.
			Messenger.Default.Register<MainWindowMessage>(this, WindowLoaded);
		}
		
		public PredefinedValueViewModel NewNumber
		{
			get { return _newNumber; }
			set
			{
				_newNumber = value;
				RaisePropertyChanged();
			}
		}
		public PredefinedValueViewModel NewPrefix
		{
			get { return _newPrefix; }
			set
			{
				_newPrefix = value;
				RaisePropertyChanged();
			}
		}

		#region Audio & Video Settings

		/// <summary>
		/// Raises no change notification. Turning video off also stops the camera on the
		/// SIPViewModel registered under the current key.
		/// </summary>
		public bool IsVideoEnabled
		{
			get { return SIPSettings.IsVideoEnabled; }
			set
			{
				SIPSettings.IsVideoEnabled = value;
				if (!value) ServiceLocator.Current.GetInstance<SIPViewModel>(ViewModelLocator.CurrentKey).StopCamera();
			}
		}
		public bool IsCDRAvailable
		{
			get { return _isCDRAvailable; }
			set
			{
				_isCDRAvailable = value;
				RaisePropertyChanged();
			}
		}
		/// <summary>
		/// Empty or null text resets the stored rounding to 2 and clears the box. Digit-only text
		/// is parsed and kept only if it is in range. Other text, such as "-1" or "2.5", fails the
		/// digit check and changes nothing. The change is still raised in every case, so bindings
		/// read _costRound again.
		/// </summary>
		public string CostRound
		{
			get { return _costRound; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					_costRound = value;
					_settingsHelper.Settings.CallHistorySettings.CostRound = 2;
					UpdateCallHistory();
				}else if (!string.IsNullOrEmpty(value) && value.ToCharArray().All(char.IsDigit))
				{
					int result = int.TryParse(value, out var parsed) ? parsed : -1;
					// Accepted range is 0 to 6 inclusive. For example, "3" stores 3 and "7" is
					// ignored, leaving the previous value; so is a number too long to read.
					if (result >= 0 && result < 7)
					{
						_costRound = result.ToString();
						_settingsHelper.Settings.CallHistorySettings.CostRound = result;
						UpdateCallHistory();
					}
				}
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Builds a new list, with an empty first choice, each time it is read.
		/// </summary>
		public List<KeyValuePair<int, string>> Folders
		{
			get { return EnumHelper.GetValuesForComboBoxWithEmpty<MessageFolders>(); }
		}

		public IEnumerable<CodecInfo> AudioCodecs
		{
			get { return _softphoneEngine.AudioCodecs; }
		}

		public IEnumerable<CodecInfo> VideoCodecs
		{
			get { return _softphoneEngine.VideoCodecs; }
		}
		public List<KeyValuePair<VideoQuality, string>> VideoQualities { get; private set; }
		/// <summary>
		/// The getter rebuilds the pair from the field and uses the enum's name as the label. The
		/// setter saves the key as an int in the codec settings and passes it to the engine. It
		/// raises no change notification, so Init raises one itself.
		/// </summary>
		public KeyValuePair<VideoQuality, string> VideoEncoderQuality
		{
			get
			{
				return new KeyValuePair<VideoQuality, string>(_videoEncoderQuality, _videoEncoderQuality.ToString("G"));
			}
			set
			{
				_videoEncoderQuality = value.Key;
				_settingsHelper.SIPSettings.CodecSettings.EncodingType = (int)value.Key;
				_softphoneEngine.SetVideoEncoderQuality(_videoEncoderQuality);
			}
		}

		public MediaHandlers MediaHandlers
		{
			get { return _softphoneEngine.MediaHandlers; }
		}
		/// <summary>
		/// A non-null device is switched on in the media handlers. Its ProductName is also saved,
		/// and UpdateSelectedDevices matches on that name later.
		/// </summary>
		public AudioDeviceInfo Microphone
		{
			get { return _microphone; }
			set
			{
				_microphone = value;
				if (value != null)
				{
					MediaHandlers.ChangeMicrophone(value);
					MicrophoneName = value.ProductName;
					_settingsHelper.Settings.MediaSettings.SelectedMicrophoneName = MicrophoneName;
					RaisePropertyChanged();
				}
			}
		}

		/// <summary>
		/// A plain field with no change notification. UpdateSelectedDevices and the Microphone
		/// setter both assign it.
		/// </summary>
		public string MicrophoneName
		{
			get { return _microphoneName; }
			set { _microphoneName = value; }
		}

		public AudioDeviceInfo Speaker {
			get { return _speaker; }
			set
			{
				_speaker = value;
				if (value != null)
				{
					MediaHandlers.ChangeSpeaker(value);
					SpeakerName = value.ProductName;
					_settingsHelper.Settings.MediaSettings.SelectedSpeakerName = SpeakerName;
					RaisePropertyChanged();
				}
			}
		}

		public string SpeakerName
		{
			get { return _speakerName; }
			set { _speakerName = value; }
		}

		/// <summary>
		/// The device is switched by DeviceID but remembered by Name, and UpdateSelectedDevices
		/// matches on Name.
		/// </summary>
		public VideoDeviceInfo Camera {
			get { return _camera; }
			set
			{
				_camera = value;
				if (value != null)
				{
					MediaHandlers.ChangeCamera(value.DeviceID);
					CameraName = value.Name;
					_settingsHelper.Settings.MediaSettings.SelectedCameraName = CameraName;
					RaisePropertyChanged();
				}
			}
		}

		public string CameraName
		{
			get { return _cameraName; }
			set { _cameraName = value; }
		}

		/// <summary>
		/// Unchecking while the volume is exactly 1 is ignored, so the box stays checked. Checking
		/// it sets the volume to 1, which also clears mute. For example, volume 0.4 and Full
		/// checked gives volume 1, Full true and Mute false.
		/// </summary>
		public bool IsFullMicrophoneVolume
		{
			get { return _isFullMicrophoneVolume; }
			set
			{
				if(!value && _microphoneVolume == 1)
					return;
				
				_isFullMicrophoneVolume = value;
				MicrophoneVolume = 1;
				RaisePropertyChanged();
				
				_isMuteMicrophone = false;
				RaisePropertyChanged(nameof(IsMuteMicrophone));
			}
		}
		/// <summary>
		/// Mirror of IsFullMicrophoneVolume. Unchecking mute while the volume is 0 is ignored, and
		/// checking it drives the volume to 0.
		/// </summary>
		public bool IsMuteMicrophone
		{
			get { return _isMuteMicrophone; }
			set
			{
				if(!value && _microphoneVolume == 0)
					return;

				_isMuteMicrophone = value;
				MicrophoneVolume = 0;
				RaisePropertyChanged();
				
				_isFullMicrophoneVolume = false;
				RaisePropertyChanged(nameof(IsFullMicrophoneVolume));
			}
		}
		/// <summary>
		/// The single source for both microphone flags, which are derived from the new value. For
		/// example, 0.5 clears both flags, 1 sets Full and 0 sets Mute. Unlike the speaker volume,
		/// this value is not written to the settings.
		/// </summary>
		public float MicrophoneVolume
		{
			get { return _microphoneVolume; }
			set
			{
				_microphoneVolume = value;
				if (MediaHandlers.Microphone != null)
					MediaHandlers.Microphone.Volume = value;
				RaisePropertyChanged();
				
				_isFullMicrophoneVolume = value == 1;
				RaisePropertyChanged(nameof(IsFullMicrophoneVolume));
				
				_isMuteMicrophone = value == 0;
				RaisePropertyChanged(nameof(IsMuteMicrophone));
			}
		}
		/// <summary>
		/// Same rules as IsFullMicrophoneVolume, applied to the speaker volume.
		/// </summary>
		public bool IsFullSpeakerVolume
		{
			get { return _isFullSpeakerVolume; }
			set
			{
				if(!value && _speakerVolume == 1)
					return;

				_isFullSpeakerVolume = value;
				SpeakerVolume = 1;
				RaisePropertyChanged();
				
				_isMuteSpeaker = false;
				RaisePropertyChanged(nameof(IsMuteSpeaker));
			}
		}
		/// <summary>
		/// Same rules as IsMuteMicrophone. SpeakerVolume has already recomputed both flags before
		/// they are set again here.
		/// </summary>
		public bool IsMuteSpeaker
		{
			get { return _isMuteSpeaker; }
			set
			{
				if(!value && _speakerVolume == 0)
					return;

				_isMuteSpeaker = value;
				SpeakerVolume = 0;
				
				_isFullSpeakerVolume = false; 
				RaisePropertyChanged();
				RaisePropertyChanged(nameof(IsFullSpeakerVolume));
			}
		}
		/// <summary>
		/// Sets the speaker's volume and calls CustomSpeaker_LevelChanged with it, derives the Full
		/// and Mute flags, and saves the value so Init can restore it. Without a speaker, only the
		/// flags and the saved value change.
		/// </summary>
		public float SpeakerVolume
		{
			get { return _speakerVolume; }
			set
			{
				_speakerVolume = value;
				if (MediaHandlers.Speaker != null)
				{
					MediaHandlers.Speaker.Volume = value;
					MediaHandlers.CustomSpeaker_LevelChanged(MediaHandlers.Speaker, value);
				}
				RaisePropertyChanged();
				
				_isFullSpeakerVolume = value == 1;
				RaisePropertyChanged(nameof(IsFullSpeakerVolume));
				
				_isMuteSpeaker = value == 0;
				RaisePropertyChanged(nameof(IsMuteSpeaker));

				_settingsHelper.Settings.MediaSettings.SpeakerVolume = value;
			}
		}

		/// <summary>
		/// Exposes the helper's SIP model itself, so bindings to its members write into it
		/// directly. The engine is told of a change only by the wrapper properties below that call
		/// PhoneLineConfigChanged.
		/// </summary>
		public SIPSettingsModel SIPSettings
		{
			get { return _settingsHelper.SIPSettings; }
		}

		/// <summary>
		/// The model is updated and the change raised before PhoneLineConfigChanged is called.
		/// SRTPMode, AutoDetectNat and NatTraversalMethod use the same order.
		/// </summary>
		public TransportType TransportType
		{
			get { return _settingsHelper.SIPSettings.TransportType; }
			set
			{
				_settingsHelper.SIPSettings.TransportType = value;
				RaisePropertyChanged();
				_softphoneEngine.PhoneLineConfigChanged();
			}
		}

		public SRTPMode SRTPMode
		{
			get { return _settingsHelper.SIPSettings.SRTPMode; }
			set
			{
				_settingsHelper.SIPSettings.SRTPMode = value;
				RaisePropertyChanged();
				_softphoneEngine.PhoneLineConfigChanged();
			}
		}

		public bool AutoDetectNat
		{
			get { return _settingsHelper.SIPSettings.AutoDetectNat; }
			set
			{
				_settingsHelper.SIPSettings.AutoDetectNat = value;
				RaisePropertyChanged();
				_softphoneEngine.PhoneLineConfigChanged();
			}
		}

		public NatTraversalMethod NatTraversalMethod
		{
			get { return _settingsHelper.SIPSettings.NatTraversalMethod; }
			set
			{
				_settingsHelper.SIPSettings.NatTraversalMethod = value;
				RaisePropertyChanged();
				_softphoneEngine.PhoneLineConfigChanged();
			}
		}

		/// <summary>
		/// Unlike the properties around it, this saves the address without calling
		/// PhoneLineConfigChanged.
		/// </summary>
		public string STUNServerAddress
		{
			get { return _settingsHelper.SIPSettings.STUNServerAddress; }
			set
			{
				_settingsHelper.SIPSettings.STUNServerAddress = value;
				RaisePropertyChanged();
			}
		}

		public List<KeyValuePair<TransportType, string>> TransportTypes { get; private set; }

		public List<KeyValuePair<NatTraversalMethod, string>> NatTraversalMethods { get; private set; }

		public List<KeyValuePair<SRTPMode, string>> SRTPModes { get; private set; }

		/// <summary>
		/// Both lists stay null until Init creates them. Close and the add and remove commands use
		/// them without a null check. Replacing them raises no notification, so the Init helpers
		/// raise it by hand.
		/// </summary>
		public ObservableCollection<PredefinedValueViewModel> PredefinedNumbers { get; set; }
		public ObservableCollection<PredefinedValueViewModel> PredefinedPrefixes { get; set; }

		#endregion
		
		public bool IsNetworkSettingsEnabled
		{
			get { return _isNetworkSettingsEnabled; }
			set
			{
				_isNetworkSettingsEnabled = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Sets the three child flags first. Each child setter sends its own NotifyChange, and then
		/// one more is sent for All, so one toggle sends four notifications. These flags live only
		/// in fields until Close saves them.
		/// </summary>
		public bool IsShowNotifications
		{
			get { return _isShowNotifications; }
			set
			{
				_isShowNotifications = value;
				IsShowErrorNotifications = value;
				IsShowInfoNotifications = value;
				IsShowWarningNotifications = value;
				RaisePropertyChanged();
				NotifyChange(value, NotificationType.All);
			}
		}

		public bool IsShowInfoNotifications
		{
			get { return _isShowInfoNotifications; }
			set
			{
				_isShowInfoNotifications = value;
				RaisePropertyChanged();
				NotifyChange(value, NotificationType.Info);
			}
		}

		public bool IsShowErrorNotifications
		{
			get { return _isShowErrorNotifications; }
			set
			{
				_isShowErrorNotifications = value;
				RaisePropertyChanged();
				NotifyChange(value, NotificationType.Error);
			}
		}

		public bool IsShowWarningNotifications
		{
			get { return _isShowWarningNotifications; }
			set
			{
				_isShowWarningNotifications = value;
				RaisePropertyChanged();
				NotifyChange(value, NotificationType.Warning);
			}
		}

		/// <summary>
		/// Written through to the settings at once. IsMinimizeToSystemTray and IsAutoUpdate below
		/// work the same way.
		/// </summary>
		public bool IsMoveListenedVoicemails
		{
			get { return _isMoveListenedVoicemails; }
			set
			{
				_isMoveListenedVoicemails = value;
				_settingsHelper.Settings.IsMoveListenedVoicemails = value;
				RaisePropertyChanged();
			}
		}

		public bool IsMinimizeToSystemTray
		{
			get { return _isMinimizeToSystemTray; }
			set
			{
				_isMinimizeToSystemTray = value;
				_settingsHelper.Settings.IsMinimizeToSystemTray = value;
				RaisePropertyChanged();
			}
		}

		public bool IsAutoUpdate
		{
			get { return _isAutoUpdate; }
			set
			{
				_isAutoUpdate = value;
				_settingsHelper.Settings.IsAutoUpdate = value;
				RaisePropertyChanged();
			}
		}

		public bool IsVisibleProgressBar
		{
			get { return _isVisibleProgressBar; }
			set
			{
				_isVisibleProgressBar = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Fields such as _videoEncoderQuality are filled directly so their setters' engine calls
		/// are skipped, and the changes are raised by hand at the end. CostRound and SpeakerVolume
		/// go through their setters, which update the call history and the speaker. A stored
		/// rounding of 3 becomes "3" and is accepted. The codec lists are raised last, so their
		/// Select All and Deselect All buttons are evaluated again.
		/// </summary>
		public void Init()
		{
			IsInit = true;
			IsCDRAvailable = CurrentUser.IsCDRAvailable;
			InitPredefinedNumbers();
			InitPredefinedPrefixes();
			NotificationSettingsRead();
			GeneralSettingsRead();
			_isMoveListenedVoicemails = _settingsHelper.Settings.IsMoveListenedVoicemails;
			_videoEncoderQuality = (VideoQuality)_settingsHelper.SIPSettings.CodecSettings.EncodingType;
			CostRound = _settingsHelper.Settings.CallHistorySettings.CostRound.ToString();
			SpeakerVolume = _settingsHelper.Settings.MediaSettings.SpeakerVolume;
			UpdateSelectedDevices();
			RaisePropertyChanged("IsMoveListenedVoicemails");
			RaisePropertyChanged("VideoEncoderQuality");
			RaisePropertyChanged("CostRound");

			RaisePropertyChanged("VideoCodecs");
			RaisePropertyChanged("AudioCodecs");
			RaisePropertyChanged("IsSelectAllAudioCodecsEnabled");
			RaisePropertyChanged("IsDeselectAllAudioCodecsEnabled");
			RaisePropertyChanged("IsSelectAllVideoCodecsEnabled");
			RaisePropertyChanged("IsDeselectAllVideoCodecsEnabled");
			IsInit = false;
		}

		/// <summary>
		/// Each device kind is matched by its saved name, falling back to the first device when
		/// none matches. For example, if the saved speaker name is not in the list, the first
		/// speaker is chosen and its name replaces the saved one. With no devices of a kind, the
		/// selection is left as it was and only the name is reloaded.
		/// </summary>
		public void UpdateSelectedDevices()
		{
			// speaker
			SpeakerName = _settingsHelper.Settings.MediaSettings.SelectedSpeakerName;
			bool deviceSelected = false;
			foreach (AudioDeviceInfo speaker in MediaHandlers.Speakers)
            {
				if (speaker.ProductName == SpeakerName)
				{
					Speaker = speaker;
					deviceSelected = true;
					break;
				}
			}
			if(!deviceSelected && MediaHandlers.Speakers.Count > 0)
			{
				Speaker = MediaHandlers.Speakers[0];
			}


			// microphone
			deviceSelected = false;
			MicrophoneName = _settingsHelper.Settings.MediaSettings.SelectedMicrophoneName;
			foreach (AudioDeviceInfo microphone in MediaHandlers.Microphones)
			{
				if (microphone.ProductName == MicrophoneName)
				{
					Microphone = microphone;
					deviceSelected = true;
					break;
				}
			}
			if (!deviceSelected && MediaHandlers.Microphones.Count > 0)
			{
				Microphone = MediaHandlers.Microphones[0];
			}

			// camera
			CameraName = _settingsHelper.Settings.MediaSettings.SelectedCameraName;
			deviceSelected = false;
			foreach (VideoDeviceInfo camera in MediaHandlers.Cameras)
			{
				if (camera.Name == CameraName)
				{
					Camera = camera;
					deviceSelected = true;
					break;
				}
			}
			if (!deviceSelected && MediaHandlers.Cameras.Count > 0)
			{
				Camera = MediaHandlers.Cameras[0];
			}
		}
		/// <summary>
		/// Clears only the view collections, not the lists in the settings. It then copies the four
		/// notification flags, which until now were held in fields only, into the settings.
		/// </summary>
		public void Close()
		{
			PredefinedNumbers.Clear();
			PredefinedPrefixes.Clear();

			_settingsHelper.Settings.NotificationSettings.IsShowNotifications = IsShowNotifications;
			_settingsHelper.Settings.NotificationSettings.IsShowInfoNotifications = IsShowInfoNotifications;
			_settingsHelper.Settings.NotificationSettings.IsShowErrorNotifications = IsShowErrorNotifications;
			_settingsHelper.Settings.NotificationSettings.IsShowWarningNotifications = IsShowWarningNotifications;
		}

		/// <summary>
		/// Set by Init while it runs and cleared when it finishes.
		/// </summary>
		public bool IsInit { get; set; }

		/// <summary>
		/// Shows the progress bar while Init runs. Any exception is logged and not rethrown, and
		/// the finally block always hides the bar again.
		/// </summary>
		private void WindowLoaded(MainWindowMessage obj)
		{
			try
			{
				IsVisibleProgressBar = true;
				Init();
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}
			finally
			{
				IsVisibleProgressBar = false;
			}
		}

		/// <summary>
		/// Blank input is ignored. The duplicate check compares Value exactly, so differences in
		/// case or spacing count as new entries. The new model goes into both the view list and the
		/// SIP settings list, and clearing NewPrefix.Value empties the input box.
		/// </summary>
		private void AddPredefinedPrefix(object obj)
		{
			if (string.IsNullOrWhiteSpace(NewPrefix?.Value)) return;
			if (PredefinedPrefixes.Any(n => n.Value == NewPrefix.Value))
			{
				ShowNotification(Properties.Resources.PredefinedPrefixAlreadyExists, NotificationType.Warning);
				return;
			}
			PredefinedValueModel model = new PredefinedValueModel()
			{
				Value = NewPrefix.Value
			};
			PredefinedPrefixes.Add(new PredefinedValueViewModel(model));
			_settingsHelper.Settings.SIPSettings.PredefinedPrefixes.Add(model);
			NewPrefix.Value = null;
		}

		/// <summary>
		/// Only unlocks and focuses the entry's text box. Nothing is saved here.
		/// </summary>
		private void EditPredefinedPrefix(object obj)
		{
			PredefinedValueViewModel model = obj as PredefinedValueViewModel;
			if (model == null) return;
			model.IsTextBoxEnabled = true;
			model.IsFocused = true;
		}

		/// <summary>
		/// Removes the entry from the view list, and removes its PredefinedValue from the settings
		/// list.
		/// </summary>
		private void RemovePredefinedPrefix(object obj)
		{
			PredefinedValueViewModel model = obj as PredefinedValueViewModel;
			if (model == null) return;
			PredefinedPrefixes.Remove(model);
			_settingsHelper.Settings.SIPSettings.PredefinedPrefixes.Remove(model.PredefinedValue);
		}

		/// <summary>
		/// Same steps as AddPredefinedPrefix, applied to the number list, with its own duplicate
		/// warning.
		/// </summary>
		private void AddPredefinedNumber(object obj)
		{
			if (string.IsNullOrWhiteSpace(NewNumber?.Value)) return;
			if (PredefinedNumbers.Any(n => n.Value == NewNumber.Value))
			{
				ShowNotification(Properties.Resources.PredefinedNumberAlreadyExists, NotificationType.Warning);
				return;
			}
			PredefinedValueModel model = new PredefinedValueModel()
			{
				Value = NewNumber.Value
			};
			PredefinedNumbers.Add(new PredefinedValueViewModel(model));
			_settingsHelper.Settings.SIPSettings.PredefinedNumbers.Add(model);
			NewNumber.Value = null;
		}

		private void EditPredefinedNumber(object obj)
		{
			PredefinedValueViewModel model = obj as PredefinedValueViewModel;
			if (model == null) return;
			model.IsTextBoxEnabled = true;
			model.IsFocused = true;
		}

		private void RemovePredefinedNumber(object obj)
		{
			PredefinedValueViewModel model = obj as PredefinedValueViewModel;
			if (model == null) return;
			PredefinedNumbers.Remove(model);
			_settingsHelper.Settings.SIPSettings.PredefinedNumbers.Remove(model.PredefinedValue);
		}

		/// <summary>
		/// The command parameter is the text to copy. A null, empty or non-string parameter copies
		/// nothing.
		/// </summary>
		private void CopyHintVariable(object obj)
		{
			string hint = obj as string;
			if (!string.IsNullOrEmpty(hint))
				Clipboard.SetText(hint);
		}

		/// <summary>
		/// Does nothing if the user has no call records or no call history view model is
		/// registered. Otherwise each record's rounding is set from _costRound, and text that does
		/// not parse, such as "", gives 2, the same default the CostRound setter stores.
		/// </summary>
		protected virtual void UpdateCallHistory()
		{
			if (!CurrentUser.IsCDRAvailable) return;
			CallsHistoryViewModel callsHistoryViewModel = ServiceLocator.Current.GetInstance<CallsHistoryViewModel>(ViewModelLocator.CurrentKey);
			if (callsHistoryViewModel == null) return;
			foreach (CdrsViewModel c in callsHistoryViewModel.Collection)
			{
				c.CostRound = int.TryParse(_costRound, out int result) ? result : 2;
			}
		}

		/// <summary>
		/// All three refresh methods only raise a change for MediaHandlers, so bindings read the
		/// device lists again. No devices are enumerated here.
		/// </summary>
		public void RefreshCameras()
		{
			RaisePropertyChanged("MediaHandlers");
		}

		public void RefreshSpeakers()
		{
			RaisePropertyChanged("MediaHandlers");
		}

		public void RefreshMicrophones()
		{
			RaisePropertyChanged("MediaHandlers");
		}

		/// <summary>
		/// Resolves the notification helper on each call and shows a notification of the given type
		/// with the given text.
		/// </summary>
		private void ShowNotification(string text, NotificationType notificationType)
		{
			IoC.Instance.Resolve<INotificationHelper>().ShowNotification(new NotificationViewModel
			{
				NotificationType = notificationType,
				Text = text
			}, true);
		}

		private void NotifyChange(bool value, NotificationType notificationType)
		{
			IoC.Instance.Resolve<INotificationHelper>().NotifyChange(value, notificationType);
		}

		/// <summary>
		/// Writes the fields directly so the setters do not run. Those would send NotifyChange, and
		/// the master switch would overwrite the three child flags with its own value.
		/// </summary>
		private void NotificationSettingsRead()
		{
			NotificationSettingsModel settings = _settingsHelper.Settings.NotificationSettings;
			_isShowNotifications = settings.IsShowNotifications;
			_isShowInfoNotifications = settings.IsShowInfoNotifications;
			_isShowErrorNotifications = settings.IsShowErrorNotifications;
			_isShowWarningNotifications = settings.IsShowWarningNotifications;
			RaisePropertyChanged("IsShowNotifications");
			RaisePropertyChanged("IsShowInfoNotifications");
			RaisePropertyChanged("IsShowWarningNotifications");
			RaisePropertyChanged("IsShowErrorNotifications");
		}

		/// <summary>
		/// Reads the two general options into fields without writing them back, then raises their
		/// changes.
		/// </summary>
		private void GeneralSettingsRead()
		{
			_isMinimizeToSystemTray = _settingsHelper.Settings.IsMinimizeToSystemTray;
			_isAutoUpdate = _settingsHelper.Settings.IsAutoUpdate;
			RaisePropertyChanged("IsMinimizeToSystemTray");
			RaisePropertyChanged("IsAutoUpdate");
		}

		/// <summary>
		/// Builds a view model for each saved number and a fresh, empty input model. The collection
		/// is replaced on every Init, and its change is raised by hand because the property setter
		/// raises none.
		/// </summary>
		private void InitPredefinedNumbers()
		{
			List<PredefinedValueViewModel> viewModelList = _settingsHelper.SIPSettings.PredefinedNumbers.Select(n => new PredefinedValueViewModel(n)).ToList();
			PredefinedNumbers = new ObservableCollection<PredefinedValueViewModel>(viewModelList);
			NewNumber = new PredefinedValueViewModel(new PredefinedValueModel());
			RaisePropertyChanged("PredefinedNumbers");
		}

		/// <summary>
		/// Same steps as InitPredefinedNumbers, applied to the saved prefixes.
		/// </summary>
		private void InitPredefinedPrefixes()
		{
			List<PredefinedValueViewModel> viewModelList = _settingsHelper.SIPSettings.PredefinedPrefixes.Select(n => new PredefinedValueViewModel(n)).ToList();
			PredefinedPrefixes = new ObservableCollection<PredefinedValueViewModel>(viewModelList);
			NewPrefix = new PredefinedValueViewModel(new PredefinedValueModel());
			RaisePropertyChanged("PredefinedPrefixes");
		}

		/// <summary>
		/// Has the signature of a control event handler. It raises a change for all the media
		/// handler lists, not only the microphones.
		/// </summary>
		public void OnDropDownOpened(object sender, EventArgs e)
		{
			RefreshMicrophones();
		}

		/// <summary>
		/// The checkbox Tag holds the codec payload type, and a Tag that is not an integer makes
		/// this return without any change. A checked box enables the codec and saves it. An
		/// unchecked or indeterminate box disables and removes it. All four button flags are raised
		/// because the box may be audio or video.
		/// </summary>
		private void CodecCheckboxState(CheckBox checkBox)
		{
			if (!int.TryParse(checkBox.Tag.ToString(), out int payloadtype)) return;
			if (checkBox.IsChecked != null && (bool)checkBox.IsChecked)
			{
				_softphoneEngine.EnableCodec(payloadtype);
				_settingsHelper.SIPSettings.CodecSettings.Codecs.Add(payloadtype);
			}
			else
			{
				_softphoneEngine.DisableCodec(payloadtype);
				_settingsHelper.SIPSettings.CodecSettings.Codecs.Remove(payloadtype);
			}
			RaisePropertyChanged("IsSelectAllAudioCodecsEnabled");
			RaisePropertyChanged("IsDeselectAllAudioCodecsEnabled");
			RaisePropertyChanged("IsSelectAllVideoCodecsEnabled");
			RaisePropertyChanged("IsDeselectAllVideoCodecsEnabled");
		}

		/// <summary>
		/// True while at least one audio codec is disabled. For example, with three codecs and one
		/// disabled, both Select All and Deselect All are enabled.
		/// </summary>
		public bool IsSelectAllAudioCodecsEnabled
		{
			get { return _softphoneEngine.AudioCodecs.Any(c => !c.Enabled); }
		}

		public bool IsDeselectAllAudioCodecsEnabled
		{
			get { return _softphoneEngine.AudioCodecs.Any(c => c.Enabled); }
		}

		public bool IsSelectAllVideoCodecsEnabled
		{
			get { return _softphoneEngine.VideoCodecs.Any(c => !c.Enabled); }
		}

		public bool IsDeselectAllVideoCodecsEnabled
		{
			get { return _softphoneEngine.VideoCodecs.Any(c => c.Enabled); }
		}

		/// <summary>
		/// Null entries are skipped. The Contains check stops a payload type from being saved twice
		/// when some codecs were already enabled.
		/// </summary>
		private void SelectAllAudioCodecs()
		{
			foreach (var audioCodec in AudioCodecs)
			{
				if (audioCodec != null)
				{
					_softphoneEngine.EnableCodec(audioCodec.PayloadType);
					if (!_settingsHelper.SIPSettings.CodecSettings.Codecs.Contains(audioCodec.PayloadType))
						_settingsHelper.SIPSettings.CodecSettings.Codecs.Add(audioCodec.PayloadType);
				}
			}
			RaisePropertyChanged("AudioCodecs");
			RaisePropertyChanged("IsSelectAllAudioCodecsEnabled");
			RaisePropertyChanged("IsDeselectAllAudioCodecsEnabled");
		}

		/// <summary>
		/// Disables each audio codec and removes its payload type from the saved codec list.
		/// </summary>
		private void DeselectAllAudioCodecs()
		{
			foreach (var audioCodec in AudioCodecs)
			{
				if (audioCodec != null)
				{
					_softphoneEngine.DisableCodec(audioCodec.PayloadType);
					_settingsHelper.SIPSettings.CodecSettings.Codecs.Remove(audioCodec.PayloadType);
				}
			}
			RaisePropertyChanged("AudioCodecs");
			RaisePropertyChanged("IsSelectAllAudioCodecsEnabled");
			RaisePropertyChanged("IsDeselectAllAudioCodecsEnabled");
		}

		/// <summary>
		/// Same steps as SelectAllAudioCodecs, applied to the video codecs.
		/// </summary>
		private void SelectAllVideoCodecs()
		{
			foreach (var videoCodec in VideoCodecs)
			{
				if (videoCodec != null)
				{
					_softphoneEngine.EnableCodec(videoCodec.PayloadType);
					if (!_settingsHelper.SIPSettings.CodecSettings.Codecs.Contains(videoCodec.PayloadType))
						_settingsHelper.SIPSettings.CodecSettings.Codecs.Add(videoCodec.PayloadType);
				}
			}
			RaisePropertyChanged("VideoCodecs");
			RaisePropertyChanged("IsSelectAllVideoCodecsEnabled");
			RaisePropertyChanged("IsDeselectAllVideoCodecsEnabled");
		}

		/// <summary>
		/// Same steps as DeselectAllAudioCodecs, applied to the video codecs.
		/// </summary>
		private void DeselectAllVideoCodecs()
		{
			foreach (var videoCodec in VideoCodecs)
			{
				if (videoCodec != null)
				{
					_softphoneEngine.DisableCodec(videoCodec.PayloadType);
					_settingsHelper.SIPSettings.CodecSettings.Codecs.Remove(videoCodec.PayloadType);
				}
			}
			RaisePropertyChanged("VideoCodecs");
			RaisePropertyChanged("IsSelectAllVideoCodecsEnabled");
			RaisePropertyChanged("IsDeselectAllVideoCodecsEnabled");
		}
		
		#region Commands
		
		/// <summary>
		/// The constructor creates these commands, and the page binds to them.
		/// </summary>
		public ICommand CodecCheckboxStateCommand { get; set; }
		public ICommand SelectAllAudioCodecsCommand { get; set; }
		public ICommand SelectAllVideoCodecsCommand { get; set; }
		public ICommand DeselectAllAudioCodecsCommand { get; set; }
		public ICommand DeselectAllVideoCodecsCommand { get; set; }
		public ICommand SetVideoQualityCommand { get; set; }
		public ICommand RefreshMicrophonesCommand { get; set; }
		public ICommand RefreshSpeakersCommand { get; set; }
		public ICommand RefreshCamerasCommand { get; set; }
		public ICommand AddPredefinedNumberCommand { get; set; }
		public ICommand EditPredefinedNumberCommand { get; set; }
		public ICommand RemovePredefinedNumberCommand { get; set; }
		public ICommand AddPredefinedPrefixCommand { get; set; }
		public ICommand EditPredefinedPrefixCommand { get; set; }
		public ICommand RemovePredefinedPrefixCommand { get; set; }
		public ICommand CopyHintVariableCommand { get; set; }
		
		#endregion
	}
}
