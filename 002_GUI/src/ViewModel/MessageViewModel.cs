using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Autofac;
using BLL.Abstract;
using Common.Concrete;
using Common.Enums;
using Common.Models.Mailbox;
using Common.Models.Message;
using Common.Models.Settings;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GUI.Helpers;
using GUI.Messages;
using GUI.ViewModel.Abstract;
using GUI.Windows;
using NLog;

namespace GUI.ViewModel
{
    /// <summary>
    /// Voicemail tab: the user's mailboxes and folders, the messages of the chosen folder, and
    /// playing, copying, moving and deleting them. The view (Views/Message) plays the local file of
    /// CurrentPlaying and obeys PlayRequested, PauseRequested and StopRequested.
    /// </summary>
    public class MessageViewModel : ViewModelBase, IViewModelBase
    {
        #region Fields

        protected static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        private readonly IMessageHelper _messageHelper;
        private readonly IMailboxHelper _mailboxHelper;
        private readonly IStoredDataHelper _storedDataHelper;
        private readonly ISettingsHelper _settingsHelper;

        private IEnumerable<MailboxModel> _mailboxes;
        private MailboxModel _selectedMailbox;
        private MessageFolders _selectedFolder;
        private MessageModel _selectedMessage;
        private MessageModel _currentPlaying;
        private bool _isVisibleProgressBar;

        #endregion

        #region Constructors

        public MessageViewModel()
        {
            _messageHelper = IoC.Instance.Resolve<IMessageHelper>();
            _mailboxHelper = IoC.Instance.Resolve<IMailboxHelper>();
            _storedDataHelper = IoC.Instance.Resolve<IStoredDataHelper>();
            _settingsHelper = IoC.Instance.Resolve<ISettingsHelper>();

            Messages = new ObservableCollection<MessageModel>();
            _mailboxes = Enumerable.Empty<MailboxModel>();

            RefreshCommand = new RelayCommand(Init);
            PlayCommand = new RelayCommand<object>(Play);
            PauseCommand = new RelayCommand(Pause);
            StopCommand = new RelayCommand(Stop);
            CopyCommand = new RelayCommand<MessageModel>(Copy);
            MoveCommand = new RelayCommand<MessageModel>(Move);
            DeleteCommand = new RelayCommand<MessageModel>(Delete);

            Messenger.Default.Register<MainWindowMessage>(this, WindowLoaded);
        }

        #endregion

        #region Events

        /// <summary>
        /// The view starts (or resumes) its player on CurrentPlaying.
        /// </summary>
        public event EventHandler PlayRequested;

        public event EventHandler PauseRequested;

        /// <summary>
        /// The view stops its player and rewinds it.
        /// </summary>
        public event EventHandler StopRequested;

        #endregion

        #region Properties

        public IEnumerable<MailboxModel> Mailboxes
        {
            get { return _mailboxes; }
            private set
            {
                _mailboxes = value;
                RaisePropertyChanged(nameof(Mailboxes));
            }
        }

        /// <summary>
        /// Choosing a mailbox lists its messages of the selected folder.
        /// </summary>
        public MailboxModel SelectedMailbox
        {
            get { return _selectedMailbox; }
            set
            {
                _selectedMailbox = value;
                RaisePropertyChanged(nameof(SelectedMailbox));
                LoadMessages();
            }
        }

        /// <summary>
        /// The folder names as the server knows them.
        /// </summary>
        public List<KeyValuePair<MessageFolders, string>> Folders => EnumHelper.GetValuesForComboBox<MessageFolders>(false);

        public MessageFolders SelectedFolder
        {
            get { return _selectedFolder; }
            set
            {
                _selectedFolder = value;
                RaisePropertyChanged(nameof(SelectedFolder));
                LoadMessages();
            }
        }

        public ObservableCollection<MessageModel> Messages { get; }

        public MessageModel SelectedMessage
        {
            get { return _selectedMessage; }
            set
            {
                _selectedMessage = value;
                RaisePropertyChanged(nameof(SelectedMessage));
            }
        }

        /// <summary>
        /// The voicemail in the player; its DataSource is the local file.
        /// </summary>
        public MessageModel CurrentPlaying
        {
            get { return _currentPlaying; }
            private set
            {
                _currentPlaying = value;
                RaisePropertyChanged(nameof(CurrentPlaying));
            }
        }

        public bool IsVisibleProgressBar
        {
            get { return _isVisibleProgressBar; }
            set
            {
                _isVisibleProgressBar = value;
                RaisePropertyChanged(nameof(IsVisibleProgressBar));
            }
        }

        public bool IsInit { get; set; }

        #endregion

        #region Commands

        public ICommand RefreshCommand { get; }

        /// <summary>
        /// Parameter: the message to open, or null to resume CurrentPlaying.
        /// </summary>
        public ICommand PlayCommand { get; }

        public ICommand PauseCommand { get; }

        public ICommand StopCommand { get; }

        public ICommand CopyCommand { get; }

        public ICommand MoveCommand { get; }

        public ICommand DeleteCommand { get; }

        #endregion

        #region IViewModelBase

        /// <summary>
        /// Reads the mailboxes and lists the first one's messages, or keeps the chosen mailbox when
        /// it is still there.
        /// </summary>
        public async void Init()
        {
            if (IsInit)
            {
                return;
            }

            IsInit = true;
            IsVisibleProgressBar = true;
            try
            {
                var mailboxes = (await _mailboxHelper.GetMailboxesListAsync()).ToList();
                // Read before the list is replaced: the combo box then writes null into SelectedMailbox.
                var chosen = _selectedMailbox?.Mailbox;
                Mailboxes = mailboxes;
                // Assigning the mailbox lists its messages.
                SelectedMailbox = mailboxes.FirstOrDefault(m => m.Mailbox == chosen) ?? mailboxes.FirstOrDefault();
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
                Log.Error(ex);
            }
            finally
            {
                IsVisibleProgressBar = false;
                IsInit = false;
            }
        }

        /// <summary>
        /// Stops the player and forgets the lists, as at logout.
        /// </summary>
        public void Close()
        {
            Stop();
            CurrentPlaying = null;
            Messages.Clear();
            Mailboxes = Enumerable.Empty<MailboxModel>();
            _selectedMailbox = null;
            RaisePropertyChanged(nameof(SelectedMailbox));
        }

        #endregion

        #region Playing

        /// <summary>
        /// With a message other than CurrentPlaying: fetches it to its local file, marks it read
        /// and plays it (a fax opens in the system's PDF viewer). With null or CurrentPlaying:
        /// resumes it.
        /// </summary>
        public async void Play(object parameter)
        {
            var message = parameter as MessageModel;
            if (message == null || message == CurrentPlaying)
            {
                if (CurrentPlaying == null)
                {
                    return;
                }

                CurrentPlaying.IsPaused = false;
                CurrentPlaying.IsPlay = true;
                PlayRequested?.Invoke(this, EventArgs.Empty);
                return;
            }

            if (!await FetchAsync(message))
            {
                return;
            }

            MarkRead(message);

            if (message.IsFax)
            {
                Process.Start(message.FullPath);
                return;
            }

            Stop();
            CurrentPlaying = message;
            CurrentPlaying.IsPaused = false;
            CurrentPlaying.IsPlay = true;
            PlayRequested?.Invoke(this, EventArgs.Empty);
        }

        public void Pause()
        {
            if (CurrentPlaying == null)
            {
                return;
            }

            CurrentPlaying.IsPaused = true;
            CurrentPlaying.IsPlay = false;
            PauseRequested?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            if (CurrentPlaying != null)
            {
                CurrentPlaying.IsPlay = false;
                CurrentPlaying.IsPaused = true;
            }

            StopRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called by the view when the player reaches the end: the message can be played again
        /// from the start, and a listened voicemail is moved when the settings ask for it.
        /// </summary>
        public async void ClearState()
        {
            var listened = CurrentPlaying;
            if (listened == null)
            {
                return;
            }

            listened.IsPlay = false;
            listened.IsPaused = true;

            var settings = _settingsHelper.Settings;
            if (settings == null || !settings.IsMoveListenedVoicemails || listened.Folder != MessageFolders.INBOX)
            {
                return;
            }

            // The folder for listened messages; INBOX, the value never chosen, means Old.
            var folder = settings.ReadMessageFolder == MessageFolders.INBOX ? MessageFolders.Old : settings.ReadMessageFolder;
            if (await MoveAsync(listened, listened.MailboxObj, folder))
            {
                CurrentPlaying = null;
            }
        }

        #endregion

        #region Copy, move, delete

        private async void Copy(MessageModel message)
        {
            if (message == null)
            {
                return;
            }

            // Closing the dialog by its frame counts as cancel: only its Copy button clears the flag.
            var model = new CopyVoicemailViewModel
            {
                IsCloseDown = true,
                Message = message,
                MailboxList = Mailboxes,
                SelectedMailbox = OwnMailbox(message),
                SelectedFolder = message.Folder
            };
            ShowDialog(new CopyVoicemailWindow { DataContext = model });
            if (model.IsCloseDown || model.SelectedMailbox == null)
            {
                return;
            }

            if (await _messageHelper.CopyMessageAsync(message, model.SelectedMailbox, model.SelectedFolder))
            {
                LoadMessages();
            }
            else
            {
                ShowError("The message could not be copied.");
            }
        }

        private async void Move(MessageModel message)
        {
            if (message == null)
            {
                return;
            }

            var model = new MoveVoicemailViewModel
            {
                IsCloseDown = true,
                Message = message,
                MailboxList = Mailboxes,
                SelectedMailbox = OwnMailbox(message),
                SelectedFolder = message.Folder
            };
            ShowDialog(new MoveVoicemailWindow { DataContext = model });
            if (model.IsCloseDown || model.SelectedMailbox == null)
            {
                return;
            }

            if (await MoveAsync(message, model.SelectedMailbox, model.SelectedFolder) && message == CurrentPlaying)
            {
                Stop();
                CurrentPlaying = null;
            }
        }

        private async void Delete(MessageModel message)
        {
            if (message == null)
            {
                return;
            }

            if (MessageBox.Show($"Delete the message from {message.DisplayCallerName}?", "Voicemail",
                    MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            if (message == CurrentPlaying)
            {
                Stop();
                CurrentPlaying = null;
            }

            if (await _messageHelper.DeleteMessageAsync(message))
            {
                Messages.Remove(message);
            }
            else
            {
                ShowError("The message could not be deleted.");
            }
        }

        /// <summary>
        /// The entry of Mailboxes that holds the message, so that a combo box shows it chosen.
        /// </summary>
        private MailboxModel OwnMailbox(MessageModel message)
        {
            return Mailboxes.FirstOrDefault(m => m.Mailbox == message.MailboxObj?.Mailbox);
        }

        private static void ShowDialog(Window window)
        {
            window.Owner = Application.Current.Windows.OfType<MainWindow>().FirstOrDefault();
            window.ShowDialog();
        }

        /// <summary>
        /// The API has no move: the message is copied, then deleted from where it was.
        /// </summary>
        private async Task<bool> MoveAsync(MessageModel message, MailboxModel mailbox, MessageFolders folder)
        {
            if (mailbox == null || (mailbox.Mailbox == message.MailboxObj?.Mailbox && folder == message.Folder))
            {
                return false;
            }

            if (!await _messageHelper.CopyMessageAsync(message, mailbox, folder) ||
                !await _messageHelper.DeleteMessageAsync(message))
            {
                ShowError("The message could not be moved.");
                return false;
            }

            Messages.Remove(message);
            return true;
        }

        #endregion

        #region Methods

        private void WindowLoaded(MainWindowMessage message)
        {
            Init();
        }

        /// <summary>
        /// Lists the messages of the selected mailbox and folder.
        /// </summary>
        private async void LoadMessages()
        {
            Messages.Clear();
            var mailbox = SelectedMailbox;
            var folder = SelectedFolder;
            if (mailbox == null)
            {
                return;
            }

            IsVisibleProgressBar = true;
            try
            {
                var messages = await _messageHelper.GetMessagesListAsync(null, null, mailbox, folder);
                // A later choice may have started its own load meanwhile; only the last one fills
                // the list.
                if (mailbox != SelectedMailbox || folder != SelectedFolder)
                {
                    return;
                }

                Messages.Clear();
                foreach (var message in messages.OrderByDescending(m => m.Time))
                {
                    Messages.Add(message);
                }
            }
            finally
            {
                IsVisibleProgressBar = false;
            }
        }

        /// <summary>
        /// Downloads the message to the messages folder unless it is there already.
        /// </summary>
        private async Task<bool> FetchAsync(MessageModel message)
        {
            if (!string.IsNullOrEmpty(message.FullPath))
            {
                return true;
            }

            IsVisibleProgressBar = true;
            try
            {
                message.FullPath = await _messageHelper.GetMessageAsync(message.MailboxObj, message.Folder, message);
            }
            finally
            {
                IsVisibleProgressBar = false;
            }

            if (string.IsNullOrEmpty(message.FullPath))
            {
                ShowError("The message could not be fetched.");
                return false;
            }

            return true;
        }

        private void MarkRead(MessageModel message)
        {
            _storedDataHelper.AddUniqueToReadMessages(message);
            message.IsRead = true;
        }

        private static void ShowError(string text)
        {
            IoC.Instance.Resolve<INotificationHelper>().ShowNotification(new NotificationViewModel
            {
                Text = text,
                NotificationType = NotificationType.Error
            });
        }

        #endregion
    }
}
