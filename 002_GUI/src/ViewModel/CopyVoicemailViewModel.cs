/*
 * Backs a dialog in which the user picks a target mailbox and folder for a message, exposing each
 * choice as a bindable property. Both commands close the passed window through Close. Afterwards,
 * the only state that tells them apart is IsCloseDown: true when the dialog was dismissed, false
 * when Copy was chosen.
 */
using Common.Concrete;
using Common.Enums;
using Common.Models.Mailbox;
using Common.Models.Message;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace GUI.ViewModel
{
    public class CopyVoicemailViewModel : ViewModelBase
    {
        public CopyVoicemailViewModel()
        {
            CopyCommand = new RelayCommand<object>(Copy);
            // Dismissing passes true, so IsCloseDown marks a close without copying, while Copy
            // passes false.
            CloseWindowCommand = new RelayCommand<object>(o => Close(o, true));
        }

        /// <summary>
        /// These backing stores are private auto-properties, and each public setter below raises
        /// PropertyChanged even when the value is unchanged.
        /// </summary>
        private IEnumerable<MailboxModel> _mailboxList { get; set; }
        private MessageModel _message { get; set; }
        private MailboxModel _selectedMailbox { get; set; }
        private MessageFolders _selectedFolder { get; set; }
        /// <summary>
        /// Copy sets this to false and dismissal sets it to true; it stays false if neither command
        /// ran.
        /// </summary>
        public bool IsCloseDown { get; set; }

        public IEnumerable<MailboxModel> MailboxList
        {
            get
            {
                return _mailboxList;
            }
            set
            {
                _mailboxList = value;
                RaisePropertyChanged(nameof(MailboxList));
            }
        }

        public MessageModel Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        public MailboxModel SelectedMailbox
        {
            get
            {
                return _selectedMailbox;
            }
            set
            {
                _selectedMailbox = value;
                RaisePropertyChanged(nameof(SelectedMailbox));
            }
        }

        public MessageFolders SelectedFolder
        {
            get
            {
                return _selectedFolder;
            }
            set
            {
                _selectedFolder = value;
                RaisePropertyChanged(nameof(SelectedFolder));
            }
        }

        public ICommand CloseWindowCommand { get; private set; }
        public ICommand CopyCommand { get; private set; }

        public List<KeyValuePair<MessageFolders, String>> Folders
        {
            get
            {
                // Builds a new list on every read, so each binding refresh gets fresh folder/label
                // pairs.
                return EnumHelper.GetValuesForComboBox<MessageFolders>(false);
            }
        }

        private void Copy(object obj)
        {
            // Copy does no copying itself: it records IsCloseDown = false and closes, leaving
            // SelectedMailbox and SelectedFolder as the dialog's result.
            Close(obj, false);
        }

        private void Close(object windowObj, bool isCloseDown = false)
        {
            // The flag is set before closing, so it is already correct when the window's closing
            // handlers run; if the argument isn't a Window, the flag is still set but nothing
            // closes.
            IsCloseDown = isCloseDown;
            if (windowObj is Window window)
            {
                window.Close();
            }
        }
    }
}
