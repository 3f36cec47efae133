using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Common.Annotations;
using Ozeki.Common;
using Ozeki.Network;
using Ozeki.VoIP;

namespace Common.Models.Settings
{
    /// <summary>
    /// This class contains the configurable settings of the softphone.
    /// </summary>
    public class SIPSettingsModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Used for notifying the UI.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only IsVideoEnabled and AutoDetectNat raise PropertyChanged; changes to every other
        /// property reach the UI only if it rereads them.
        /// </summary>
        private bool _isVideoEnabled;

        private bool _autoDetectNat;

        public SIPSettingsModel()
        {
            AutoDetectNat = true;
            CodecSettings = new CodecSettingsModel();
            NatTraversalMethod = NatTraversalMethod.STUN;
            TransportType = TransportType.Udp;
            SRTPMode = SRTPMode.None;
            KeepAliveMode = KeepAliveMode.SIP;
            STUNServerAddress = string.Empty;
            // No range check is applied, so zero or negative intervals are stored as given.
            KeepAliveInterval = 60;

            // The collections start empty rather than null, but their setters accept null.
            RegisteredPhoneLines = new List<SIPAccount>();
            ManuallyAddedPhoneLines = new List<SIPAccount>();

            PredefinedNumbers = new List<PredefinedValueModel>();
            PredefinedPrefixes = new List<PredefinedValueModel>();
        }

        /// <summary>
        /// Gets or sets how the media data will be transported.
        /// </summary>
        public TransportType TransportType { get; set; }

        public SRTPMode SRTPMode { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="NatTraversalMethod"/> of the softphone.
        /// </summary>
        public NatTraversalMethod NatTraversalMethod { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="KeepAliveMode"/>.
        /// </summary>
        public KeepAliveMode KeepAliveMode { get; set; }

        /// <summary>
        /// Determines either the Nat IP should detected automatically, or
        /// manually by specifying the address.
        /// </summary>
        public bool AutoDetectNat
        {
            get
            {
                return _autoDetectNat;
            }
            set
            {
                _autoDetectNat = value;
                // The property name is filled in by CallerMemberName, so the notification follows
                // any rename of the property.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Determines whether video call is enabled.
        /// </summary>
        public bool IsVideoEnabled
        {
            get
            {
                return _isVideoEnabled;
            }
            set
            {
                _isVideoEnabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the STUN server's address.
        /// </summary>
        public string STUNServerAddress { get; set; }
        /// <summary>
        /// Unlike STUNServerAddress, this starts as null.
        /// </summary>
        public string Supervisor { get; set; }

        /// <summary>
        /// Gets or sets the KeepAlive Interval.
        /// </summary>
        public int KeepAliveInterval { get; set; }
        public CodecSettingsModel CodecSettings { get; set; }
        public IEnumerable<SIPAccount> RegisteredPhoneLines { get; set; }
        public IEnumerable<SIPAccount> ManuallyAddedPhoneLines { get; set; }

        public List<PredefinedValueModel> PredefinedNumbers { get; set; }
        public List<PredefinedValueModel> PredefinedPrefixes { get; set; }
        /// <summary>
        /// Stays null until assigned and is not checked to belong to either phone-line collection.
        /// </summary>
        public SIPAccount SelectedSIPAccount { get; set; }

        /// <summary>
        /// Used to notify the UI about the changes.
        /// </summary>
        /// <param name="propertyName"></param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscriber the event is null and nothing is raised, so setting a property
            // during construction, before the UI subscribes, notifies no one.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
