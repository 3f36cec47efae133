/*
 * Represents one entry in the main window's notification list, with its text and type.
 * CloseCommand asks the notification helper to remove this entry. Setting IsChecked tells the
 * helper and copies the value onto the matching flag of the settings view model, keeping the two
 * in step.
 */
using Autofac;

using Common.Concrete;

using Common.Models.Settings;



using GalaSoft.MvvmLight;

using GalaSoft.MvvmLight.CommandWpf;



using GUI.Helpers;

using GUI.ViewModel.Abstract;

using CommonServiceLocator;

using System.Windows.Input;



namespace GUI.ViewModel

{

    public class NotificationViewModel : ViewModelBase, IViewModelBase

    {

        #region Variables

        private bool _isChecked;

        private bool _isClose;



        #endregion



        #region Properties

        public string Text { get; set; }



        public NotificationType NotificationType { get; set; }



        public ICommand CloseCommand { get; set; }



        /// <summary>
        /// The setter does not raise PropertyChanged; its effect is the call to NotifyChange.
        /// </summary>
        public bool IsChecked

        {

            get { return _isChecked; }

            set

            {

                _isChecked = value;



                this.NotifyChange(value);

            }

        }



        /// <summary>
        /// Resolved on each use under the current key.
        /// </summary>
        private SettingsViewModel SettingsViewModel => ServiceLocator.Current.GetInstance<SettingsViewModel>(ViewModelLocator.CurrentKey);



        public bool IsClose

        {

            get { return _isClose; }

            set

            {

                _isClose = value;



                RaisePropertyChanged(() => IsClose);

            }

        }



        public void Init()

        {

        }



        /// <summary>
        /// Implemented explicitly, so it can share its name and signature with the private Close
        /// behind CloseCommand.
        /// </summary>
        void IViewModelBase.Close()

        {

        }



        public bool IsInit { get; set; }

        #endregion



        #region Constructor

        public NotificationViewModel()

        {

            this.CloseCommand = new RelayCommand(Close);

            // Set on the field, so constructing an entry does not call NotifyChange.
            this._isChecked = true;

        }

        #endregion



        #region Methods

        private void Close()

        {

            IoC.Instance.Resolve<INotificationHelper>().CloseNotification(this);

        }



        private void NotifyChange(bool value)

        {

            IoC.Instance.Resolve<INotificationHelper>().NotifyChange(value, this.NotificationType);

            switch (this.NotificationType)

            {

                // Normal is the master switch. The settings tab takes it too, as its Close writes
                // its own flags into the settings.
                case NotificationType.Normal:

                    this.SettingsViewModel.IsShowNotifications = value;

                    break;

                case NotificationType.Info:

                    this.SettingsViewModel.IsShowInfoNotifications = value;

                    break;

                case NotificationType.Error:

                    this.SettingsViewModel.IsShowErrorNotifications = value;

                    break;

                case NotificationType.Warning:

                    this.SettingsViewModel.IsShowWarningNotifications = value;

                    break;

            }

        }

        #endregion

    }

}
