namespace BLL.Concrete
{
    using Abstract;
    using Autofac;
    using Common.Concrete;
    using Common.Enums;
    using Common.Models.Call;
    using Common.Models.Settings;
    using NLog;
    using Ozeki.Common;
    using Ozeki.Network;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net;
    using TransportType = Ozeki.Network.TransportType;

    /// <summary>
    /// Settings migration.
    /// </summary>
    public class SettingsMigration_1483933748 : SettingsMigration
    {
        /// <summary>
        /// Instance of logger.
        /// </summary>
        protected static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        #region Methods

        /// <summary>
        /// Validate migration and return migrate is need it or no.
        /// </summary>
        public override bool ShouldMigrate()
        {
            // The check only tests whether the settings file parses in the old layout; it returns
            // true when the read does not throw.
            using (var scope = IoC.Instance.BeginLifetimeScope())
            {
                try
                {
                    // A missing or empty file gives default without throwing, so ShouldMigrate is
                    // also true when there are no settings.
                    scope.Resolve<IFileStorageHelper>().ReadData<IEnumerable<UserSettingsModel>>(AppSettings.AppSettingsFileName);
                    return true;
                }
                catch (Exception)
                {
                    // A parse failure is taken to mean the file is already in the new layout or
                    // unreadable, so migration is skipped.
                    return false;
                }
            }
        }

        /// <summary/>
        public override void Migrate()
        {
            Logger.Trace($"Reading settings from \'{AppSettings.AppSettingsFileName}\'");
            IEnumerable<UserSettingsModel> userSettings = ReadSettings();
            // A null result means the file was missing or empty, so nothing is written.
            if (userSettings == null)
            {
                Logger.Warn($"Settings from \'{AppSettings.AppSettingsFileName}\' is null");
                return;
            }

            // Count() enumerates the settings once only for this log line.
            Logger.Trace($"Read {userSettings.Count()} settings from \'{AppSettings.AppSettingsFileName}\'");

            Logger.Trace($"Migrating settings");
            var result = MigrateUserSettings(userSettings);
            Logger.Trace($"Migrated settings");

            Logger.Trace($"Writing settings to \'{AppSettings.AppSettingsFileName}\'");
            // The whole file is overwritten in the new layout, so after this ShouldMigrate is
            // expected to fail to parse it and return false.
            WriteSettings(result);
            Logger.Trace($"Write settings to \'{AppSettings.AppSettingsFileName}\'");
        }

        /// <summary>
        /// Write settings.
        /// </summary>
        /// <param name="settings">Settings.</param>
        protected virtual void WriteSettings(IEnumerable<Common.Models.Settings.UserSettingsModel> settings)
        {
            // The new settings model is serialised with the same JSON settings used for reading.
            IoC.Instance.Resolve<IFileStorageHelper>().WriteData(AppSettings.AppSettingsFileName, settings);
        }

        /// <summary>
        /// Read settings.
        /// </summary>
        protected virtual IEnumerable<UserSettingsModel> ReadSettings()
        {
            // The file is read with the nested old-layout model, whose constructors supply
            // defaults for properties the JSON leaves out.
            return IoC.Instance.Resolve<IFileStorageHelper>().ReadData<IEnumerable<UserSettingsModel>>(AppSettings.AppSettingsFileName);
        }

        /// <summary>
        /// Migrate user settings.
        /// </summary>
        /// <param name="settings">Settings.</param>
        protected virtual IEnumerable<Common.Models.Settings.UserSettingsModel> MigrateUserSettings(IEnumerable<UserSettingsModel> settings)
        {
            // ToArray forces every conversion now, so an exception for one user happens before
            // anything is written.
            return settings.Select(MigrateUserSetting).ToArray();
        }

        /// <summary>
        /// Migrate user settings.
        /// </summary>
        /// <param name="setting">Setting.</param>
        protected virtual Common.Models.Settings.UserSettingsModel MigrateUserSetting(UserSettingsModel setting)
        {
            // Only the listed fields carry over; TransportType, VisibilitySettings and
            // ReadMessageFolder from the old layout are dropped.
            var result = new Common.Models.Settings.UserSettingsModel
            {
                Username = setting.Username,
                CallFilterList = setting.CallFilterList,
                IsMoveListenedVoicemails = setting.IsMoveListenedVoicemails,
                CallHistorySettings = new CallHistorySettingsModel
                {
                    DefaultSortColumnName = setting.CallHistorySettings.DefaultSortColumnName
                },
                NotificationSettings = new Common.Models.Settings.NotificationSettingsModel
                {
                    IsShowErrorNotifications = setting.NotificationSettings.IsShowErrorNotifications,
                    IsShowInfoNotifications = setting.NotificationSettings.IsShowInfoNotifications,
                    IsShowNotifications = setting.NotificationSettings.IsShowNotifications,
                    IsShowWarningNotifications = setting.NotificationSettings.IsShowWarningNotifications
                },
                SIPSettings = new Common.Models.Settings.SIPSettingsModel
                {
                    AutoDetectNat = setting.SIPSettings.AutoDetectNat,
                    CodecSettings = setting.SIPSettings.CodecSettings,
                    IsVideoEnabled = setting.SIPSettings.IsVideoEnabled,
                    ManuallyAddedPhoneLines = setting.SIPSettings.ManuallyAddedPhoneLines,
                    NatTraversalMethod = setting.SIPSettings.NatTraversalMethod,
                    RegisteredPhoneLines = setting.SIPSettings.RegisteredPhoneLines,
                    SRTPMode = setting.SIPSettings.SRTPMode,
                    STUNServerAddress = setting.SIPSettings.STUNServerAddress,
                    SelectedSIPAccount = setting.SIPSettings.SelectedSIPAccount
                },
                WindowSettings = new Common.Models.Settings.WindowSettingsModel
                {
                    Width = setting.WindowSettings.Width,
                    Height = setting.WindowSettings.Height,
                    Top = setting.WindowSettings.Top,
                    Left = setting.WindowSettings.Left,
                    IsMaximized = setting.WindowSettings.IsMaximized
                },
                LayoutSettings = new Common.Models.Settings.LayoutSettingsModel
                {
                    LayoutSettingsList = setting.LayoutSettings.LayoutSettingsList.Select(x => new Common.Models.Settings.LayoutModel
                    {
                        Type = x.Key,
                        IsPin = x.Value.IsPin,
                        IsVisible = x.Value.IsVisible,
                        Height = x.Value.Height,
                        Width = x.Value.Width,
                        Name = x.Key.ToString(),
                        Color = setting.ColorSettings.Colors.TryGetValue(x.Key, out var color) ? color : null,
                    }).ToList()
                },
            };
            return result;
        }
        #endregion //Methods

        #region Classes

        /// <summary>
        /// This mirrors the old settings layout for deserialisation only; its name shadows the
        /// Common model, so new-layout types are fully qualified.
        /// </summary>
        protected class UserSettingsModel
        {
            #region Constructors

            /// <summary>
            /// Create a new instance of <see cref="UserSettingsModel"/>.
            /// </summary>
            public UserSettingsModel()
            {
                // Each sub-object is given a default so that sections missing in old files do not
                // become null during migration.
                WindowSettings = new WindowSettingsModel();
                ColorSettings = new ColorSettingsModel();
                NotificationSettings = new NotificationSettingsModel();
                CallFilterList = new ObservableCollection<CallFilterModel>();
                LayoutSettings = new LayoutSettingsModel();
                VisibilitySettings = new VisibilitySettingsModel();
                SIPSettings = new SIPSettingsModel();
                CallHistorySettings = new CallHistorySettingsModel();
            }

            #endregion //Constructors

            #region Properties

            /// <summary>
            /// Call filter list.
            /// </summary>
            public ObservableCollection<CallFilterModel> CallFilterList { get; set; }

            /// <summary>
            /// Username.
            /// </summary>
            public string Username { get; set; }

            /// <summary>
            /// Window setting.
            /// </summary>
            public WindowSettingsModel WindowSettings { get; set; }

            /// <summary>
            /// Color settings.
            /// </summary>
            public ColorSettingsModel ColorSettings { get; set; }

            /// <summary>
            /// Visibility settings.
            /// </summary>
            public VisibilitySettingsModel VisibilitySettings { get; set; }

            /// <summary>
            /// Notification settings.
            /// </summary>
            public NotificationSettingsModel NotificationSettings { get; set; }

            /// <summary>
            /// Layout settings.
            /// </summary>
            public LayoutSettingsModel LayoutSettings { get; set; }

            /// <summary>
            /// SIP login settings.
            /// </summary>
            public SIPSettingsModel SIPSettings { get; set; }

            /// <summary>
            /// Call history settings.
            /// </summary>
            public CallHistorySettingsModel CallHistorySettings { get; set; }

            /// <summary>
            /// Set in true if need move listened voicemails to folder 'Listened'.
            /// </summary>
            public bool IsMoveListenedVoicemails { get; set; }

            /// <summary>
            /// Default active folder.
            /// </summary>
            public MessageFolders ReadMessageFolder { get; set; }
            #endregion //Properties

            #region Classes

            /// <summary>
            /// Window settings.
            /// </summary>
            public class WindowSettingsModel
            {
                /// <summary>
                /// Get or set window width.
                /// </summary>
                public int? Width { get; set; }

                /// <summary>
                /// Get or set window height.
                /// </summary>
                public int? Height { get; set; }

                /// <summary>
                /// Get or set window offset from left border.
                /// </summary>
                public int? Left { get; set; }

                /// <summary>
                /// Get or set window offset from top border.
                /// </summary>
                public int? Top { get; set; }

                /// <summary/>
                public bool IsAllValuesSet => Width != null && Height != null && Left != null && Top != null;
                /// <summary>
                /// Get or set if window is maximized during last session.
                /// </summary>
                public bool IsMaximized { get; set; }
            }

            /// <summary>
            /// Color settings.
            /// </summary>
            public class ColorSettingsModel
            {
                #region Constructors

                /// <summary>
                /// Create a new instance of <see cref="ColorSettingsModel"/>.
                /// </summary>
                public ColorSettingsModel()
                {
                    Colors = new Dictionary<ControlPanelElement, string>();
                }

                #endregion //Constructors

                #region Properties

                /// <summary>
                /// Ctrl panel element's color collection.
                /// </summary>
                public Dictionary<ControlPanelElement, string> Colors { get; set; }
                #endregion //Properties
            }

            /// <summary>
            /// Notification settings.
            /// </summary>
            public class NotificationSettingsModel
            {
                /// <summary>
                /// Show application messages to user.
                /// </summary>
                public bool IsShowNotifications { get; set; }

                /// <summary>
                /// Show information messages to user.
                /// </summary>
                public bool IsShowInfoNotifications { get; set; }

                /// <summary>
                /// Show error messages to user.
                /// </summary>
                public bool IsShowErrorNotifications { get; set; }

                /// <summary>
                /// Show warnings messages to user.
                /// </summary>
                public bool IsShowWarningNotifications { get; set; }
            }

            /// <summary>
            /// Layout settings.
            /// </summary>
            public class LayoutSettingsModel
            {
                #region Constructors

                /// <summary>
                /// Create a new instance of <see cref="LayoutSettingsModel"/>.
                /// </summary>
                public LayoutSettingsModel()
                {
                    // Old layout keyed layout entries by panel element; migration flattens them
                    // into a list of LayoutModel.
                    LayoutSettingsList = new Dictionary<ControlPanelElement, Common.Models.Settings.LayoutModel>();
                }

                #endregion //Constructors

                #region Properties

                /// <summary>
                /// Application element's collection.
                /// </summary>
                public Dictionary<ControlPanelElement, Common.Models.Settings.LayoutModel> LayoutSettingsList { get; set; }

                #endregion //Properties
            }

            /// <summary>
            /// SIP login settings.
            /// </summary>
            public class SIPSettingsModel
            {
                #region Constructors

                /// <summary>
                /// Create a new instance of <see cref="SIPSettingsModel"/>.
                /// </summary>
                public SIPSettingsModel()
                {
                    // These defaults apply only when the old file lacks a value, since JSON
                    // overwrites any value it contains.
                    AutoDetectNat = true;
                    CodecSettings = new CodecSettingsModel();
                    NatTraversalMethod = NatTraversalMethod.STUN;
                    TransportType = TransportType.Udp;
                    SRTPMode = SRTPMode.None;
                    STUNServerAddress = string.Empty;
                    RegisteredPhoneLines = new List<Ozeki.VoIP.SIPAccount>();
                    ManuallyAddedPhoneLines = new List<Ozeki.VoIP.SIPAccount>();
                }

                #endregion //Constructors

                #region Properties

                /// <summary>
                /// Transport type.
                /// </summary>
                public TransportType TransportType { get; set; }

                /// <summary>
                /// Mode of SRTP.
                /// Switch the usage of encryption by SRTP (Secure RTP) (if supported by the other peer).
                /// </summary>
                public SRTPMode SRTPMode { get; set; }

                /// <summary>
                /// When true detects the configuration of NAT routers.
                /// </summary>
                public bool AutoDetectNat { get; set; }

                /// <summary>
                /// Gets or sets the NAT traversal method.
                /// </summary>
                public NatTraversalMethod NatTraversalMethod { get; set; }

                /// <summary>
                /// Gets or sets the STUN server address.
                /// </summary>
                public string STUNServerAddress { get; set; }

                /// <summary>
                /// Whether video is enabled.
                /// </summary>
                public bool IsVideoEnabled { get; set; }

                /// <summary>
                /// Codec settings.
                /// </summary>
                public CodecSettingsModel CodecSettings { get; set; }

                /// <summary>
                /// Registered phone lines.
                /// </summary>
                public IEnumerable<Ozeki.VoIP.SIPAccount> RegisteredPhoneLines { get; set; }

                /// <summary>
                /// Manually added phone lines.
                /// </summary>
                public IEnumerable<Ozeki.VoIP.SIPAccount> ManuallyAddedPhoneLines { get; set; }

                /// <summary>
                /// Selected SIPAccount.
                /// </summary>
                public Ozeki.VoIP.SIPAccount SelectedSIPAccount { get; set; }

                #endregion //Properties
            }

            /// <summary>
            /// Call history settings.
            /// </summary>
            public class CallHistorySettingsModel
            {
                /// <summary>
                /// Name of default sort column.
                /// </summary>
                public string DefaultSortColumnName { get; set; }
            }

            /// <summary>
            /// Visibility settings.
            /// </summary>
            public class VisibilitySettingsModel
            {
                #region Constructors

                /// <summary>
                /// Create a new instance of <see cref="VisibilitySettingsModel"/>.
                /// </summary>
                public VisibilitySettingsModel()
                {
                    IsCallsDisplay = true;
                    IsPhoneLinesDisplay = true;
                }

                #endregion //Constructors

                #region Properties

                /// <summary>
                /// Indicate is Calls are displayed.
                /// </summary>
                public bool IsCallsDisplay { get; set; }

                /// <summary>
                /// Indicate user can enter any number.
                /// </summary>
                public bool IsAnyNumberDisplay { get; set; }

                /// <summary>
                /// Indicate phone lines are displayed.
                /// </summary>
                public bool IsPhoneLinesDisplay { get; set; }

                /// <summary>
                /// Indicate SIP address are displayed.
                /// </summary>
                public bool IsSIPAddressDisplay { get; set; }

                /// <summary>
                /// Indicate feature codes are displayed.
                /// </summary>
                public bool IsFeatureCodeDisplay { get; set; }

                /// <summary>
                /// Indicate conferences are displayed.
                /// </summary>
                public bool IsConferenceDisplay { get; set; }

                /// <summary>
                /// Indicate voicemails are displayed.
                /// </summary>
                public bool IsMailboxDisplay { get; set; }

                /// <summary>
                /// Indicate user can enter any number for audio broadcast.
                /// </summary>
                public bool IsNumberDisplay { get; set; }

                /// <summary>
                /// Indicate listening groups are displayed.
                /// </summary>
                public bool IsPageGroupDisplay { get; set; }

                /// <summary>
                /// Indicate patterns are displayed.
                /// </summary>
                public bool IsPatternMenuDisplay { get; set; }

                /// <summary>
                /// Indicate call queues are displayed.
                /// </summary>
                public bool IsQueueDisplay { get; set; }

                /// <summary>
                /// Indicate unlimited direct access numbers are displayed.
                /// </summary>
                public bool IsUnlimitedAccessDisplay { get; set; }

                /// <summary>
                /// Indicate IVRs are displayed.
                /// </summary>
                public bool IsIVRDisplay { get; set; }

                /// <summary>
                /// Indicate huntgroups are displayed.
                /// </summary>
                public bool IsHuntGroupDisplay { get; set; }

                /// <summary>
                /// Indicate plugins are displayed.
                /// </summary>
                public bool IsPluginDisplay { get; set; }

                #endregion //Properties
            }

            #endregion //Classes
        }

        #endregion //Classes
    }
}
