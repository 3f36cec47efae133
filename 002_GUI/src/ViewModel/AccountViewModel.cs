/*
 * Holds the settings of one SIP account as bindable properties, and every setter raises a change
 * notification for its own property. The constructor starts all text fields as empty strings
 * rather than null and turns registration on. Port is the one field that keeps an unset state: it
 * stores null but reads back as 5060, the usual SIP port.
 */
using GalaSoft.MvvmLight;

namespace GUI.ViewModel
{
    public class AccountViewModel : ViewModelBase
    {
        private string _displayName;
        private string _userName;
        private string _registerName;
        private string _password;
        private string _domain;
        private string _outboundProxy;
        private bool _registrationRequired;
        /// <summary>
        /// Null means no port was entered; the Port getter turns this into 5060.
        /// </summary>
        private int? _port;

        public string DisplayName
        {
            get => _displayName;
            set
            {
                _displayName = value;
                RaisePropertyChanged(nameof(DisplayName));
            }
        }

        public string UserName
        {
            get => _userName;
            set
            {
                _userName = value;
                RaisePropertyChanged(nameof(UserName));
            }
        }

        public string RegisterName
        {
            get => _registerName;
            set
            {
                _registerName = value;
                RaisePropertyChanged(nameof(RegisterName));
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                RaisePropertyChanged(nameof(Password));
            }
        }

        public string Domain
        {
            get => _domain;
            set
            {
                _domain = value;
                RaisePropertyChanged(nameof(Domain));
            }
        }

        /// <summary>
        /// The getter never returns null. Writing null stores null and raises the notification, and
        /// the property then reads 5060 again.
        /// </summary>
        public int? Port
        {
            get => _port ?? 5060;
            set
            {
                _port = value;
                RaisePropertyChanged(nameof(Port));
            }
        }

        public string OutboundProxy
        {
            get => _outboundProxy;
            set
            {
                _outboundProxy = value;
                RaisePropertyChanged(nameof(OutboundProxy));
            }
        }

        public bool RegistrationRequired
        {
            get => _registrationRequired;
            set
            {
                _registrationRequired = value;
                RaisePropertyChanged(nameof(RegistrationRequired));
            }
        }

        /// <summary>
        /// The setters run here, so each one raises a notification even though the object is new.
        /// _port is left null, so Port starts out reading 5060.
        /// </summary>
        public AccountViewModel()
        {
            DisplayName = string.Empty;
            UserName = string.Empty;
            RegisterName = string.Empty;
            Password = string.Empty;
            Domain = string.Empty;
            OutboundProxy = string.Empty;
            RegistrationRequired = true;
        }
    }
}
