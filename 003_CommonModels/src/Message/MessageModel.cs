using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Common.Annotations;
using Common.Extensions;
using Common.Models.Mailbox;
using RestSharp.Deserializers;
using MessageFolders = Common.Enums.MessageFolders;

// ReSharper disable InconsistentNaming

namespace Common.Models.Message
{
    /// <summary>
    ///     Message model
    /// </summary>
    public class MessageModel : INotifyPropertyChanged
    {
        /// <summary>
        ///     Full path to the message
        /// </summary>
        private string _fullPath;
        /// <summary>
        ///     flag if a message is puased
        /// </summary>
        private bool _isPaused;
        /// <summary>
        ///     flag if a message is playing
        /// </summary>
        private bool _isPlay;
        /// <summary>
        ///     Flag if a message has been read
        /// </summary>
        private bool _isRead;

        /// <summary>
        ///     Called
        /// </summary>
        [DeserializeAs(Name = "called")]
        public string Called { get; set; }

        /// <summary>
        ///     Caller ID
        /// </summary>
        [DeserializeAs(Name = "callerid")]
        public string Callerid { get; set; }

        /// <summary>
        ///     Caller Name
        /// </summary>
        [DeserializeAs(Name = "callername")]
        public string CallerName { get; set; }

        /// <summary>
        ///     Create a uri to the file and returns the full path
        /// </summary>
        public Uri DataSource
        {
            get
            {
                // Faxes and blank or whitespace paths give null instead of an address, so a fax is
                // never handed to the player.
                if (!string.IsNullOrWhiteSpace(FullPath) && !IsFax)
                {
                    // The Uri(string) constructor throws UriFormatException on a relative or badly
                    // formed string, so FullPath has to be an absolute path or URL.
                    return new Uri(FullPath);
                }
                return null;
            }
        }

        /// <summary>
        ///     Date word
        /// </summary>
        public string DateTime => Time.ToDateTime().ToString("g");

        /// <summary>
        ///     Caller with a default from unknown if it is empty
        /// </summary>
        public string DisplayCallerName
        {
            get
            {
                // Only null or empty falls back; a whitespace-only name is returned as it is.
                if (!string.IsNullOrEmpty(CallerName))
                    return CallerName;
                return "Unknown";
            }
        }

        /// <summary>
        ///     Length of the mpm
        /// </summary>
        [DeserializeAs(Name = "duration")]
        public string Duration { get; set; }

        /// <summary>
        ///     Extension
        /// </summary>
        [DeserializeAs(Name = "extension")]
        public string Extension { get; set; }

        /// <summary>
        ///     Folder
        /// </summary>
        public MessageFolders Folder { get; set; }

        /// <summary>
        ///     Full Path
        /// </summary>
        public string FullPath
        {
            get { return _fullPath; }
            set
            {
                _fullPath = value;
                // The change is announced under DataSource because that value is built from
                // FullPath, so bound players re-read the file address.
                OnPropertyChanged("DataSource");
            }
        }

        /// <summary>
        ///     Is the type fax
        /// </summary>
        public bool IsFax => Type == "fax";

        /// <summary>
        ///     Property path for not Read (easier to bind to)
        /// </summary>
        public bool IsNotRead => !_isRead;

        /// <summary>
        ///     Paused
        /// </summary>
        public bool IsPaused
        {
            get { return _isPaused; }
            set
            {
                // Every set raises the event, even when the value is unchanged, and nothing here
                // clears IsPlay when pausing.
                _isPaused = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     Is playing?
        /// </summary>
        public bool IsPlay
        {
            get { return _isPlay; }
            set
            {
                // IsPlay and IsPaused are kept apart; setting one leaves the other as it was.
                _isPlay = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     Has the message been read yet
        /// </summary>
        public bool IsRead
        {
            get { return _isRead; }
            set
            {
                _isRead = value;
                OnPropertyChanged();
                // IsNotRead has no setter and is worked out from _isRead, so this is the only
                // place its change gets announced.
                OnPropertyChanged("IsNotRead");
            }
        }

        /// <summary>
        ///     Is it voicemail
        /// </summary>
        public bool IsVoicemail => Type == "voicemail";

        /// <summary>
        ///     Mailbox object
        /// </summary>
        public MailboxModel MailboxObj { get; set; }

        /// <summary>
        ///     Name
        /// </summary>
        [DeserializeAs(Name = "name")]
        public string Name { get; set; }

        /// <summary>
        ///     Pages
        /// </summary>
        [DeserializeAs(Name = "pages")]
        public int Pages { get; set; }

        /// <summary>
        ///     Path
        /// </summary>
        [DeserializeAs(Name = "path")]
        public string Path { get; set; }

        /// <summary>
        ///     Id
        /// </summary>
        [DeserializeAs(Name = "pid")]
        public string PID { get; set; }

        /// <summary>
        ///     Time
        /// </summary>
        [DeserializeAs(Name = "time")]
        public long Time { get; set; }

        /// <summary>
        ///     Type
        /// </summary>
        [DeserializeAs(Name = "type")]
        public string Type { get; set; }

        /// <summary>
        ///     Unique Id
        /// </summary>
        [DeserializeAs(Name = "uniqueid")]
        public string Uniqueid { get; set; }

        /// <summary>
        ///     On a property change do this
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     On a property change
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is read once into a local so a subscriber removed between the check and
            // the call cannot leave a null to invoke.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
