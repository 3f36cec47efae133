/*
 * Backs a dialog for choosing a target mailbox and folder for a voicemail message. The view binds
 * MailboxList, Message and the two selections. Both commands close the Window they receive,
 * leaving IsCloseDown false after MoveCommand and true after CloseWindowCommand, so the two ways
 * of closing can be told apart afterwards.
 */
using Common.Concrete;

using Common.Enums;

using Common.Models.Mailbox;

using Common.Models.Message;



using GalaSoft.MvvmLight;

using GalaSoft.MvvmLight.CommandWpf;



using System.Collections.Generic;


using System.Windows;

using System.Windows.Input;



namespace GUI.ViewModel
{
    public class MoveVoicemailViewModel : ViewModelBase
    {
        #region Private properties

        /// <summary>
        /// Private auto-properties act as the backing stores of the public properties below.
        /// </summary>
        private IEnumerable<MailboxModel> _mailboxList { get; set; }
        private MessageModel _message { get; set; }
        private MailboxModel _selectedMailbox { get; set; }
        private MessageFolders _selectedFolder { get; set; }

        #endregion


        #region Properties
        public IEnumerable<MailboxModel> MailboxList
        {
            get { return _mailboxList; }
            set

            {
                _mailboxList = value;
                RaisePropertyChanged(() => MailboxList);
            }
        }
        public MessageModel Message

        {

            get { return _message; }
            set

            {
                _message = value;
                RaisePropertyChanged(() => Message);
            }
        }



        public MailboxModel SelectedMailbox

        {

            get { return _selectedMailbox; }

            set

            {

                _selectedMailbox = value;

                RaisePropertyChanged(() => SelectedMailbox);

            }

        }



        public MessageFolders SelectedFolder

        {

            get { return _selectedFolder; }

            set

            {

                _selectedFolder = value;



                RaisePropertyChanged(() => SelectedFolder);

            }

        }



        public bool IsCloseDown { get; set; }

        #endregion



        #region Commands

        public ICommand CloseWindowCommand { get; private set; }

        public ICommand MoveCommand { get; private set; }

        #endregion

        /// <summary>
        /// A new list is built on every read from the MessageFolders values.
        /// </summary>
        public List<KeyValuePair<MessageFolders, string>> Folders

        {

            get

            {

                return EnumHelper.GetValuesForComboBox<MessageFolders>(false);

            }

        }


        public MoveVoicemailViewModel()
        {
            MoveCommand = new RelayCommand<object>(Move);
            CloseWindowCommand = new RelayCommand<object>(o =>
            {
                Close(o, true);

            });

        }

        /// <summary>
        /// Moving here only closes the window; SelectedMailbox and SelectedFolder remain set on the
        /// view model.
        /// </summary>
        private void Move(object obj)
        {
            Close(obj);
        }

        /// <summary>
        /// The flag is set before the close; a parameter that is not a Window only sets the flag.
        /// </summary>
        private void Close(object windowObj, bool isCloseDown = false)
        {
            IsCloseDown = isCloseDown;

            if (windowObj is Window window)
            {
                window.Close();

            }
        }
    }

}
