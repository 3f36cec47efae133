/*
 * Switches the make-call panel between a telephone view and a number view according to
 * MakeFirstCallToValue. The two child view models come from the service locator under
 * ViewModelLocator.CurrentKey. The panel starts on the telephone view while the selection holds
 * the first enum value.
 */
using System;

using System.Collections.Generic;

using System.Linq;



using Common.Enums;



using GalaSoft.MvvmLight;

using GalaSoft.MvvmLight.Command;



using GUI.ViewModel.Abstract;



using CommonServiceLocator;

using System.Windows;



namespace GUI.ViewModel

{

    public class MakeCallViewModel : ViewModelBase, IViewModelBase

    {

        #region Variables



        private ViewModelBase _currentView;

        private bool _isVisibleProgressBar;
        private MakeFirstCallTo _makeFirstCallToValue;



        #endregion



        #region Properties

        public ViewModelBase CurrentView

        {

            get

            {

                return _currentView;

            }

            set

            {

                _currentView = value;



                RaisePropertyChanged(() => CurrentView);

            }

        }



        public bool IsVisibleProgressBar
        {
            get
            {
                return _isVisibleProgressBar;
            }
            set
            {
                _isVisibleProgressBar = value;

                RaisePropertyChanged(() => IsVisibleProgressBar);
            }
        }

        /// <summary>
        /// Looked up again on each read, using whatever CurrentKey holds at that moment.
        /// </summary>
        private TelephoneCallViewModel TelephoneCall => ServiceLocator.Current.GetInstance<TelephoneCallViewModel>(ViewModelLocator.CurrentKey);



        private NumberCallViewModel NumberCall => ServiceLocator.Current.GetInstance<NumberCallViewModel>(ViewModelLocator.CurrentKey);



        /// <summary>
        /// Enum.GetValues yields one entry per name, so Distinct drops names that share a value.
        /// </summary>
        public IEnumerable<MakeFirstCallTo> MakeFirstCallTo => Enum.GetValues(typeof(MakeFirstCallTo)).Cast<MakeFirstCallTo>().Distinct();



        #endregion



        public MakeCallViewModel()

        {

            _makeFirstCallToValue = MakeFirstCallTo.FirstOrDefault();

            this.CurrentView = TelephoneCall;

        }



        public MakeFirstCallTo MakeFirstCallToValue
        {

            get
            {
                return _makeFirstCallToValue;
            }

            set
            {
                // Reselecting the current value returns early, without touching the progress bar
                // or the view.
                if (_makeFirstCallToValue == value)
                {
                    return;
                }

                ProgressBarState(true);



                _makeFirstCallToValue = value;



                // Any other enum value changes the stored selection but leaves CurrentView as it
                // is.
                switch (value)

                {

                    case Common.Enums.MakeFirstCallTo.Telephone:

                        // The view is replaced only when it is null or shows the other kind, so
                        // choosing the same kind keeps the current instance.
                        if (this.CurrentView == null || this.CurrentView is NumberCallViewModel)

                        {

                            this.CurrentView = TelephoneCall;

                        }

                        break;

                    case Common.Enums.MakeFirstCallTo.Number:

                        if (this.CurrentView == null || this.CurrentView is TelephoneCallViewModel)

                        {

                            this.CurrentView = NumberCall;

                        }

                        break;

                }

                RaisePropertyChanged(() => MakeFirstCallToValue);



                ProgressBarState(false);

            }

        }



        #region IViewModelBase Members



        public void Init()

        {

        }



        public void Close()

        {

        }



        public bool IsInit { get; set; }

        #endregion



        #region Methods

        private void ProgressBarState(bool isVisible)

        {

            IsVisibleProgressBar = isVisible;

        }

        #endregion

    }

}
