/*
 * Loads call detail records that match a set of filters and shows them as rows in Collection. The
 * filter properties are bound in the view. ApplyFiltersCommand reads them, trims them and adjusts
 * them, fetches the records through ICdrsHelper in a short-lived Autofac scope, and then refills
 * Collection. Init resets the filters to today and loads once if the current user may see call
 * records. Init runs from the constructor and again on every MainWindowMessage. The two number
 * commands write the chosen number into other view models taken from ServiceLocator, then set a
 * flag on MainViewModel to switch the screen it shows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using BLL.Abstract;
using Common.Concrete;
using Common.Enums;
using Common.Models.Cdrs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GUI.Helpers;
using GUI.Messages;
using GUI.ViewModel.Abstract;
using CommonServiceLocator;
using NLog;
using Ozeki.VoIP;
using Common.Models.PhoneLine;
using Common.Annotations;

namespace GUI.ViewModel
{
    public class CallsHistoryViewModel : ViewModelBase, IViewModelBase
    {
        #region Fields

        /// <summary>
        /// Resolved once in the constructor; each loaded row reads its cost rounding from it.
        /// </summary>
        private readonly ISettingsHelper _settingsHelper;

        /// <summary>
        /// The selected entry of CallDirections; only its key is sent to the query.
        /// </summary>
        private KeyValuePair<CdrsDirection, string> _filterCallDirection;
        /// <summary>
        /// The selected entry of CallStatuses; only its key is sent to the query.
        /// </summary>
        private KeyValuePair<CdrsStatus, string> _filterCallStatus;
        private string _filterCalledNumber;
        private string _filterCallingNumber;
        /// <summary>
        /// The last day to include. The query gets this value plus one day.
        /// </summary>
        private DateTime? _filterEndDate;
        private DateTime? _filterStartDate;
        private bool _isVisibleProgressBar;

        protected readonly object Locker = new object();
        #endregion

        #region Constructors

        /// <summary>
        /// The dictionaries must be filled before Init, because InitFilters picks its defaults from
        /// them with First, and First throws if a key is missing.
        /// </summary>
        public CallsHistoryViewModel()
        {
            _settingsHelper = IoC.Instance.Resolve<ISettingsHelper>();

            Collection = new ObservableCollection<CdrsViewModel>();
            // Each key maps to the label the view shows for it.
            CallStatuses = new Dictionary<CdrsStatus, string>()
            {
            {CdrsStatus.Both, "Both"},
            {CdrsStatus.Answered, "Answered"},
            {CdrsStatus.NotAnswered, "Not Answered"}
            };
            CallDirections = new Dictionary<CdrsDirection, string>()
            {
            {CdrsDirection.All, "All"},
            {CdrsDirection.Inbound, "Inbound"},
            {CdrsDirection.Outbound, "Outbound"},
            {CdrsDirection.Internal, "Internal"}
            };
            Init();

            ApplyFiltersCommand = new RelayCommand(OnApplyFiltersCommand);
            TelephoneCallCommand = new RelayCommand<object>(TelephoneCall);
            MakeACallCommand = new RelayCommand<object>(MakeACall);

            // From here on, every MainWindowMessage reruns Init through WindowLoaded.
            Messenger.Default.Register<MainWindowMessage>(this, WindowLoaded);
        }

        #endregion

        #region Properties

        /// <summary>
        /// One CdrsViewModel per loaded record. Each load replaces all of its rows.
        /// </summary>
        public ObservableCollection<CdrsViewModel> Collection { get; set; }
        public ICommand TelephoneCallCommand { get; set; }
        public ICommand MakeACallCommand { get; set; }

        #endregion

        #region IViewModelBase

        /// <summary>
        /// IsInit guards against a nested call. Each call that gets past the guard resets every
        /// filter to its default, even filters the user has changed.
        /// </summary>
        public void Init()
        {
            if (IsInit)
            {
                return;
            }

            IsInit = true;
            InitFilters();
            // InitFilters writes the fields directly, so the bound view only learns of the reset
            // from these six notifications.
            RaisePropertyChanged(nameof(FilterStartDate));
            RaisePropertyChanged(nameof(FilterEndDate));
            RaisePropertyChanged(nameof(FilterCallingNumber));
            RaisePropertyChanged(nameof(FilterCalledNumber));
            RaisePropertyChanged(nameof(FilterCallStatus));
            RaisePropertyChanged(nameof(FilterCallDirection));
            // Users without call-record access keep the default filters but get no query, and
            // IsInit stays true.
            if (!Common.Models.User.CurrentUser.IsCDRAvailable)
            {
                return;
            }
            // OnApplyFiltersCommand is async void and returns at its first await, so IsInit is
            // cleared while the records are still loading.
            OnApplyFiltersCommand();
            IsInit = false;
        }

        /// <summary>
        /// Only the rows are removed. The filters and the message registration stay in place.
        /// </summary>
        public void Close()
        {
            Collection.Clear();
        }

        public bool IsInit { get; set; }
        #endregion
        #region Message

        /// <summary>
        /// Clearing IsInit afterwards also frees Init when it returned early for a user without
        /// call records.
        /// </summary>
        private void WindowLoaded(MainWindowMessage message)
        {
            Init();
            IsInit = false;
        }
        #endregion
        #region MakeACall

        /// <summary>
        /// The parameter must be a string. Any other type makes the cast throw, and the error is
        /// only logged.
        /// </summary>
        private void MakeACall(object obj)
        {
            if (obj == null)
            {
                Log.Warn("Model is null when call");
                return;
            }
            try
            {
                var number = (string)obj;
                MakeCallAPI(number);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

        }

        #endregion

        #region TelephoneCall

        /// <summary>
        /// Same checks as MakeACall, but the number goes to the SIP dial pad instead.
        /// </summary>
        private void TelephoneCall(object obj)
        {
            if (obj == null)
            {
                Log.Warn("Model is null when call");
                return;
            }
            try
            {
                var number = (string)obj;
                MakeTelephone(number);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

        }

        #endregion

        #region MODIFIKATION

        /// <summary>
        /// Puts the number into TelephoneCallViewModel.ForwardTo, makes MakeCallViewModel start
        /// with a phone-number call, and then sets MakeCallSelected on MainViewModel. All three
        /// come from ServiceLocator under ViewModelLocator.CurrentKey.
        /// </summary>
        private void MakeCallAPI(string number)
        {
            MakeCallViewModel makeCall = ServiceLocator.Current.GetInstance<MakeCallViewModel>(ViewModelLocator.CurrentKey);
            TelephoneCallViewModel telForwardTo = ServiceLocator.Current.GetInstance<TelephoneCallViewModel>(ViewModelLocator.CurrentKey);
            telForwardTo.ForwardTo = number;
            makeCall.MakeFirstCallToValue = MakeFirstCallTo.PhoneNumber;
            MainViewModel mainWindow = ServiceLocator.Current.GetInstance<MainViewModel>(ViewModelLocator.CurrentKey);
            mainWindow.MakeCallSelected = true;
        }
        #endregion MODIFIKATION
        #region Telephone

        /// <summary>
        /// Writes the number into SIPViewModel.DialNumber and then sets SipSelected on
        /// MainViewModel.
        /// </summary>
        private void MakeTelephone(string number)
        {
            SIPViewModel sipViewModel = ServiceLocator.Current.GetInstance<SIPViewModel>(ViewModelLocator.CurrentKey);
            sipViewModel.DialNumber = number;
            MainViewModel mainWindow = ServiceLocator.Current.GetInstance<MainViewModel>(ViewModelLocator.CurrentKey);
            mainWindow.SipSelected = true;
        }
        #endregion

        [NotNull]
        protected virtual SIPAccount GetSipAccount([NotNull] PhoneLineModel model)
        {
            return new SIPAccount
            {
                DisplayName = model.Display ?? string.Empty,
                UserName = model.Name ?? string.Empty,
                RegisterName = model.Name ?? string.Empty,
                RegisterPassword = model.Password ?? string.Empty,
                RegistrationRequired = true,
                DomainServerHost = GetServerUrl().Host
            };
        }

        [NotNull]
        protected static Uri GetServerUrl()
        {
            using (var scope = IoC.Instance.BeginLifetimeScope())
            {
                return new Uri(scope.Resolve<ISettingsHelper>().GetUserSettings().ServerUrl);
            }
        }

        #region Filters

        /// <summary>
        /// Because this method is async void, errors cannot reach its caller. The catch block turns
        /// any error into an error notification instead.
        /// </summary>
        private async void OnApplyFiltersCommand()
        {
            try
            {
                // Whitespace-only input becomes an empty string; any other input is trimmed at
                // both ends.
                var filterCallingNumber = !string.IsNullOrWhiteSpace(FilterCallingNumber) ? FilterCallingNumber.Trim() : string.Empty;
                var filterCalledNumber = !string.IsNullOrWhiteSpace(FilterCalledNumber) ? FilterCalledNumber.Trim() : string.Empty;
                // Set before the query; the finally block hides the bar again whether the load
                // succeeds or fails.
                IsVisibleProgressBar = true;
                DateTime? filterEndDate = null;
                if (_filterEndDate.HasValue)
                {
                    // Moves the end of the range to midnight of the next day. For example, with
                    // start and end both set to today, the query gets today at midnight through
                    // tomorrow at midnight, so the whole selected end day falls inside the range.
                    filterEndDate = _filterEndDate.Value.AddDays(1);
                }
                // The backing fields are read directly. The start date is passed on unchanged.
                IEnumerable<CdrsModel> items = await GetItemsAsync(_filterStartDate, filterEndDate, filterCallingNumber, filterCalledNumber, FilterCallStatus.Key, FilterCallDirection.Key);
                // The list is cleared after the await, just before the rows are added, so that of
                // two loads running at once the later reply replaces the earlier one's rows.
                Collection.Clear();
                foreach (var cdrsModel in items)
                {
                    // Replaces the default rounding of 2 set in CdrsViewModel with the value from
                    // the settings.
                    Collection.Add(new CdrsViewModel(cdrsModel)
                    {
                        CostRound = _settingsHelper.Settings.CallHistorySettings.CostRound
                    });
                }
            }
            catch (Exception ex)
            {
                // The message of the exception is shown to the user; nothing is logged.
                using (var scope = IoC.Instance.BeginLifetimeScope())
                {
                    scope.Resolve<INotificationHelper>().ShowNotification(new NotificationViewModel()
                    {
                        Text = ex.Message,
                        NotificationType = Common.Models.Settings.NotificationType.Error
                    }, false);
                }
            }
            finally
            {
                IsVisibleProgressBar = false;
            }
        }

        [NotNull]
        protected async Task<IEnumerable<CdrsModel>> GetItemsAsync(DateTime? start, DateTime? end, [CanBeNull] string calling, [CanBeNull] string called, CdrsStatus status, CdrsDirection direction)
        {
            // ToArray runs inside the using block, so the records are fully read before the scope
            // is disposed. ConfigureAwait(false) applies only to this method; the caller's own
            // await still resumes where it started.
            using (var scope = IoC.Instance.BeginLifetimeScope())
            {
                return (await scope.Resolve<ICdrsHelper>().GetCdrsListAsync(start, end, calling, called, status, direction).ConfigureAwait(false)).ToArray();
            }
        }

        /// <summary>
        /// Writes the fields directly and so skips the range checks in the setters. The defaults
        /// are today to today, all statuses and all directions.
        /// </summary>
        private void InitFilters()
        {
            _filterStartDate = DateTime.Today;
            _filterEndDate = DateTime.Today;
            _filterCallingNumber = string.Empty;
            _filterCalledNumber = string.Empty;
            _filterCallStatus =
                CallStatuses.First(x => x.Key == CdrsStatus.Both);
            _filterCallDirection =
                CallDirections.First(x => x.Key == CdrsDirection.All);
        }

        public ICommand ApplyFiltersCommand { get; private set; }

        /// <summary>
        /// No validation here; any pair can be set.
        /// </summary>
        public KeyValuePair<CdrsDirection, string> FilterCallDirection
        {
            get => _filterCallDirection;
            set
            {
                _filterCallDirection = value;
                RaisePropertyChanged("FilterCallDirection");
            }
        }
        public IDictionary<CdrsDirection, string> CallDirections { get; set; }
        public KeyValuePair<CdrsStatus, string> FilterCallStatus
        {
            get => _filterCallStatus;
            set
            {
                _filterCallStatus = value;
                RaisePropertyChanged("FilterCallStatus");
            }
        }

        /// <summary>
        /// Fixed after construction; InitFilters and the view pick entries from it.
        /// </summary>
        public IDictionary<CdrsStatus, string> CallStatuses { get; }

        public string FilterCalledNumber
        {
            get => _filterCalledNumber;
            set
            {
                _filterCalledNumber = value;
                RaisePropertyChanged("FilterCalledNumber");
            }
        }
        public string FilterCallingNumber
        {
            get => _filterCallingNumber;
            set
            {
                _filterCallingNumber = value;
                RaisePropertyChanged("FilterCallingNumber");
            }
        }
        /// <summary>
        /// A value equal to the current one is ignored. Null is always stored. A date is stored
        /// only if the start date is set, the date is not before the start date, and the date is
        /// not after today. A rejected date leaves the field unchanged and raises no notification.
        /// </summary>
        public DateTime? FilterEndDate
        {
            get => _filterEndDate;
            set
            {
                if (_filterEndDate == value)
                {
                    return;
                }
                if (value == null)
                {
                    _filterEndDate = value;
                    RaisePropertyChanged("FilterEndDate");
                }
                // A null value is rejected by this check too, but only after it has been stored
                // above, so the early return does not undo it.
                if (value == null || FilterStartDate == null || value < FilterStartDate ||
                    value >= DateTime.Today.AddDays(1))
                {
                    return;
                }
                _filterEndDate = value;
                RaisePropertyChanged("FilterEndDate");
            }
        }
        /// <summary>
        /// A value equal to the current one is ignored. Null is always stored. A date is stored
        /// only if the end date is set and the date is not after it. Because the end date cannot be
        /// later than today, the start date cannot be either.
        /// </summary>
        public DateTime? FilterStartDate
        {
            get => _filterStartDate;
            set
            {
                if (_filterStartDate == value)
                {
                    return;
                }
                if (value == null)
                {
                    _filterStartDate = value;
                    RaisePropertyChanged("FilterStartDate");
                }
                if (value == null || FilterEndDate == null || value > FilterEndDate)
                {
                    return;
                }
                _filterStartDate = value;
                RaisePropertyChanged("FilterStartDate");
            }
        }

        /// <summary>
        /// Bound to the loading indicator; OnApplyFiltersCommand sets it on and off around each
        /// query.
        /// </summary>
        public bool IsVisibleProgressBar
        {
            get => _isVisibleProgressBar;
            set
            {
                _isVisibleProgressBar = value;
                RaisePropertyChanged(nameof(IsVisibleProgressBar));
            }
        }

        #endregion

        /// <summary>
        /// One logger shared by all instances; the two number commands write their warnings and
        /// errors to it.
        /// </summary>
        protected static readonly ILogger Log = LogManager.GetCurrentClassLogger();
    }
}
