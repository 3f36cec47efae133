using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Autofac;
using BLL.Abstract;
using Common.Concrete;
using Common.Extensions;
using Common.Helpers;
using Common.Models;
using Common.Models.PhoneLine;
using Common.Models.Settings;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GUI.Helpers;
using GUI.Models.SIP;
using GUI.Models.SIP.Data;
using GUI.ViewModel.Abstract;
using GUI.Windows;
using NLog;
using Ozeki.Common;
using Ozeki.VoIP;

namespace GUI.ViewModel
{
	/// <summary>
	/// Represents state of <see cref="SIPViewModel"/>
	/// </summary>
	public class SIPViewModel : GalaSoft.MvvmLight.ViewModelBase, IViewModelBase
	{
		/// <summary>
		/// Gets or sets a value indicating whether is view model initilized.
		/// </summary>
		public bool IsInit { get; set; }

		/// <summary>
		/// Provides logging functionality
		/// </summary>
		protected static readonly ILogger Log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Locker object.
		/// </summary>
		private static readonly object locker = new object();

		/// <summary>
		/// Instance of <see cref="BLL.Abstract.IPhoneHelper"/>.
		/// </summary>
		private readonly IPhoneHelper _phoneHelper;

		/// <summary>
		/// The _phone line list
		/// </summary>
		private IEnumerable<PhoneLineModel> _phoneLineList;

		/// <summary>
		/// The _selected phone line
		/// </summary>
		private PhoneLineModel _selectedPhoneLine;

		/// <summary>
		/// On phone line config changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="isBusy"></param>
		private void OnPhoneLineConfigChanged(object sender, bool isBusy)
		{
			// While the phone-line configuration is busy, the progress bar shows and network
			// settings are disabled. When it is done, both go back.
			this.IsVisibleProgressBar = isBusy;
			this.SettingsViewModel.IsNetworkSettingsEnabled = !isBusy;
		}

		/// <summary>
		/// Gets the phone line list.
		/// </summary>
		/// <value>
		/// The phone line list.
		/// </value>
		public IEnumerable<PhoneLineModel> PhoneLineList
		{
			get { return _phoneLineList; }
			set
			{
				_phoneLineList = value;

				RaisePropertyChanged(nameof(PhoneLineList));
			}
		}

		/// <summary>
		/// Gets or sets the selected phone line.
		/// </summary>
		/// <value>
		/// The selected phone line.
		/// </value>
		public PhoneLineModel SelectedPhoneLine
		{
			get { return _selectedPhoneLine; }
			set
			{
				_selectedPhoneLine = value;
				RaisePropertyChanged(nameof(SelectedPhoneLine));

				if (SoftphoneEngine.PhoneLines.Any())
				{
					// Lines are matched by RegisterName, without regard to case, against the
					// model's Name, so a name with no engine line sets SelectedLine to null. value
					// must not be null here while the engine has lines.
					SoftphoneEngine.SelectedLine =
						SoftphoneEngine.PhoneLines
						.FirstOrDefault(spl => string.Equals(value.Name, spl.SIPAccount.RegisterName, StringComparison.InvariantCultureIgnoreCase));
				}
			}
		}

		/// <summary>
		/// Gets the call notifies.
		/// </summary>
		private List<CallNotifyWindow> CallNotifies { get; }

		/// <summary>
		/// The notification helper
		/// </summary>
		private readonly INotificationHelper _notificationHelper;

		/// <summary>
		/// Local <see cref="BLL.Abstract.ISettingsHelper"/> instance.
		/// </summary>
		private readonly ISettingsHelper _settingsHelper;

		/// <summary>
		/// Gets the settings view model.
		/// </summary>
		/// <value>
		/// The settings view model.
		/// </value>
		private SettingsViewModel SettingsViewModel => CommonServiceLocator.ServiceLocator.Current.GetInstance<SettingsViewModel>(ViewModelLocator.CurrentKey);

		/// <summary>
		/// The entered dial number.
		/// </summary>
		private string _dialNumber;

		/// <summary>
		/// Gets or sets a value indicating whether this instance is showing.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is showing; otherwise, <c>false</c>.
		/// </value>
		public bool IsShowing
		{
			get => _isShowing;
			set
			{
				_isShowing = value;
				RaisePropertyChanged(nameof(IsShowing));
			}
		}

		private bool _isShowing;

		/// <summary>
		/// Gets the latest message-waiting summary that a line received; the softphone tab shows it.
		/// </summary>
		public MessageSummary MessageSummary
		{
			get => _messageSummary;
			private set
			{
				_messageSummary = value;
				RaisePropertyChanged(nameof(MessageSummary));
			}
		}

		private MessageSummary _messageSummary;

		/// <summary>
		/// Gets the SIP settings.
		/// </summary>
		/// <value>
		/// The SIP settings.
		/// </value>
		public SIPSettingsModel SIPSettings => _settingsHelper.SIPSettings;

		/// <summary>
		/// The keep alive interval
		/// </summary>
		private string _keepAliveInterval;

		/// <summary>
		/// Gets the keep alive values.
		/// </summary>
		/// <value>
		/// The keep alive values.
		/// </value>
		public List<KeyValuePair<KeepAliveMode, string>> KeepAliveValues
			=> _keepAliveValues = _keepAliveValues ?? EnumHelper.GetValuesForComboBox<KeepAliveMode>();

		/// <summary>
		/// The keep alive values
		/// </summary>
		private List<KeyValuePair<KeepAliveMode, string>> _keepAliveValues;

		/// <summary>
		/// Gets or sets the keep alive modes.
		/// </summary>
		/// <value>
		/// The keep alive modes.
		/// </value>
		public KeepAliveMode KeepAliveMode
		{
			get => _keepAliveMode;
			set
			{
				_keepAliveMode = value;
				RaisePropertyChanged(nameof(KeepAliveMode));

				// The mode goes to the selected line at once and is also saved as the default in
				// the settings.
				if (SoftphoneEngine?.SelectedLine != null)
				{
					SoftphoneEngine.SelectedLine.Config.KeepAliveMode = value;
				}

				_settingsHelper.SIPSettings.KeepAliveMode = value;
			}
		}

		/// <summary>
		/// The is visible progress bar
		/// </summary>
		private bool _isVisibleProgressBar;

		/// <summary>
		/// Keep alive mode
		/// </summary>
		private KeepAliveMode _keepAliveMode;

		/// <summary>
		/// Gets or sets a value indicating whether this instance is visible progress bar.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is visible progress bar; otherwise, <c>false</c>.
		/// </value>
		public bool IsVisibleProgressBar
		{
			get
			{
				return _isVisibleProgressBar;
			}
			set
			{
				_isVisibleProgressBar = value;
				RaisePropertyChanged(nameof(IsVisibleProgressBar));
			}
		}

		#region FromModel

		/// <summary>
		/// Gets the softphone engine.
		/// </summary>
		/// <value>
		/// The softphone engine.
		/// </value>
		public SoftphoneEngine SoftphoneEngine { get; }

		/// <summary>
		/// Gets the media handlers.
		/// </summary>
		/// <value>
		/// The media handlers.
		/// </value>
		public MediaHandlers MediaHandlers => SoftphoneEngine.MediaHandlers;

		/// <summary>
		/// Gets a value indicating whether the selected line is registered.
		/// </summary>
		public bool IsRegistered => SoftphoneEngine.IsRegistered;

		/// <summary>
		/// Gets a value indicating whether no line is selected or the selected line is not registered.
		/// </summary>
		public bool IsNotRegistered => SoftphoneEngine.IsNotRegistered;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="SIPViewModel"/> class: the shared softphone
		/// engine, the helpers, the commands and the engine's events. The lines are loaded on
		/// MainWindowMessage.
		/// </summary>
		public SIPViewModel()
		{
			_phoneHelper = IoC.Instance.Resolve<IPhoneHelper>();
			_settingsHelper = IoC.Instance.Resolve<ISettingsHelper>();
			_notificationHelper = IoC.Instance.Resolve<INotificationHelper>();
			SoftphoneEngine = IoC.Instance.Resolve<SoftphoneEngine>();
			CallNotifies = new List<CallNotifyWindow>();

			ButtonKeyPadClickCommand = new RelayCommand<object>(ButtonKeyPadClick);
			ButtonKeyPadMouseDownCommand = new RelayCommand<object>(ButtonKeyPadMouseDown);
			ButtonKeyPadMouseUpCommand = new RelayCommand<object>(ButtonKeyPadMouseUp);
			ClearDialPadCommand = new RelayCommand(ClearDialPad);
			AnswerCommand = new RelayCommand(AnswerCall);
			RejectCommand = new RelayCommand(RejectCall);
			HangUpCommand = new RelayCommand<object>(HangUpCall);
			HoldCommand = new RelayCommand<object>(HoldCall);
			UnholdCommand = new RelayCommand<object>(UnholdCall);
			TransferCommand = new RelayCommand<object>(TransferCall);
			ForwardCommand = new RelayCommand(ForwardCall);
			RegisterPhoneLineCommand = new RelayCommand<object>(RegisterPhoneLine);
			UnregisterPhoneLineCommand = new RelayCommand<object>(UnregisterPhoneLine);
			DialAudioCommand = new RelayCommand<object>(DialAudio);
			DialVideoCommand = new RelayCommand<object>(DialVideo);
			DialIPCommand = new RelayCommand<object>(DialPadIP);
			StartCameraCommand = new RelayCommand(StartCamera);
			StopCameraCommand = new RelayCommand(StopCamera);
			// With no microphone (MediaHandlers.Microphone is null, as on a machine without one)
			// there is nothing to mute and Microphone.Muted would throw, so both are disabled then.
			MuteMicrophoneCommand = new RelayCommand(MuteMicrophone, () => MediaHandlers.Microphone != null);
			UnmuteMicrophoneCommand = new RelayCommand(UnmuteMicrophone, () => MediaHandlers.Microphone != null);
			AddSIPAccountCommand = new RelayCommand(AddSIPAccount);
			EditSIPAccountCommand = new RelayCommand(EditSIPAccount);
			RemoveSIPAccountCommand = new RelayCommand(RemoveSIPAccount);

			SoftphoneEngine.IncomingCall += SoftphoneEngineOnIncomingCall;
			SoftphoneEngine.PhoneCallStateChanged += SoftphoneEngineOnPhoneCallStateChanged;
			SoftphoneEngine.MessageSummaryReceived += (sender, e) => MessageSummary = e.MessageSummary;
			SoftphoneEngine.PhoneLineConfigChangedEvent += OnPhoneLineConfigChanged;
			SoftphoneEngine.PhoneCalls.CollectionChanged += PhoneCallsOnCollectionChanged;

			Messenger.Default.Register<Messages.MainWindowMessage>(this, WindowLoaded);
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		public async void Init()
		{
			try
			{
				IsInit = true;
				IsVisibleProgressBar = true;
				// The logged-in user's values, read into the fields: the setters would write them
				// back to the settings.
				_keepAliveMode = _settingsHelper.SIPSettings.KeepAliveMode;
				_keepAliveInterval = _settingsHelper.SIPSettings.KeepAliveInterval.ToString();
				RaisePropertyChanged(nameof(KeepAliveMode));
				RaisePropertyChanged(nameof(KeepAliveInterval));
				// ConfigureAwait(true) brings the finally block back to the calling context, so
				// IsInit and the progress bar are reset there.
				await InitPhoneLines().ConfigureAwait(true);
			}
			finally
			{
				IsVisibleProgressBar = false;
				IsInit = false;
			}
		}

		/// <summary>
		/// Gets or sets the dial number.
		/// </summary>
		/// <value>
		/// The dial number.
		/// </value>
		public string DialNumber
		{
			get { return _dialNumber; }
			set
			{
				// A non-empty value that fails validation is dropped and the number keeps its old
				// value. Empty or null is always accepted, so the pad can be cleared.
				if (!string.IsNullOrEmpty(value))
				{
					if (PhoneNumberValidator.Validate(value))
					{
						_dialNumber = value;
						RaisePropertyChanged(nameof(DialNumber));
					}
				}
				else
				{
					_dialNumber = value;
					RaisePropertyChanged(nameof(DialNumber));
				}
			}
		}

		/// <summary>
		/// Gets or sets the keep alive interval.
		/// </summary>
		/// <value>
		/// The keep alive interval.
		/// </value>
		public string KeepAliveInterval
		{
			get { return _keepAliveInterval; }
			set
			{
				if (!string.IsNullOrEmpty(value))
				{
					int interval;
					// A value that fails validation leaves both the text and the applied interval
					// as they were. interval is the parsed number of the accepted text.
					if (!PhoneNumberValidator.ValidateKeepAliveInterval(value, out interval))
					{
						return;
					}

					_keepAliveInterval = value;
					RaisePropertyChanged(nameof(KeepAliveInterval));

					if (SoftphoneEngine?.SelectedLine != null)
					{
						SoftphoneEngine.SelectedLine.Config.KeepAliveInterval = interval;
					}

					_settingsHelper.SIPSettings.KeepAliveInterval = interval;
				}
				else
				{
					// Clearing the text applies nothing, so the line and the settings keep the
					// last valid interval.
					_keepAliveInterval = value;
					RaisePropertyChanged(nameof(KeepAliveInterval));
				}
			}
		}

		/// <summary>
		/// Closes this instance.
		/// </summary>
		public void Close()
		{
			try
			{
				// Only lines registered at close time are saved, and
				// RegisterPhonelinesFromSettings registers these again on the next start.
				_settingsHelper.SIPSettings.RegisteredPhoneLines = SoftphoneEngine.PhoneLines.Where(pl => pl.RegState == RegState.RegistrationSucceeded).Select(pl => pl.SIPAccount).ToList();
				_settingsHelper.SIPSettings.ManuallyAddedPhoneLines = SoftphoneEngine.ManuallyAddedPhoneLines.Select(pl => pl.SIPAccount).ToList();
				_settingsHelper.SIPSettings.SelectedSIPAccount = SoftphoneEngine.SelectedLine?.SIPAccount;

				// The settings are read from the engine before LogoutDispose, so they reflect the
				// lines as they were while still logged in.
				StopCamera();
				SoftphoneEngine.LogoutDispose();
				MessageSummary = null;
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}
		}

		public event EventHandler<EventArgs> ClearScreenEvent;

		/// <summary>
		/// Phone calls on collection changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="notifyCollectionChangedEventArgs">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
		private void PhoneCallsOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			if (SoftphoneEngine.PhoneCalls != null)
			{
				// Network settings can be changed only while there are no calls.
				this.SettingsViewModel.IsNetworkSettingsEnabled = SoftphoneEngine.PhoneCalls.Count == 0;
				Log.Trace($"Phone calls collection changed '{SoftphoneEngine.PhoneCalls.ToArgument()}'");
			}
		}

		/// <summary>
		/// Adds the SIP account.
		/// </summary>
		private void AddSIPAccount()
		{
			Application.Current.Dispatcher.Invoke(() =>
			{
				Log.Trace("Creating AccountWindow");
				var accountWindow = new AccountWindow();
				Log.Trace("Created AccountWindow");

				Log.Trace("Showing AccountWindow");
				accountWindow.ShowDialog();
				Log.Trace("Showed AccountWindow");

				// The window is closed after the dialog whatever the result is.
				if (accountWindow.DialogResult == true)
				{
					Log.Trace("Loading SIPAccount");
					var sipAccount = GetSIPAccount(accountWindow);
					Log.Trace($"Loaded SIPAccount '{sipAccount.ToArgument()}'");

					if (!ContainsTelephoneLine(sipAccount))
					{
						Log.Trace("Inserting phone line");
						var phoneLine = SoftphoneEngine.AddPhoneLine(sipAccount);
						Log.Trace("Inserted phone line");

						Log.Trace("Manually inserting phone line");
						SoftphoneEngine.ManuallyAddedPhoneLines.Add(phoneLine);
						Log.Trace("Manually inserted phone line");

						Log.Trace("Setting line as selected line");
						SoftphoneEngine.SelectedLine = phoneLine;
						Log.Trace("Set line as selected line");

						_notificationHelper.ShowNotification(
							new NotificationViewModel
							{
								Text = GUI.Properties.Resources.AddedSIPAccountMessage,
								NotificationType = Common.Models.Settings.NotificationType.Success
							});
					}
					else
					{
						_notificationHelper.ShowNotification(
							new NotificationViewModel
							{
								Text = GUI.Properties.Resources.ExistsSIPAccountMessage,
								NotificationType = Common.Models.Settings.NotificationType.Warning
							});
					}
				}

				Log.Trace("Closing AccountWindow");
				accountWindow.Close();
				Log.Trace("Closed AccountWindow");
			});
		}

		/// <summary>
		/// Removes the SIP account.
		/// </summary>
		private void RemoveSIPAccount()
		{
			try
			{
				Log.Trace($"Manually removing phone line '{SoftphoneEngine.SelectedLine.ToArgument()}'");
				// The line is taken out of the hand-added list before it is removed from the
				// engine, and the next line is chosen only after that. Both steps use the same
				// SelectedLine, so it must not change between them.
				SoftphoneEngine.ManuallyAddedPhoneLines.Remove(SoftphoneEngine.SelectedLine);
				Log.Trace($"Manually removed phone line '{SoftphoneEngine.SelectedLine.ToArgument()}'");

				Log.Trace($"Removing phone line '{SoftphoneEngine.SelectedLine.ToArgument()}'");
				SoftphoneEngine.RemovePhoneLine(SoftphoneEngine.SelectedLine);
				Log.Trace($"Removed phone line '{SoftphoneEngine.SelectedLine.ToArgument()}'");

				// If no line is left, SelectedLine is not cleared here.
				if (SoftphoneEngine.PhoneLines.Any())
				{
					Log.Trace("Loading first line");
					var firstLine = SoftphoneEngine.PhoneLines.FirstOrDefault();
					Log.Trace($"Loaded first line '{firstLine.ToArgument()}'");

					Log.Trace($"Setting line as selected line '{firstLine.ToArgument()}'");
					SoftphoneEngine.SelectedLine = firstLine;
					Log.Trace($"Set line as selected line '{firstLine.ToArgument()}'");
				}

				_notificationHelper.ShowNotification(
					new NotificationViewModel
					{
						Text = GUI.Properties.Resources.RemovedSIPAccountMessage,
						NotificationType = Common.Models.Settings.NotificationType.Success
					});
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}
		}

		/// <summary>
		/// Edits the SIP account.
		/// </summary>
		private void EditSIPAccount()
		{
			if (SoftphoneEngine.SelectedLine == null)
			{
				Log.Warn("Selected line is null");
				return;
			}

			Application.Current.Dispatcher.Invoke(() =>
			{
				Log.Trace("Editing AccountWindow");
				var accountWindow = new AccountWindow
				{
					DisplayName = SoftphoneEngine.SelectedLine.SIPAccount.DisplayName,
					UserName = SoftphoneEngine.SelectedLine.SIPAccount.UserName,
					Password = SoftphoneEngine.SelectedLine.SIPAccount.RegisterPassword,
					RegistrationRequired = SoftphoneEngine.SelectedLine.SIPAccount.RegistrationRequired,
					Domain = SoftphoneEngine.SelectedLine.SIPAccount.DomainServerHost,
					Port = SoftphoneEngine.SelectedLine.SIPAccount.DomainServerPort,
				};
				Log.Trace("Created AccountWindow");

				Log.Trace("Showing AccountWindow");
				accountWindow.ShowDialog();
				Log.Trace("Showed AccountWindow");

				if (accountWindow.DialogResult == true)
				{
					Log.Trace("Loading SIPAccount");
					var sipAccount = GetSIPAccount(accountWindow);
					Log.Trace($"Loaded SIPAccount '{sipAccount.ToArgument()}'");

					// Saving without a change does nothing. A changed account replaces the old
					// line: remove it, add the new one, mark it as hand-added and select it.
					if (!SoftphoneEngine.SIPEquals(sipAccount, SoftphoneEngine.SelectedLine.SIPAccount))
					{
						// If the new details match another line, the edit is refused and the old
						// line stays unchanged.
						if (!ContainsTelephoneLine(sipAccount))
						{
							Log.Trace($"Manually removing phone line '{SoftphoneEngine.SelectedLine.ToArgument()}'");
							SoftphoneEngine.ManuallyAddedPhoneLines.Remove(SoftphoneEngine.SelectedLine);
							Log.Trace($"Manually removed phone line '{SoftphoneEngine.SelectedLine.ToArgument()}'");

							Log.Trace($"Removing phone line '{SoftphoneEngine.SelectedLine.ToArgument()}'");
							SoftphoneEngine.RemovePhoneLine(SoftphoneEngine.SelectedLine);
							Log.Trace($"Removed phone line '{SoftphoneEngine.SelectedLine.ToArgument()}'");

							Log.Trace($"Inserting line '{sipAccount}'");
							var phoneLine = SoftphoneEngine.AddPhoneLine(sipAccount);
							Log.Trace($"Inserted line '{sipAccount}'");

							Log.Trace($"Manually inserting phone line '{phoneLine.ToArgument()}'");
							SoftphoneEngine.ManuallyAddedPhoneLines.Add(phoneLine);
							Log.Trace($"Manually inserted phone line '{phoneLine.ToArgument()}'");

							Log.Trace($"Setting line as selected line '{phoneLine.ToArgument()}'");
							SoftphoneEngine.SelectedLine = phoneLine;
							Log.Trace($"Set line as selected line '{phoneLine.ToArgument()}'");

							_notificationHelper.ShowNotification(
								new NotificationViewModel
								{
									Text = GUI.Properties.Resources.ChangedSIPAccountMessage,
									NotificationType = Common.Models.Settings.NotificationType.Success
								});
						}
						else
						{
							_notificationHelper.ShowNotification(
								new NotificationViewModel
								{
									Text = GUI.Properties.Resources.ExistsSIPAccountMessage,
									NotificationType = Common.Models.Settings.NotificationType.Warning
								});
						}
					}
				}

				Log.Trace("Closing AccountWindow");
				accountWindow.Close();
				Log.Trace("Closed AccountWindow");
			});
		}

		/// <summary>
		/// Softphones the engine on phone call state changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event arguments.</param>
		private void SoftphoneEngineOnPhoneCallStateChanged(object sender, GEventArgs<IPhoneCall> e)
		{
			if (e != null && e.Item != null)
			{
				// Any state other than Ringing, including a call that has just been answered or has
				// ended, closes that call's pop-up.
				if (e.Item.CallState != CallState.Ringing)
				{
					Application.Current.Dispatcher.BeginInvoke(new Action(() => RemoveCallNotify(e.Item)));
				}

				// The calls list shows each call's state, so its rows are drawn again.
				Application.Current.Dispatcher.BeginInvoke(new Action(() => CollectionViewSource.GetDefaultView(SoftphoneEngine.PhoneCalls).Refresh()));
			}
		}

		/// <summary>
		/// Mutes the microphone.
		/// </summary>
		private void MuteMicrophone()
		{
			Log.Trace("Muting microphone");
			MediaHandlers.Microphone.Muted = true;
			Log.Trace("Muted microphone");

			RaisePropertyChanged(nameof(MediaHandlers));
		}

		/// <summary>
		/// Unmutes the microphone.
		/// </summary>
		private void UnmuteMicrophone()
		{
			Log.Trace("Unmuting microphone");
			MediaHandlers.Microphone.Muted = false;
			Log.Trace("Unmuted microphone");

			RaisePropertyChanged(nameof(MediaHandlers));
		}

		/// <summary>
		/// Softphones the engine on incoming call.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The GEventArgs&lt;IPhoneCall&gt; instance containing the event data.</param>
		private void SoftphoneEngineOnIncomingCall(object sender, GEventArgs<IPhoneCall> e)
		{
			// The lock with a synchronous Invoke makes incoming calls create their pop-ups one at
			// a time, so each reads the previous one's position.
			lock (locker)
			{
				Application.Current.Dispatcher.Invoke(() =>
				{
					try
					{
						Log.Trace("Creating CallNotifyWindow");
						var callNotifyWindow = new CallNotifyWindow
						{
							SIPCallerDisplay = !string.IsNullOrWhiteSpace(e.Item.DialInfo.SIPCallerID.DisplayName) ? e.Item.DialInfo.SIPCallerID.DisplayName : e.Item.DialInfo.SIPCallerID.UserName,
							SIPCallerID = e.Item.DialInfo.SIPCallerID.ToString(),
							PhoneCall = e.Item
						};
						Log.Trace("Created CallNotifyWindow");

						if (CallNotifies.Any())
						{
							Log.Trace("Loading last call notify");
							var lastCallNotify = CallNotifies.LastOrDefault();
							Log.Trace($"Loaded last call notify '{lastCallNotify.ToArgument()}'");

							if (lastCallNotify != null)
							{
								// Each new pop-up is placed 20 to the right of and 30 below the
								// last one, so the third starts 40 right and 60 down from the
								// first.
								var left = lastCallNotify.Left + 20;
								var top = lastCallNotify.Top + 30;
								Log.Trace($"Setting postion left:'{left}' top:'{top}'");
								callNotifyWindow.SetPosition(left, top);
								Log.Trace($"Setted postion left:'{left}' top:'{top}'");
							}
						}

						Log.Trace("Inserting to CallNotifies");
						CallNotifies.Add(callNotifyWindow);
						Log.Trace("Inserted to CallNotifies");

						Log.Trace("Closing CallNotifyWindow");
						callNotifyWindow.Show();
						Log.Trace("Closed CallNotifyWindow");
					}
					catch (Exception ex)
					{
						ShowException(ex);
					}
				});
			}
		}

		/// <summary>
		/// Stops the camera.
		/// </summary>
		public void StopCamera()
		{
			Log.Trace("Stoping video");
			// The screen is cleared only after the video has stopped.
			SoftphoneEngine.MediaHandlers.StopVideo();
			IsShowing = false;
			Log.Trace("Stoped video");

			ClearScreenEvent?.Invoke(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Starts the camera.
		/// </summary>
		protected virtual void StartCamera()
		{
			Log.Trace("Starting video");
			SoftphoneEngine.MediaHandlers.StartVideo();
			IsShowing = true;
			Log.Trace("Started video");
		}

		/// <summary>
		/// Windows the loaded.
		/// </summary>
		/// <param name="mainWindowMessage">The main window message.</param>
		private void WindowLoaded(Messages.MainWindowMessage mainWindowMessage)
		{
			Init();
		}

		/// <summary>
		/// Clears the dial pad.
		/// </summary>
		private void ClearDialPad()
		{
			DialNumber = string.Empty;
		}

		/// <summary>
		/// Registers the phone line.
		/// </summary>
		/// <param name="obj">The object.</param>
		private void RegisterPhoneLine(object obj)
		{
			try
			{
				// Registration is refused once exactly two lines report RegistrationSucceeded.
				// This is the line count named in the warning below.
				if (SoftphoneEngine.PhoneLines.Count(pl => pl.RegState == RegState.RegistrationSucceeded) == 2)
				{
					Log.Warn("Reached max phone lines count for this ozeki license");
					return;
				}

				IsVisibleProgressBar = true;
				SoftphoneEngine.RegisterPhoneLine();

				RaisePropertyChanged(nameof(IsRegistered));
				RaisePropertyChanged(nameof(IsNotRegistered));
			}
			catch (VoIPException ex)
			{
				Log.Error(ex);

				_notificationHelper.ShowNotification(
									new NotificationViewModel
									{
										Text = $"This line was not registered, please check your credentials again",
										NotificationType = Common.Models.Settings.NotificationType.Error
									});
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}
			finally
			{
				IsVisibleProgressBar = false;
			}
		}

		/// <summary>
		/// Unregister phone line.
		/// </summary>
		/// <param name="obj">The object.</param>
		private async void UnregisterPhoneLine(object obj)
		{
			try
			{
				IsVisibleProgressBar = true;
				// Unregistering runs on a worker thread so the UI stays responsive. The await
				// returns to the UI thread, where the registration properties are raised.
				await Task.Run(() => SoftphoneEngine.UnregisterPhoneLine());

				RaisePropertyChanged(nameof(IsRegistered));
				RaisePropertyChanged(nameof(IsNotRegistered));
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}
			finally
			{
				IsVisibleProgressBar = false;
			}
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			try
			{
				SoftphoneEngine.Dispose();
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}
		}

		/// <summary>
		/// Removes the call notify.
		/// </summary>
		/// <param name="call">The call.</param>
		private void RemoveCallNotify(IPhoneCall call)
		{
			// Only the first pop-up with a matching CallID is closed and taken out of the list.
			if (CallNotifies.Any(c => c.CallID.Equals(call.CallID)))
			{
				var callNotifyToRemove = CallNotifies.FirstOrDefault(c => c.CallID.Equals(call.CallID));

				if (callNotifyToRemove != null)
				{
					// The state handler queues this on the UI thread, where the pop-ups are added
					// too, so the list is only read and changed there.
					Application.Current.Dispatcher.Invoke(() => { callNotifyToRemove.Close(); });
					CallNotifies.Remove(callNotifyToRemove);
				}
			}
		}

		/// <summary>
		/// Shows the exception.
		/// </summary>
		/// <param name="ex">The ex.</param>
		public void ShowException(Exception ex)
		{
			Log.Error(ex);

			_notificationHelper.ShowNotification(
				new NotificationViewModel
				{
					Text = ex.Message,
					NotificationType = Common.Models.Settings.NotificationType.Error
				});
		}

		/// <summary>
		/// Gets the SIP account.
		/// </summary>
		/// <param name="accountWindow">The account window.</param>
		/// <returns></returns>
		private SIPAccount GetSIPAccount(AccountWindow accountWindow)
		{
			return new SIPAccount
			{
				DisplayName = accountWindow.DisplayName ?? string.Empty,
				UserName = accountWindow.UserName ?? string.Empty,
				RegisterName = accountWindow.UserName ?? string.Empty,
				RegisterPassword = accountWindow.Password ?? string.Empty,
				RegistrationRequired = accountWindow.RegistrationRequired,
				DomainServerHost = accountWindow.Domain,
				DomainServerPort = accountWindow.Port ?? 5060
			};
		}

		/// <summary>
		/// Registers the phonelines from settings.
		/// </summary>
		private void RegisterPhonelinesFromSettings()
		{
			// The limit is checked once before the loop, so registering several saved lines here
			// can pass two succeeded registrations. The check in RegisterPhoneLine runs again on
			// each click.
			if (SoftphoneEngine.PhoneLines.Count(pl => pl.RegState == RegState.RegistrationSucceeded) == 2)
			{
				Log.Warn("Reached max phone lines count for this ozeki license");
				return;
			}

			foreach (var sipAccount in _settingsHelper.SIPSettings.RegisteredPhoneLines)
			{
				foreach (var phoneLine in SoftphoneEngine.PhoneLines)
				{
					if (SoftphoneEngine.SIPEquals(phoneLine.SIPAccount, sipAccount))
					{
						// RegisterPhoneLine acts on SelectedLine, so the matched line has to be
						// selected before each registration. The break stops after the first match
						// for each saved account.
						SoftphoneEngine.SelectedLine = phoneLine;
						SoftphoneEngine.RegisterPhoneLine();
						break;
					}
				}
			}
		}

		/// <summary>
		/// Answers the call.
		/// </summary>
		public void AnswerCall()
		{
			try
			{
				Log.Trace("Answering call");
				SoftphoneEngine.AnswerCall();
				Log.Trace("Answered call");
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}
		}

		/// <summary>
		/// Rejects the call.
		/// </summary>
		public void RejectCall()
		{
			try
			{
				Log.Trace("Rejecting call");
				SoftphoneEngine.RejectCall();
				Log.Trace("Rejected call");
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}
		}

		/// <summary>
		/// Hangs up call.
		/// </summary>
		/// <param name="obj">The object.</param>
		private void HangUpCall(object obj)
		{
			try
			{
				Log.Trace("HangUping call");
				SoftphoneEngine.HangUpCall();
				Log.Trace("HangUped call");
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}
		}

		/// <summary>
		/// Holds call.
		/// </summary>
		/// <param name="obj">The object.</param>
		private void HoldCall(object obj)
		{
			try
			{
				Log.Trace("Holding call");
				SoftphoneEngine.HoldCall();
				Log.Trace("Holded call");
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}
		}

		/// <summary>
		/// Unholds call.
		/// </summary>
		/// <param name="obj">The object.</param>
		private void UnholdCall(object obj)
		{
			try
			{
				Log.Trace("Unholding call");
				SoftphoneEngine.UnholdCall();
				Log.Trace("Unholded call");
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}
		}

		/// <summary>
		/// Transfers the call.
		/// </summary>
		/// <param name="obj">The object.</param>
		private void TransferCall(object obj)
		{
			try
			{
				if (SoftphoneEngine.SelectedCall == null)
				{
					Log.Warn("Selected call is null when transfer call");
					return;
				}

				if (!SoftphoneEngine.SelectedCall.CallState.IsInCall())
				{
					Log.Warn("Selected call state is not in call when transfer call");
					return;
				}

				Log.Trace("Loading same domain phone calls");
				// Only calls whose line has the same domain host as the selected call are offered
				// as transfer targets.
				var sameDomainCalls = SoftphoneEngine.PhoneCalls.Where(pc => pc.PhoneLine.SIPAccount.DomainServerHost.Equals(SoftphoneEngine.SelectedCall.PhoneLine.SIPAccount.DomainServerHost));
				Log.Trace($"Loaded same domain phone calls '{sameDomainCalls.ToArgument()}'");

				Log.Trace("Creating TransferWindow");
				var transferWindow = new TransferWindow(sameDomainCalls, SoftphoneEngine.SelectedCall);
				Log.Trace("Created TransferWindow");

				Log.Trace("Showing TransferWindow");
				var result = transferWindow.ShowDialog();
				Log.Trace($"Showed TransferWindow '{result.ToArgument()}'");

				if (result != null)
				{
					if (result == true)
					{
						if (transferWindow.TransferMode == TransferMode.Blind)
						{
							Log.Trace($"Building transfer '{transferWindow.BlindTransferTarget.ToArgument()}'");
							SoftphoneEngine.BlindTransfer(transferWindow.BlindTransferTarget);
							Log.Trace($"Builded transfer '{transferWindow.BlindTransferTarget.ToArgument()}'");
						}
						else if (transferWindow.TransferMode == TransferMode.Attended &&
								 transferWindow.AttendedTransferTarget != null)
						{
							Log.Trace($"Attending transfer '{transferWindow.AttendedTransferTarget.ToArgument()}'");
							SoftphoneEngine.AttendedTransfer(transferWindow.AttendedTransferTarget);
							Log.Trace($"Attended transfer '{transferWindow.AttendedTransferTarget.ToArgument()}'");
						}
					}
				}
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}
		}

		/// <summary>
		/// Forwards the call.
		/// </summary>
		private void ForwardCall()
		{
			try
			{
				if (SoftphoneEngine.SelectedCall == null)
				{
					Log.Warn("Selected call is null when forward call");
					return;
				}

				// Forwarding is allowed only for an incoming call that is still ringing.
				if (!SoftphoneEngine.SelectedCall.IsIncoming || !SoftphoneEngine.SelectedCall.CallState.IsRinging())
				{
					Log.Warn("Selected call not incoming or not ringing when forward call");
					return;
				}

				Log.Trace("Creating ForwardWindow");
				var forwardWindow = new ForwardWindow();
				Log.Trace("Created ForwardWindow");

				Log.Trace("Showing ForwardWindow");
				var result = forwardWindow.ShowDialog();
				Log.Trace("Showed ForwardWindow");

				if (result != null)
				{
					if (result == true)
					{
						Log.Trace("Loading Target");
						var target = forwardWindow.Target;
						Log.Trace($"Loaded Target '{target.ToArgument()}'");

						Log.Trace($"Forwarding call '{target.ToArgument()}'");
						SoftphoneEngine.ForwardCall(target);
						Log.Trace($"Forwarded call '{target.ToArgument()}'");
					}
				}
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}
		}

		#region Commands

		/// <summary>
		/// Gets the button key pad click command.
		/// </summary>
		/// <value>
		/// The button key pad click command.
		/// </value>
		public ICommand ButtonKeyPadClickCommand { get; private set; }

		/// <summary>
		/// Gets the button key pad mouse up command.
		/// </summary>
		/// <value>
		/// The button key pad mouse up command.
		/// </value>
		public ICommand ButtonKeyPadMouseUpCommand { get; private set; }

		/// <summary>
		/// Gets the button key pad mouse down command.
		/// </summary>
		/// <value>
		/// The button key pad mouse down command.
		/// </value>
		public ICommand ButtonKeyPadMouseDownCommand { get; private set; }

		/// <summary>
		/// Gets the clear dial pad command.
		/// </summary>
		/// <value>
		/// The clear dial pad command.
		/// </value>
		public ICommand ClearDialPadCommand { get; private set; }

		/// <summary>
		/// Gets or sets the answer command.
		/// </summary>
		/// <value>
		/// The answer command.
		/// </value>
		public ICommand AnswerCommand { get; set; }

		/// <summary>
		/// Gets or sets the reject command.
		/// </summary>
		/// <value>
		/// The reject command.
		/// </value>
		public ICommand RejectCommand { get; set; }

		/// <summary>
		/// Gets or sets the hang up command.
		/// </summary>
		/// <value>
		/// The hang up command.
		/// </value>
		public ICommand HangUpCommand { get; set; }

		/// <summary>
		/// Gets or sets the hold command.
		/// </summary>
		/// <value>
		/// The hold command.
		/// </value>
		public ICommand HoldCommand { get; set; }

		/// <summary>
		/// Gets or sets the unhold command.
		/// </summary>
		/// <value>
		/// The unhold command.
		/// </value>
		public ICommand UnholdCommand { get; set; }

		/// <summary>
		/// Gets or sets the transfer command.
		/// </summary>
		/// <value>
		/// The transfer command.
		/// </value>
		public ICommand TransferCommand { get; set; }

		/// <summary>
		/// Gets or sets the forward command.
		/// </summary>
		/// <value>
		/// The forward command.
		/// </value>
		public ICommand ForwardCommand { get; set; }

		/// <summary>
		/// Gets or sets the register phone line command.
		/// </summary>
		/// <value>
		/// The register phone line command.
		/// </value>
		public ICommand RegisterPhoneLineCommand { get; set; }

		/// <summary>
		/// Gets or sets the unregister phone line command.
		/// </summary>
		/// <value>
		/// The unregister phone line command.
		/// </value>
		public ICommand UnregisterPhoneLineCommand { get; set; }

		/// <summary>
		/// Gets or sets the dial command.
		/// </summary>
		/// <value>
		/// The dial command.
		/// </value>
		public ICommand DialAudioCommand { get; set; }

		/// <summary>
		/// Gets or sets the dial video command.
		/// </summary>
		/// <value>
		/// The dial video command.
		/// </value>
		public ICommand DialVideoCommand { get; set; }

		/// <summary>
		/// Gets or sets the dial ip.
		/// </summary>
		/// <value>
		/// The dial ip.
		/// </value>
		public ICommand DialIPCommand { get; set; }

		/// <summary>
		/// Gets or sets the start camera command.
		/// </summary>
		/// <value>
		/// The start camera command.
		/// </value>
		public ICommand StartCameraCommand { get; set; }

		/// <summary>
		/// Gets or sets the stop camera command.
		/// </summary>
		/// <value>
		/// The stop camera command.
		/// </value>
		public ICommand StopCameraCommand { get; set; }

		/// <summary>
		/// Gets or sets the mute microphone command.
		/// </summary>
		/// <value>
		/// The mute microphone command.
		/// </value>
		public ICommand MuteMicrophoneCommand { get; set; }

		/// <summary>
		/// Gets or sets the unmute microphone command.
		/// </summary>
		/// <value>
		/// The unmute microphone command.
		/// </value>
		public ICommand UnmuteMicrophoneCommand { get; set; }

		/// <summary>
		/// Gets or sets the add SIP account command.
		/// </summary>
		/// <value>
		/// The add SIP account command.
		/// </value>
		public ICommand AddSIPAccountCommand { get; set; }

		/// <summary>
		/// Gets or sets the edit SIP account command.
		/// </summary>
		/// <value>
		/// The edit SIP account command.
		/// </value>
		public ICommand EditSIPAccountCommand { get; set; }

		/// <summary>
		/// Gets or sets the remove SIP account command.
		/// </summary>
		/// <value>
		/// The remove SIP account command.
		/// </value>
		public ICommand RemoveSIPAccountCommand { get; set; }

		#endregion

		/// <summary>
		/// Inits the phone lines.
		/// </summary>
		private async Task InitPhoneLines()
		{
			try
			{
				if (!Common.Models.User.CurrentUser.IsLoggedIn)
				{
					return;
				}

				// ConfigureAwait(false) lets the rest of this method continue off the UI thread,
				// which is why the finally block marshals the progress-bar reset through the
				// dispatcher.
				var phoneLineModels = (await _phoneHelper.GetPhonesListAsync().ConfigureAwait(false)).ToList();

				if (!phoneLineModels.Any())
				{
					return;
				}

				var sipHost = _settingsHelper.GetSIPDomain();
				if (string.IsNullOrEmpty(sipHost))
					sipHost = new Uri(_settingsHelper.GetUserSettings().ServerUrl).Host;

				foreach (var phoneLineModel in phoneLineModels)
				{
					// Lines with no password are skipped and never added.
					if (!string.IsNullOrEmpty(phoneLineModel.Password))
					{
						var sipAccount = new SIPAccount
						{
							DisplayName = phoneLineModel.Display ?? string.Empty,
							UserName = phoneLineModel.Name ?? string.Empty,
							RegisterName = phoneLineModel.Name ?? string.Empty,
							RegisterPassword = phoneLineModel.Password ?? string.Empty,
							RegistrationRequired = true,
							DomainServerHost = sipHost
						};

						// ContainsTelephoneLine keeps the server list from adding a duplicate, and
						// the loop below keeps a saved hand-added account from duplicating a
						// server line. If the two match, the line counts as a server line and is
						// not added to ManuallyAddedPhoneLines.
						if (!ContainsTelephoneLine(sipAccount))
						{
							SoftphoneEngine.AddPhoneLine(sipAccount);
						}
					}
				}

				foreach (var sipAccount in _settingsHelper.SIPSettings.ManuallyAddedPhoneLines)
				{
					if (!ContainsTelephoneLine(sipAccount))
					{
						var phoneLine = SoftphoneEngine.AddPhoneLine(sipAccount);
						SoftphoneEngine.ManuallyAddedPhoneLines.Add(phoneLine);
					}
				}

				// This runs after both the server lines and the hand-added lines are in
				// PhoneLines, because it matches saved accounts against that list with SIPEquals
				// and a line not yet added would be skipped.
				RegisterPhonelinesFromSettings();

				if (_settingsHelper.SIPSettings.SelectedSIPAccount != null)
				{
					// A saved selection with no matching line sets SelectedLine to null; the
					// first-line fallback below runs only when nothing was saved.
					SoftphoneEngine.SelectedLine =
						SoftphoneEngine
						.PhoneLines
						.FirstOrDefault(pl => SoftphoneEngine.SIPEquals(pl.SIPAccount, _settingsHelper.SIPSettings.SelectedSIPAccount));
				}
				else if (SoftphoneEngine.PhoneLines.Any())
				{
					SoftphoneEngine.SelectedLine = SoftphoneEngine.PhoneLines.FirstOrDefault();
				}
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}
			finally
			{
				Application.Current.Dispatcher.Invoke(() =>
				{
					IsVisibleProgressBar = false;
				});

				// Network settings are enabled again whether loading returned early, failed or
				// finished.
				CommonServiceLocator.ServiceLocator.Current.GetInstance<SettingsViewModel>(ViewModelLocator.CurrentKey).IsNetworkSettingsEnabled = true;
			}
		}

		/// <summary>
		/// Contains the line.
		/// </summary>
		/// <param name="sipAccount">The SIP account.</param>
		/// <returns></returns>
		private bool ContainsTelephoneLine(SIPAccount sipAccount)
		{
			return SoftphoneEngine.PhoneLines.Any(phoneLine => SoftphoneEngine.SIPEquals(phoneLine.SIPAccount, sipAccount));
		}

		/// <summary>
		/// Buttons the key pad click.
		/// </summary>
		/// <param name="text">The text.</param>
		private void ButtonKeyPadClick(object text)
		{
			// Digits are added to the number only while no call is selected. During a call a key
			// press only sends its tone through mouse down and up.
			if (SoftphoneEngine.SelectedCall == null)
			{
				DialNumber += text.ToString();
			}
		}

		/// <summary>
		/// Buttons the key pad mouse down.
		/// </summary>
		/// <param name="text">The text.</param>
		private void ButtonKeyPadMouseDown(object text)
		{
			// A key's place in "0123456789*#" is its DTMF event: the digits, then DtmfStar and
			// DtmfHashMark, so "*" and "#" send their tones too.
			var signal = "0123456789*#".IndexOf(text.ToString(), StringComparison.Ordinal);
			if (signal >= 0)
			{
				SoftphoneEngine.StartDtmfSignal(signal);
			}
		}

		/// <summary>
		/// Buttons the key pad mouse up.
		/// </summary>
		/// <param name="text">The text.</param>
		private void ButtonKeyPadMouseUp(object text)
		{
			var signal = "0123456789*#".IndexOf(text.ToString(), StringComparison.Ordinal);
			if (signal >= 0)
			{
				SoftphoneEngine.StopDtmfSignal(signal);
			}
		}

		/// <summary>
		/// Dials the audio.
		/// </summary>
		/// <param name="obj">The object.</param>
		private void DialAudio(object obj)
		{
			Dial(CallType.Audio);
		}

		/// <summary>
		/// Dials the video.
		/// </summary>
		/// <param name="obj">The object.</param>
		private void DialVideo(object obj)
		{
			Dial(CallType.AudioVideo);
		}

		/// <summary>
		/// Dials the ip.
		/// </summary>
		/// <param name="obj">The object.</param>
		private void DialPadIP(object obj)
		{
			Dial(CallType.Audio, true);
		}

		/// <summary>
		/// Dials the specified call type.
		/// </summary>
		/// <param name="callType">Type of the call.</param>
		/// <param name="dialIP">if set to <c>true</c> [dial ip].</param>
		private void Dial(CallType callType, bool dialIP = false)
		{
			// With no selected line, dialing returns without a message and the number is kept.
			if (SoftphoneEngine.SelectedLine == null)
			{
				return;
			}

			if (!SoftphoneEngine.SelectedLine.RegState.IsRegistered())
			{
				_notificationHelper.ShowNotification(
						new NotificationViewModel
						{
							Text = "Cannot start calls while the selected line is not registered.",
							NotificationType = Common.Models.Settings.NotificationType.Warning
						});
				return;
			}

			try
			{
				if (dialIP)
				{
					SoftphoneEngine.DialIP(DialNumber, callType);
				}
				else
				{
					SoftphoneEngine.Dial(DialNumber, callType);
				}
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}

			// The number is cleared even when dialing throws.
			DialNumber = string.Empty;
		}
	}
}
