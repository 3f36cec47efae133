/*
 * Backs a view for placing a call from a typed Number to a ForwardTo number, with a caller ID
 * picked for each leg from the account's number list, run through CallCommand. The text setters
 * accept only empty text or text that PhoneNumberValidator approves, and each change re-raises
 * IsCallButtonEnabled so the button follows the inputs and the progress flag. A loop started in
 * the constructor reloads the number list every 60 seconds while CurrentUser.IsLoggedIn. It
 * changes the list on the UI dispatcher and keeps each chosen caller ID when its number is still
 * listed. Call builds a MakeCallModel, sends it through ICallHelper and hands the result to an
 * IProcessResponseHelper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Autofac;
using BLL.Abstract;
using Common.Concrete;
using Common.Helpers;
using Common.Models.Call;
using Common.Models.Number;
using Common.Models.User;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GUI.Helpers;
using GUI.Messages;
using GUI.Properties;
using GUI.ViewModel.Abstract;
using NLog;

namespace GUI.ViewModel
{
    public class NumberCallViewModel : ViewModelBase, IViewModelBase
    {
        protected static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Seconds between refreshes of the number list, and also the length of each wait while the
        /// user is signed out.
        /// </summary>
        private const double UpdateMediumDelaySeconds = 60d;

        private readonly ICallHelper _callHelper;
        private readonly INumberHelper _numberHelper;

        /// <summary>
        /// Bound through PhoneNumbers and rebuilt in place by UpdateCollection, so the view keeps
        /// the same collection instance.
        /// </summary>
        private readonly ObservableCollection<NumberModel> _phoneNumbers;
        private NumberModel _callerIdOnFirstCall;
        private NumberModel _callerIdOnSecondCall;
        private string _forwardTo;
        private bool _isVisibleProgressBar;
        private string _number;

        /// <summary>
        /// Helpers are resolved from the shared IoC container, so the container must be built
        /// before this view model is created.
        /// </summary>
        public NumberCallViewModel()
        {
            _callHelper = IoC.Instance.Resolve<ICallHelper>();
            _numberHelper = IoC.Instance.Resolve<INumberHelper>();
            _phoneNumbers = new ObservableCollection<NumberModel>();

            if (CurrentUser.IsLoggedIn)
            {
                // Started without awaiting. The caller IDs below are set from whatever
                // _phoneNumbers holds at this point, straight into the fields so no notifications
                // are raised. RefreshAsync reassigns them through the properties once the list
                // arrives.
                RefreshAsync().ConfigureAwait(false);
                _callerIdOnFirstCall = _phoneNumbers.FirstOrDefault();
                _callerIdOnSecondCall = _phoneNumbers.FirstOrDefault();
            }

            CallCommand = new RelayCommand(Call);
            // The returned task is not observed, so refresh failures are caught and logged inside
            // the loop rather than here.
            UpdateWithMediumPeriodLoopAsync().ConfigureAwait(false);
        }

        public string Number
        {
            get { return _number; } 
            // Non-empty text is stored only if PhoneNumberValidator.Validate accepts it; rejected
            // text is dropped silently and the old value stays. Null or empty is always stored,
            // which clears the number and disables the call button.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (PhoneNumberValidator.Validate(value))
                    {
                        _number = value;
                        RaisePropertyChanged("Number");
                        RaisePropertyChanged("IsCallButtonEnabled");
                    }
                }
                else
                {
                    _number = value;
                    RaisePropertyChanged("Number");
                    RaisePropertyChanged("IsCallButtonEnabled");
                }
            }
        }

        public string ForwardTo
        {
            get { return _forwardTo; }
            // Same rule as Number: invalid non-empty text is ignored, and empty or null clears the
            // value.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (PhoneNumberValidator.Validate(value))
                    {
                        _forwardTo = value;
                        RaisePropertyChanged("ForwardTo");
                        RaisePropertyChanged("IsCallButtonEnabled");
                    }
                }
                else
                {
                    _forwardTo = value;
                    RaisePropertyChanged("ForwardTo");
                    RaisePropertyChanged("IsCallButtonEnabled");
                }
            }
        }

        public NumberModel CallerIdOnFirstCall
        {
            get { return _callerIdOnFirstCall; }
            set
            {
                _callerIdOnFirstCall = value;
                RaisePropertyChanged("CallerIdOnFirstCall");
                RaisePropertyChanged("IsCallButtonEnabled");
            }
        }

        public NumberModel CallerIdOnSecondCall
        {
            get { return _callerIdOnSecondCall; }
            set
            {
                _callerIdOnSecondCall = value;
                RaisePropertyChanged("CallerIdOnSecondCall");
            }
        }

        public IEnumerable<NumberModel> PhoneNumbers { get { return _phoneNumbers; } }
        
        //===================================
        // Controls properties
        //===================================
        public bool IsCallButtonEnabled => _number != null && !string.IsNullOrEmpty(_forwardTo) && !string.IsNullOrEmpty(_number) && !IsVisibleProgressBar;

        /// <summary>
        /// IsCallButtonEnabled is computed and has no setter, so its change is raised here. It
        /// needs non-empty Number and ForwardTo and a hidden bar; for example, Number set with
        /// ForwardTo empty gives false. Showing the bar during a call therefore disables the
        /// button.
        /// </summary>
        public bool IsVisibleProgressBar
        {
            get { return _isVisibleProgressBar; }
            set
            {
                _isVisibleProgressBar = value;
                RaisePropertyChanged("IsVisibleProgressBar");
                RaisePropertyChanged("IsCallButtonEnabled");
            }
        }
        public RelayCommand CallCommand { get; set; }

        /// <summary>
        /// Nothing to set up or tear down; loading is started by the constructor and the polling
        /// loop.
        /// </summary>
        public void Init()
        {
        }

        public void Close()
        {
        }

        public bool IsInit { get; set; }

        //===================================
        // Methods
        //===================================

        public async void Call()
        {
            // Only a null number stops the call here, while the button additionally requires
            // non-empty Number and ForwardTo.
            if (_number == null) return;
            // Dispatcher.Invoke runs the setter on the UI thread before the request starts.
            Application.Current.Dispatcher.Invoke((() => IsVisibleProgressBar = true));

            // Type fields are sent as empty strings, and a leg with no caller ID selected gets an
            // empty string instead of null.
            var model = new MakeCallModel
            {
                Snumber = _number,
                Cnumber = _forwardTo,
                Ctype = string.Empty,
                Stype = string.Empty,
                CallerId1 = _callerIdOnFirstCall != null ? _callerIdOnFirstCall.Number : string.Empty,
                CallerId2 = _callerIdOnSecondCall != null ? _callerIdOnSecondCall.Number : string.Empty,
            };

            // Awaited without ConfigureAwait(false), so when Call starts on the UI thread the rest
            // resumes there as well.
            var callsMakeResult = await _callHelper.CallsMakeAsync(model);
            Application.Current.Dispatcher.Invoke((() => IsVisibleProgressBar = false));
            // The response helper comes from a fresh lifetime scope that is disposed right after
            // processing, so what it resolves lives only for this one response.
            using (var opLifetimeScope = IoC.Instance.BeginLifetimeScope())
            {
                var processResponseHelper = opLifetimeScope.Resolve<IProcessResponseHelper>();
                processResponseHelper.ProcessResponse(callsMakeResult, Common.Enums.Action.Call);
            }
        }

        private async Task RefreshAsync()
        {
            // ConfigureAwait(false) lets the rest run on a pool thread, which is why the
            // collection and selections are changed inside Dispatcher.Invoke.
            var phoneNumberList = await _numberHelper.GetNumberPanelListAsync().ConfigureAwait(false);

            Application.Current.Dispatcher.Invoke((() =>
            {
                UpdateCollection(_phoneNumbers, phoneNumberList);
                // Each load yields new objects, so the selection is matched again by Number. With
                // "A" selected, a new list [B, A] picks the new A, a list of [B] falls back to B,
                // and an empty list gives null.
                CallerIdOnFirstCall = CallerIdOnFirstCall != null &&
                                       _phoneNumbers.Any(pl => pl.Number == CallerIdOnFirstCall.Number)
                        ? _phoneNumbers.First(pl => pl.Number == CallerIdOnFirstCall.Number)
                        : _phoneNumbers.FirstOrDefault();
                // The second leg is matched on its own in the same way, so both legs can end up on
                // the first number.
                CallerIdOnSecondCall = CallerIdOnSecondCall != null &&
                                        _phoneNumbers.Any(pl => pl.Number == CallerIdOnSecondCall.Number)
                        ? _phoneNumbers.First(pl => pl.Number == CallerIdOnSecondCall.Number)
                        : _phoneNumbers.FirstOrDefault();
            }));
        }

        private async Task UpdateWithMediumPeriodAsync()
        {
            try
            {
                await RefreshAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Only the message and the first inner message are logged, not the stack trace.
                Log.Error("UpdateWithMediumPeriod exeption: {0} InnerException:{1}"
                    , ex.Message
                    , ex.InnerException != null ? ex.InnerException.Message : string.Empty);
            }
            // The delay runs after a failed refresh too, so the loop never retries without a pause.
            await Task.Delay(TimeSpan.FromSeconds(UpdateMediumDelaySeconds));
        }

        private async Task UpdateWithMediumPeriodLoopAsync()
        {
            while (true)
            {
                // While the user is signed out the loop only waits.
                if (CurrentUser.IsLoggedIn) await UpdateWithMediumPeriodAsync().ConfigureAwait(false);
                else await Task.Delay(TimeSpan.FromSeconds(UpdateMediumDelaySeconds)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Clears and refills the bound collection in place, raising a change notification for each
        /// Clear and Add. It is called only inside the dispatcher block in RefreshAsync.
        /// </summary>
        private static void UpdateCollection<T>(ObservableCollection<T> phoneNumbers, IEnumerable<T> collection)
        {
            phoneNumbers.Clear();
            foreach (var item in collection)
                phoneNumbers.Add(item);
        }
    }
}
