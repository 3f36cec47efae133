/*
 * Backs a view for placing a call through one of the signed-in user's phone lines. The user picks
 * a line, a caller ID and a ForwardTo number, may request auto-answer, and runs CallCommand. Lines
 * and caller numbers are loaded into two bound collections when a MainWindowMessage arrives
 * through the MvvmLight messenger, and every 60 seconds by a loop started in the constructor. Each
 * load keeps the previous selections when they are still listed. The loop skips a pass if it finds
 * IsInit set, which Init holds only while it starts its own load. Call sends the line's name, the
 * target and the options through ICallHelper and passes the result to an IProcessResponseHelper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Autofac;
using BLL.Abstract;
using Common;
using Common.Concrete;
using Common.Helpers;
using Common.Models.Call;
using Common.Models.Number;
using Common.Models.PhoneLine;
using Common.Models.User;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GUI.Helpers;
using GUI.Messages;
using GUI.ViewModel.Abstract;
using NLog;
using Common.Enums;

namespace GUI.ViewModel
{
    public class TelephoneCallViewModel : ViewModelBase, IViewModelBase

    {
        protected static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Seconds between passes of the polling loop.
        /// </summary>
        private const double UpdateMediumDelaySeconds = 60d;
        /// <summary>
        /// Caller IDs offered for the call, bound through Callers and rebuilt in place on each
        /// refresh.
        /// </summary>
        private readonly ObservableCollection<NumberModel> _callers;

        private readonly ICallHelper _callHelper;
        private readonly INumberHelper _numberHelper;
        private readonly IPhoneHelper _phoneHelper;

        /// <summary>
        /// RefreshAsync fills this only with lines owned by the signed-in user, while Refresh loads
        /// every line.
        /// </summary>
        private readonly ObservableCollection<PhoneLineModel> _phoneLines;
        private NumberModel _callerId;
        private string _forwardTo;
        private bool _isRequestTelephoneToAutoAnswer;
        private bool _isVisibleProgressBar;
        private PhoneLineModel _phoneLine;

        /// <summary>
        /// Nothing is loaded here directly. The first load comes from a MainWindowMessage through
        /// WindowLoaded, or from the loop's first pass when the user is signed in.
        /// </summary>
        public TelephoneCallViewModel()
        {
            _phoneHelper = IoC.Instance.Resolve<IPhoneHelper>();
            _callHelper = IoC.Instance.Resolve<ICallHelper>();
            _numberHelper = IoC.Instance.Resolve<INumberHelper>();
            _phoneLines = new ObservableCollection<PhoneLineModel>();
            _callers = new ObservableCollection<NumberModel>();

            CallCommand = new RelayCommand(Call);
			// Each MainWindowMessage sent calls Init, so every such message starts another load.
			Messenger.Default.Register<MainWindowMessage>(this, WindowLoaded);
            UpdateWithMediumPeriodLoopAsync().ConfigureAwait(false);
        }

        private void WindowLoaded(MainWindowMessage obj)
        {
             Init();
        }

        public IEnumerable<PhoneLineModel> PhoneLines
        {
            get { return _phoneLines; }
        }

        public IEnumerable<NumberModel> Callers
        {
            get { return _callers; }
        }

        public PhoneLineModel PhoneLine
        {
            get { return _phoneLine; }
            // Assigning the current value again returns early without notifications; a null line
            // disables the call button.
            set
            {
                if (_phoneLine == value) return;
                _phoneLine = value;
                RaisePropertyChanged("PhoneLine");
                RaisePropertyChanged("IsCallButtonEnabled");
            }
        }

        public string ForwardTo
        {
            get { return _forwardTo; }
            set
            {
                // Invalid non-empty text is ignored and the previous value kept, while null or
                // empty is stored and disables the call button.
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

        /// <summary>
        /// Optional for the call: IsCallButtonEnabled does not check it, and Call sends an empty
        /// caller ID when it is null.
        /// </summary>
        public NumberModel CallerId
        {
            get { return _callerId; }
            set
            {
                if (_callerId == value) return;
                _callerId = value;
                RaisePropertyChanged("CallerId");
                RaisePropertyChanged("IsCallButtonEnabled");
            }
        }

        /// <summary>
        /// Sent as IsAutoAnswer in the call request.
        /// </summary>
        public bool IsRequestTelephoneToAutoAnswer
        {
            get { return _isRequestTelephoneToAutoAnswer; }
            set
            {
                if (_isRequestTelephoneToAutoAnswer == value) return;
                _isRequestTelephoneToAutoAnswer = value;
                RaisePropertyChanged("IsRequestTelephoneToAutoAnswer");
            }
        }


        //===================================
        // Controls properties
        //===================================
        public bool IsCallButtonEnabled => _phoneLine != null && !string.IsNullOrEmpty(_forwardTo) && !IsVisibleProgressBar;

        /// <summary>
        /// IsCallButtonEnabled needs a selected line, a non-empty ForwardTo and a hidden bar, so
        /// raising it here disables the button while a request is in flight.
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
        /// IsInit is true only while the synchronous start of RefreshAsync runs. The load itself
        /// continues after Init returns, when the flag is already false.
        /// </summary>
        public void Init()
        {
            IsInit = true;
            if (CurrentUser.IsLoggedIn)
            {
                RefreshAsync().ConfigureAwait(false);
            }

            IsInit = false;
        }

        /// <summary>
        /// Empties only the phone lines; callers and the current selections stay until the next
        /// refresh rebuilds both lists.
        /// </summary>
        public void Close()
        {
            _phoneLines.Clear();
        }

        public bool IsInit { get; set; }

        //===================================
        // Methods
        //===================================

        public async void Call()
        {
            // A missing line stops the call, but ForwardTo may still be null here and is then sent
            // as an empty string.
            if (_phoneLine == null) return;
            Application.Current.Dispatcher.Invoke((() => IsVisibleProgressBar = true));
            // Stype marks the request as a telephone call using the display name of
            // Tags.Telephone, and only the first caller-ID slot is filled.
            var model = new MakeCallModel
            {
                Snumber = _phoneLine.Name, // For telephone call Snumber is represented by phone line name (but not number)
                Cnumber = _forwardTo ?? string.Empty,
                Ctype = string.Empty, 
                Stype = (Tags.Telephone).GetDisplayName(),
                CallerId1 = _callerId != null ? _callerId.Number : string.Empty,
                IsAutoAnswer = _isRequestTelephoneToAutoAnswer,
            };

            // The progress bar is hidden after the request completes and before the response is
            // processed.
            var callsMakeResult = await _callHelper.CallsMakeAsync(model);
            Application.Current.Dispatcher.Invoke((() => IsVisibleProgressBar = false));
            // A fresh lifetime scope is disposed right after processing, so the helper and its
            // dependencies serve this one response only.
            using (var opLifetimeScope = IoC.Instance.BeginLifetimeScope())
            {
                var processResponseHelper = opLifetimeScope.Resolve<IProcessResponseHelper>();
                processResponseHelper.ProcessResponse(callsMakeResult, Common.Enums.Action.Call);
            }
        }

        /// <summary>
        /// Loads lines and numbers one after the other without ConfigureAwait(false) and keeps
        /// every phone line, whatever its owner.
        /// </summary>
        private async void Refresh()
        {
            var phoneLineList = await _phoneHelper.GetPhonesListAsync();
            var phoneNumberList = await _numberHelper.GetNumberPanelListAsync();
            Application.Current.Dispatcher.Invoke((() =>
            {
                // Selections are read before the lists are rebuilt, so the same entries can be
                // looked up in the new lists.
                var selectedPhoneLine = PhoneLine;
                var selectedCallerId = CallerId;
                UpdatePhoneLines(phoneLineList);
                UpdatePhoneNumbers(phoneNumberList);
                PhoneLine = selectedPhoneLine != null && _phoneLines.Any(pl => pl.Name == selectedPhoneLine.Name)
                        ? _phoneLines.First(pl => pl.Name == selectedPhoneLine.Name)
                        : _phoneLines.FirstOrDefault();
                CallerId = selectedCallerId != null && _callers.Any(c => c.Number == selectedCallerId.Number)
                        ? _callers.First(c => c.Number == selectedCallerId.Number)
                        : _callers.FirstOrDefault();
            }));
        }

        private async Task RefreshAsync()
        {
            // The two lists are fetched one after the other; ConfigureAwait(false) means the
            // continuation may run off the UI thread, hence Dispatcher.Invoke below.
            var phoneLines = await _phoneHelper.GetPhonesListAsync().ConfigureAwait(false);
           
            var phoneNumbers = await _numberHelper.GetNumberPanelListAsync().ConfigureAwait(false);
            Application.Current.Dispatcher.Invoke((() =>
            {
                var selectedPhoneLine = PhoneLine;
                var selectedCallerId = CallerId;
                // Keeps only lines whose Owner equals the current user's Id, so lines of other
                // users never reach the view.
                UpdatePhoneLines(phoneLines.Where(pl => pl.Owner.Equals(CurrentUser.UserModel.Id)));
                UpdatePhoneNumbers(phoneNumbers);
                // The line is matched by Name and the caller by Number. With line "L2" selected
                // and a new list [L1, L2], the new L2 object is picked; if L2 is gone, L1 is
                // chosen, and an empty list leaves null.
                PhoneLine = selectedPhoneLine != null && _phoneLines.Any(pl => pl.Name == selectedPhoneLine.Name)
                        ? _phoneLines.First(pl => pl.Name == selectedPhoneLine.Name)
                        : _phoneLines.FirstOrDefault();
                CallerId = selectedCallerId != null && _callers.Any(c => c.Number == selectedCallerId.Number)
                        ? _callers.First(c => c.Number == selectedCallerId.Number)
                        : _callers.FirstOrDefault();
            }));
        }

        private async Task UpdateWithMediumPeriodLoopAsync()
        {
            while (true)
            {
                // Skips the pass while Init is starting a load, so the two do not begin loading at
                // the same moment; the 60-second wait still follows.
                if (CurrentUser.IsLoggedIn && !IsInit)
                {
                    try
                    {
                        await RefreshAsync().ConfigureAwait(false);
                    }
                    catch(Exception ex)
                    {
                        // The whole exception is logged and the loop carries on to its next wait.
                        Log.Error(ex);
                    }
                }

                await Task.Delay(TimeSpan.FromSeconds(UpdateMediumDelaySeconds)).ConfigureAwait(false);
            }
        }

        private void UpdatePhoneLines(IEnumerable<PhoneLineModel> collection)
        {
            UpdateCollection(_phoneLines, collection);
        }

        private void UpdatePhoneNumbers(IEnumerable<NumberModel> collection)
        {
            UpdateCollection(_callers, collection);
        }

        /// <summary>
        /// Clears and refills the bound collection in place, raising a change notification for each
        /// Clear and Add; both callers run it inside Dispatcher.Invoke.
        /// </summary>
        private static void UpdateCollection<T>(ObservableCollection<T> sCollection, IEnumerable<T> collection)
        {
            sCollection.Clear();
            foreach (var item in collection)
                sCollection.Add(item);
        }
    }
}
