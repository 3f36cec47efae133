/*
 * Runs a telephony control panel. It builds one panel container per saved layout entry, keeps
 * those panels filled from three polling loops, and turns commands and drag-and-drop gestures into
 * call actions: make a call, redirect, hang up and spy. The containers live in ViewSources, and
 * every typed list property reads or replaces the list of the first container of its type. The
 * loops share _controlPanelModel, NotFilteredCalls and the _isDrag, IsInit and IsMenuOpen flags,
 * and they skip a round while a drag, resize, menu or initialisation is in progress. Each call
 * action awaits _callHelper and hands the status code to an IProcessResponseHelper resolved in a
 * short-lived lifetime scope. Close writes the current container layout back into the layout
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autofac;
using BLL.Abstract;
using Common;
using Common.Concrete;
using Common.Enums;
using Common.Extensions;
using Common.Models.AnyNumber;
using Common.Models.Call;
using Common.Models.Conference;
using Common.Models.ControlPanel;
using Common.Models.Drag;
using Common.Models.Feature;
using Common.Models.Huntgroup;
using Common.Models.IVR;
using Common.Models.Mailbox;
using Common.Models.Number;
using Common.Models.PageGroup;
using Common.Models.PatternMenu;
using Common.Models.PhoneLine;
using Common.Models.Plugin;
using Common.Models.Queue;
using Common.Models.Settings;
using Common.Models.SIPAddress;
using Common.Models.UnlimitedList;
using Common.Models.User;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GUI.Comparers;
using GUI.Helpers;
using GUI.Messages;
using GUI.Models;
using GUI.Models.SIP;
using GUI.ViewModel.Abstract;
using GUI.ViewModel.ContainerViewModel;
using GUI.Windows;
using Newtonsoft.Json.Linq;
using NLog;
using GongSolutions.Wpf.DragDrop;
using Action = Common.Enums.Action;

namespace GUI.ViewModel
{
    /// <summary>
    /// Acts as both drop target and drag source for the drag-drop library, so containers can be
    /// reordered and items dropped onto other items. Creating an instance starts three polling
    /// loops, and none of them has an exit condition.
    /// </summary>
    public class ControlPanelViewModel : ViewModelBase, IViewModelBase, IDropTarget, IDragSource
    {
        #region Private property

        /// <summary>
        /// Static, so every instance writes through the same class logger.
        /// </summary>
        protected static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// All four helpers are resolved once from the IoC container in the constructor and are
        /// then shared by the commands, the drag-drop handlers and the polling loops.
        /// </summary>
        private readonly ICallHelper _callHelper;
        private readonly IControlPanelHelper _controlPanelHelper;
        private readonly IResizeHelper _resizeHelper;
        private readonly ISettingsHelper _settingsHelper;
        /// <summary>
        /// Holds the latest snapshot returned by GetCallData, and the small loop replaces it on
        /// every successful round. Its Calls and PhoneCalls feed UpdateTelephoneLines. Before the
        /// first snapshot arrives this is a fresh ControlPanelModel, which is why
        /// UpdateTelephoneLines falls back to an empty array when Calls is null.
        /// </summary>
        private ControlPanelModel _controlPanelModel;
        /// <summary>
        /// Captured from CurrentUser.IsLoggedIn once at construction, so IsEnabled does not follow
        /// later logins or logouts.
        /// </summary>
        private readonly bool _isEnabled;
        /// <summary>
        /// True from the first DragOver until Drop, Dropped or DragCancelled. While it is set, all
        /// three polling loops skip their work so the lists do not change under the cursor, and
        /// Appearance keeps the dragged item faded.
        /// </summary>
        private bool _isDrag;
        private bool _isVisibleProgressBar;
        /// <summary>
        /// The drop info from the most recent DragOver. The private drag properties below derive
        /// from it, and Appearance clears it once the drag ends.
        /// </summary>
        private IDropInfo _dropInfo;
        private IList<BaseContainerViewModel> _viewSources;
        /// <summary>
        /// Pauses between polling rounds: 0.3 s for calls, 5 s for phone lines and 60 s for
        /// features. Each pause starts after the round's work finishes, so the real period is the
        /// work time plus this delay.
        /// </summary>
        private const double UpdateSmallDelaySeconds = 0.3;
        private const double UpdateMediumDelaySeconds = 5d;
        private const double UpdateBigDelaySeconds = 60d;

        /// <summary>
        /// The commands
        /// </summary>
        public ICommand HangupCommand { get; set; }
        /// <summary>
        /// Bound with a RedirectValuesModel parameter. Any other parameter type is ignored by
        /// Redirect.
        /// </summary>
        public ICommand RedirectCommand { get; set; }
        /// <summary>
        /// Bound with a SpyValuesModel parameter. Spy ignores the call unless both the call and the
        /// prefix are set.
        /// </summary>
        public ICommand SpyCommand { get; set; }

        /// <summary>
        /// Set and cleared by the context menu commands. While it is true the small loop skips
        /// polling and UpdateCalls leaves Calls alone, so the items under an open menu are not
        /// replaced.
        /// </summary>
        private bool IsMenuOpen { get; set; }

        /// <summary>
        /// Hides the spy option when the settings list no predefined prefixes.
        /// </summary>
        public bool IsSpyVisible => SpyPrefixesMenuItems != null && SpyPrefixesMenuItems.Any();

        /// <summary>
        /// Rebuilt on every read. The first entry is a prompt that carries only a name, with Value
        /// left unset, and the predefined numbers from the SIP settings follow it in their stored
        /// order.
        /// </summary>
        public IEnumerable<BindableMenuItem> PredefinedNumberMenuItems =>
            new[] {new BindableMenuItem {Name = Properties.Resources.RedirectStartMessage}}
            .Concat(_settingsHelper.SIPSettings.PredefinedNumbers.Select(x => new BindableMenuItem { Name = x.Value, Value = x.Value }).ToArray()).ToArray();

        /// <summary>
        /// One menu item per predefined prefix, with the same text used as both name and value. Spy
        /// prepends the chosen value to the user number.
        /// </summary>
        public IEnumerable<BindableMenuItem> SpyPrefixesMenuItems =>
            _settingsHelper.SIPSettings.PredefinedPrefixes.Select(x => new BindableMenuItem {Name = x.Value, Value = x.Value}).ToArray();

        /// <summary>
        /// Runs as async void from a RelayCommand, so the command returns at the first await. The
        /// status code from the hang-up request is reported as a Hangup action, and the resolved
        /// response helper is disposed together with its scope.
        /// </summary>
        private async void Hangup(object sender)
        {
            if (!(sender is CallModel callModel)) return;

            int statusCode = await _callHelper.HangUpCallAsync(callModel);
            using (ILifetimeScope scope = IoC.Instance.BeginLifetimeScope())
            {
                scope.Resolve<IProcessResponseHelper>().ProcessResponse(statusCode, Action.Hangup);
            }
        }

        /// <summary>
        /// Dials a spy call on a user leg of the selected call. The supervisor dialog opens
        /// pre-filled with the stored supervisor number. Once the dialog is confirmed, that number
        /// is saved back to the settings even if no user number is found afterwards.
        /// </summary>
        private async void Spy(object sender)
        {
            if (!(sender is SpyValuesModel model && model.Call != null && 
                  !string.IsNullOrEmpty(model.Prefix))) return;

            SpyWindow spyWindow = new SpyWindow
            {
                Target = _settingsHelper.SIPSettings.Supervisor
            };
            // A null result, from closing the dialog without a choice, is treated the same as
            // cancelling.
            bool? result = spyWindow.ShowDialog();

            if (result != true) return;

            string userNumber = string.Empty;
            _settingsHelper.SIPSettings.Supervisor = spyWindow.Target;
            
            // Checks the source leg first: if the source type equals the display name of
            // CallType.User and a source number exists, that leg is used. Otherwise the
            // destination leg is tried under the same rule.
            if (!string.IsNullOrEmpty(model.Call.SType) && model.Call.SType == Enums.GetDisplayName(CallType.User) && !string.IsNullOrEmpty(model.Call.SNumber))
            {
                userNumber = model.Call.SNumber;
            } else if (!string.IsNullOrEmpty(model.Call.DType) && model.Call.DType == Enums.GetDisplayName(CallType.User) && !string.IsNullOrEmpty(model.Call.DNumber))
            {
                userNumber = model.Call.DNumber;
            }

            // The call has no user leg on either side, so nothing is dialled and no status is
            // reported.
            if (string.IsNullOrEmpty(userNumber)) return;

            // The supervisor's phone is the calling side, and it dials the prefix joined to the
            // user number. For example, prefix "9" and user number "2001" give Cnumber "92001",
            // with CallerId2 "2001".
            MakeCallModel makeCallModel = new MakeCallModel
            {
                Snumber = spyWindow.Target,
                Cnumber = $"{model.Prefix}{userNumber}",
                CallerId2 = userNumber
            };

            int statusCode = await _callHelper.CallsMakeAsync(makeCallModel);
            using (ILifetimeScope scope = IoC.Instance.BeginLifetimeScope())
            {
                scope.Resolve<IProcessResponseHelper>().ProcessResponse(statusCode, Action.Spy);
            }
        }

        /// <summary>
        /// Redirects an existing call by its UniqueId. The destination comes from the bound model's
        /// Number; when Number is empty, for example the prompt item whose Value is unset, a dialog
        /// asks for the destination instead.
        /// </summary>
        private async void Redirect(object obj)
        {
            if (!(obj is RedirectValuesModel model)) return;

            string destination = null;

            if (string.IsNullOrEmpty(model.Number))
            {
                var redirectWindow = new RedirectWindow();

                bool? result = redirectWindow.ShowDialog();
                // Only an explicit true from ShowDialog counts as confirmation. A false or null
                // result leaves destination null.
                if (result.HasValue && result == true)
                {
                    destination = redirectWindow.Target;
                }
            }
            else
            {
                destination = model.Number;
            }

            // Covers a cancelled dialog and an empty entry alike: no redirect is sent and no
            // status is reported.
            if (string.IsNullOrEmpty(destination)) return;

            int statusCode = await _callHelper.RedirectCallAsync(model.Call.UniqueId, destination);

            using (ILifetimeScope scope = IoC.Instance.BeginLifetimeScope())
            {
                scope.Resolve<IProcessResponseHelper>().ProcessResponse(statusCode, Action.Redirect);
            }
        }

        private void ContextMenuOpening()
        {
            IsMenuOpen = true;
        }

        private void ContextMenuClosing()
        {
            IsMenuOpen = false;
        }

        /// <summary>
        /// The unfiltered call list from the previous small-loop round. RaiseCallEvents compares it
        /// with the new list to find created, answered, updated and hung-up calls, so it must hold
        /// the full list and not the filtered one shown in Calls.
        /// </summary>
        private IList<CallModel> NotFilteredCalls { get; set; }
        #endregion

        #region Ctor

        /// <summary>
        /// Dependencies come from the static IoC container, not from parameters. NotFilteredCalls
        /// is set before the loops start because the small loop reads it.
        /// </summary>
        public ControlPanelViewModel()
        {
            _callHelper = IoC.Instance.Resolve<ICallHelper>();
            _controlPanelHelper = IoC.Instance.Resolve<IControlPanelHelper>();
            _settingsHelper = IoC.Instance.Resolve<ISettingsHelper>();
            _resizeHelper = IoC.Instance.Resolve<IResizeHelper>();
            _isVisibleProgressBar = true;
            _isEnabled = CurrentUser.IsLoggedIn;
            _controlPanelModel = new ControlPanelModel();
            ViewSources = new List<BaseContainerViewModel>();

            NotFilteredCalls = new List<CallModel>();

            // Init is async void and returns to the constructor at its first await while IsInit is
            // still true. The loops started below therefore skip their first round until the
            // initial features and lines have loaded.
            Init();

            // Every MainWindowMessage runs Init again. A message that arrives while Init is still
            // running is ignored; one that arrives afterwards rebuilds all containers from the
            // saved layout and reloads the data.
            Messenger.Default.Register<MainWindowMessage>(this, WindowLoaded);

            RemoveCallFilterItemCommand = new RelayCommand<CallFilterModel>(RemoveCallFilterItem);
            ClearCallFilterCommand = new RelayCommand(ClearCallFilter);

            HideCommand = new RelayCommand<BaseContainerViewModel>(OnHideCommand);
            ChangeColorCommand = new RelayCommand<BaseContainerViewModel>(ChangeColor);
            CloseCommand = new RelayCommand<BaseContainerViewModel>(OnCloseCommand);

            StateChangedCommand = new RelayCommand(SelectGroup);
            AddTelephoneGroupCommand = new RelayCommand(AddTelephoneGroup);

            HangupCommand = new RelayCommand<object>(Hangup);
            RedirectCommand = new RelayCommand<object>(Redirect);
            SpyCommand = new RelayCommand<object>(Spy);

            SelectAllDefaultGroupsCommand = new RelayCommand(SelectAllDefaultGroups);
            DeselectAllDefaultGroupsCommand = new RelayCommand(DeselectAllDefaultGroups);
            SelectAllCustomGroupsCommand = new RelayCommand(SelectAllCustomGroups);
            DeselectAllCustomGroupsCommand = new RelayCommand(DeselectAllCustomGroups);
            RemoveCustomGroupPhoneLineItemCommand = new RelayCommand<PhoneLineModel>(RemoveCustomGroupPhoneLineItem);

            ContextMenuOpeningCommand = new RelayCommand(ContextMenuOpening);
            ContextMenuClosingCommand = new RelayCommand(ContextMenuClosing);

#pragma warning disable 4014
            UpdateWithBigPeriodLoopAsync().ConfigureAwait(false);
            UpdateWithMediumPeriodLoopAsync().ConfigureAwait(false);
            UpdateWithSmallPeriodLoopAsync().ConfigureAwait(false);
#pragma warning restore 4014
        }

        #endregion

        #region Properties
        /// <summary>
        /// Replacing the container list clears IsInitialized. The next poll then only records a
        /// baseline in NotFilteredCalls and raises no browser call events against a snapshot taken
        /// from the old containers.
        /// </summary>
        public IList<BaseContainerViewModel> ViewSources
        {
            get { return _viewSources; }
            set
            {
                _viewSources = value;
                IsInitialized = false;
            }
        }
        public bool IsInitialized { get; set; }
        /// <summary>
        /// Every container except the user-made phone line groups counts as a default panel. The
        /// select and deselect-all commands for default groups work on this set.
        /// </summary>
        public IEnumerable<BaseContainerViewModel> DefaultViewSources => ViewSources.Where(x => !(x is PhoneLinesGroupContainerViewModel));
        /// <summary>
        /// Only the phone line group containers, which the user can add and delete.
        /// </summary>
        public IEnumerable<BaseContainerViewModel> CustomViewSources => ViewSources.OfType<PhoneLinesGroupContainerViewModel>();
        public bool IsEnabled => _isEnabled;
        /// <summary>
        /// When the settings hold no filter collection, each read returns a new empty collection,
        /// so adds and removes made through it are not kept.
        /// </summary>
        public ObservableCollection<CallFilterModel> CallFilterList => _settingsHelper.CallFilters ?? new ObservableCollection<CallFilterModel>();

        /// <summary>
        /// Unlike most list properties here, the getter returns the live list of the first phone
        /// lines container and not a copy. The setter also refreshes every custom group.
        /// </summary>
        public IEnumerable<PhoneLineModel> PhoneLineList
        {
            get
            {
                var pc = ViewSources.OfType<PhoneLinesContainerViewModel>().FirstOrDefault();
                if (pc == null)
                {
                    return new ObservableCollection<PhoneLineModel>();
                }
                return pc.List;
            }
            set
            {
                var pc = ViewSources.OfType<PhoneLinesContainerViewModel>().FirstOrDefault();
                if (pc != null)
                {
                    pc.List = new ObservableCollection<PhoneLineModel>(value.ToList());
                }

                foreach (var pl in ViewSources.OfType<PhoneLinesGroupContainerViewModel>())
                {
                    // The loop below enumerates pl.List while changing a separate copy, because
                    // removing from or inserting into the collection being enumerated would throw.
                    var items = pl.List.ToList();

                    foreach (var item in pl.List)
                    {
                        var newItem = value.FirstOrDefault(v => v.Id == item.Id);
                        if (newItem == null)
                        {
                            continue;
                        }

                        var index = items.IndexOf(item);
                        if (index == -1)
                        {
                            continue;
                        }

                        items.Remove(item);
                        var copy = new PhoneLineModel();
                        // The group gets its own PhoneLineModel, so setting IsCloseAvailable to
                        // true affects only the group's entry and not the object in the main list.
                        newItem.CopyAll(copy);
                        copy.IsCloseAvailable = true;
                        items.Insert(index, copy);
                    }

                    // Assigning a new collection, instead of editing the old one, hands the group
                    // a whole new list in a single assignment.
                    pl.List = new ObservableCollection<PhoneLineModel>(items);
                }
            }
        }

        /// <summary>
        /// Null when the layout has no calls container. The small loop checks for this before
        /// polling, and UpdateCalls depends on that check.
        /// </summary>
        public ICollection<CallModel> Calls => ViewSources.OfType<CallsContainerViewModel>().FirstOrDefault()?.List;

        /// <summary>
        /// This getter and its siblings for hunt groups, feature codes, mailboxes, numbers, page
        /// groups, pattern menus, queues, SIP addresses, unlimited access and plugins return a new
        /// collection copied from the container, so changing the returned collection does not reach
        /// the panel. Their setters do nothing when the layout has no container of that type.
        /// </summary>
        public ObservableCollection<IVRModel> IVRList
        {
            get
            {
                var pc = ViewSources.OfType<IVRsContainerViewModel>().FirstOrDefault();
                if (pc == null)
                {
                    return new ObservableCollection<IVRModel>();
                }
                return new ObservableCollection<IVRModel>(pc.List);
            }
            // UpdateFeatures assigns through this setter, so a missing container means that
            // feature data is fetched and then dropped.
            set
            {
                var pc = ViewSources.OfType<IVRsContainerViewModel>().FirstOrDefault();
                if (pc != null)
                {
                    pc.List = value;
                }
            }
        }

        public ObservableCollection<HuntGroupModel> HuntGroupList
        {
            get
            {
                var pc = ViewSources.OfType<HuntGroupsContainerViewModel>().FirstOrDefault();
                if (pc == null)
                {
                    return new ObservableCollection<HuntGroupModel>();
                }
                return new ObservableCollection<HuntGroupModel>(pc.List);
            }
            set
            {
                var pc = ViewSources.OfType<HuntGroupsContainerViewModel>().FirstOrDefault();
                if (pc != null)
                {
                    pc.List = value;
                }
            }
        }

        public ObservableCollection<FeatureCodeModel> FeatureCodeList
        {
            get
            {
                var pc = ViewSources.OfType<FeatureCodesContainerViewModel>().FirstOrDefault();
                if (pc == null)
                {
                    return new ObservableCollection<FeatureCodeModel>();
                }
                return new ObservableCollection<FeatureCodeModel>(pc.List);
            }
            set
            {
                var pc = ViewSources.OfType<FeatureCodesContainerViewModel>().FirstOrDefault();
                if (pc != null)
                {
                    pc.List = value;
                }
            }
        }

        public ObservableCollection<MailboxModel> MailboxList
        {
            get
            {
                var pc = ViewSources.OfType<MailboxesContainerViewModel>().FirstOrDefault();
                if (pc == null)
                {
                    return new ObservableCollection<MailboxModel>();
                }
                return new ObservableCollection<MailboxModel>(pc.List);
            }
            set
            {
                var pc = ViewSources.OfType<MailboxesContainerViewModel>().FirstOrDefault();
                if (pc != null)
                {
                    pc.List = value;
                }
            }
        }

        public ObservableCollection<NumberModel> NumberList
        {
            get
            {
                var pc = ViewSources.OfType<NumbersContainerViewModel>().FirstOrDefault();
                if (pc == null)
                {
                    return new ObservableCollection<NumberModel>();
                }
                return new ObservableCollection<NumberModel>(pc.List);
            }
            set
            {
                var pc = ViewSources.OfType<NumbersContainerViewModel>().FirstOrDefault();
                if (pc != null)
                {
                    pc.List = value;
                }
            }
        }

        public ObservableCollection<PageGroupModel> PageGroupList
        {
            get
            {
                var pc = ViewSources.OfType<PageGroupsContainerViewModel>().FirstOrDefault();
                if (pc == null)
                {
                    return new ObservableCollection<PageGroupModel>();
                }
                return new ObservableCollection<PageGroupModel>(pc.List);
            }
            set
            {
                var pc = ViewSources.OfType<PageGroupsContainerViewModel>().FirstOrDefault();
                if (pc != null)
                {
                    pc.List = value;
                }
            }
        }

        public ObservableCollection<PatternMenuModel> PatternMenuList
        {
            get
            {
                var pc = ViewSources.OfType<PatternMenusContainerViewModel>().FirstOrDefault();
                if (pc == null)
                {
                    return new ObservableCollection<PatternMenuModel>();
                }
                return new ObservableCollection<PatternMenuModel>(pc.List);
            }
            set
            {
                var pc = ViewSources.OfType<PatternMenusContainerViewModel>().FirstOrDefault();
                if (pc != null)
                {
                    pc.List = value;
                }
            }
        }

        public ObservableCollection<QueueModel> QueueList
        {
            get
            {
                var pc = ViewSources.OfType<QueuesContainerViewModel>().FirstOrDefault();
                if (pc == null)
                {
                    return new ObservableCollection<QueueModel>();
                }
                return new ObservableCollection<QueueModel>(pc.List);
            }
            set
            {
                var pc = ViewSources.OfType<QueuesContainerViewModel>().FirstOrDefault();
                if (pc != null)
                {
                    pc.List = value;
                }
            }
        }

        public ObservableCollection<SIPAddressModel> SIPAddressList
        {
            get
            {
                var pc = ViewSources.OfType<SIPAddressesContainerViewModel>().FirstOrDefault();
                if (pc == null)
                {
                    return new ObservableCollection<SIPAddressModel>();
                }
                return new ObservableCollection<SIPAddressModel>(pc.List);
            }
            set
            {
                var pc = ViewSources.OfType<SIPAddressesContainerViewModel>().FirstOrDefault();
                if (pc != null)
                {
                    pc.List = value;
                }
            }
        }

        /// <summary>
        /// Unlike the sibling list properties, this getter returns the container's live list and
        /// not a copy.
        /// </summary>
        public ObservableCollection<ConferenceModel> ConferenceList
        {
            get
            {
                var pc = ViewSources.OfType<ConferencesContainerViewModel>().FirstOrDefault();
                if (pc == null)
                {
                    return new ObservableCollection<ConferenceModel>();
                }
                return pc.List;
            }
            set
            {
                var pc = ViewSources.OfType<ConferencesContainerViewModel>().FirstOrDefault();
                if (pc != null)
                {
                    pc.List = value;
                }
            }
        }

        public ObservableCollection<UnlimitedAccessModel> UnlimitedAccessList
        {
            get
            {
                var pc = ViewSources.OfType<UnlimitedAccessesContainerViewModel>().FirstOrDefault();
                if (pc == null)
                {
                    return new ObservableCollection<UnlimitedAccessModel>();
                }
                return new ObservableCollection<UnlimitedAccessModel>(pc.List);
            }
            set
            {
                var pc = ViewSources.OfType<UnlimitedAccessesContainerViewModel>().FirstOrDefault();
                if (pc != null)
                {
                    pc.List = value;
                }
            }
        }

        public ObservableCollection<PluginModel> PluginList
        {
            get
            {
                var pc = ViewSources.OfType<PluginsContainerViewModel>().FirstOrDefault();
                if (pc == null)
                {
                    return new ObservableCollection<PluginModel>();
                }
                return new ObservableCollection<PluginModel>(pc.List);
            }
            set
            {
                var pc = ViewSources.OfType<PluginsContainerViewModel>().FirstOrDefault();
                if (pc != null)
                {
                    pc.List = value;
                }
            }
        }

        /// <summary>
        /// The number stored in the first entry of the any-number container. It reads as an empty
        /// string when either the container or the entry is missing. Drop uses this value when
        /// something is dropped onto an any-number item.
        /// </summary>
        public string AnyNumber
        {
            get
            {
                var pc = ViewSources.OfType<AnyNumberContainerViewModel>().FirstOrDefault();
                if (pc == null) return string.Empty;
                var model = pc.List.FirstOrDefault();
                if (model != null) return model.Number;
                return string.Empty;
            }
            // Does nothing when there is no entry to write to. Otherwise it writes the number and
            // raises the change notification, because the entry itself is not wrapped by this view
            // model.
            set
            {
                var model = ViewSources.OfType<AnyNumberContainerViewModel>().FirstOrDefault()?.List.FirstOrDefault();
                if (model == null) return;
                model.Number = value;
                RaisePropertyChanged(nameof(AnyNumber));
            }
        }

        public RelayCommand<CallFilterModel> RemoveCallFilterItemCommand { get; set; }
        public RelayCommand ClearCallFilterCommand { get; set; }

        /// <summary>
        /// The hide container command
        /// </summary>
        public ICommand HideCommand { get; private set; }
        /// <summary>
        /// Get-only, so the constructor is the only place that can assign it.
        /// </summary>
        public ICommand CloseCommand { get; }

        public ICommand ChangeColorCommand { get; private set; }
        public ICommand AddTelephoneGroupCommand { get; private set; }
        public ICommand RemoveCustomGroupPhoneLineItemCommand { get; set; }
        public ICommand SelectAllDefaultGroupsCommand { get; set; }
        public ICommand DeselectAllDefaultGroupsCommand { get; set; }
        public ICommand SelectAllCustomGroupsCommand { get; set; }
        public ICommand DeselectAllCustomGroupsCommand { get; set; }
        public ICommand StateChangedCommand { get; set; }
        public ICommand ContextMenuOpeningCommand { get; set; }
        public ICommand ContextMenuClosingCommand { get; set; }

        /// <summary>
        /// True when at least one default panel is hidden. The comparison with true turns a null
        /// from the conditional operator into false. The command handlers below re-raise this flag
        /// and its three siblings after every visibility change.
        /// </summary>
        public bool IsSelectAllDefaultGroupsEnabled
        {
            get
            {
                return DefaultViewSources?.Any(c => !c.IsVisible) == true;
            }
        }
        public bool IsDeselectAllDefaultGroupsEnabled
        {
            get
            {
                return DefaultViewSources?.Any(c => c.IsVisible) == true;
            }
        }
        public bool IsSelectAllCustomGroupsEnabled
        {
            get
            {
                return CustomViewSources?.Any(c => !c.IsVisible) == true;
            }
        }
        public bool IsDeselectAllCustomGroupsEnabled
        {
            get
            {
                return CustomViewSources?.Any(c => c.IsVisible) == true;
            }
        }

        /// <summary>
        /// Raises a notification on every set, so Init can show and hide the progress bar around
        /// the initial load.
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

        /// <summary>
        /// Reads and writes the layout settings directly and raises no change notification.
        /// </summary>
        public bool IsExpandMenu
        {
            get => _settingsHelper.Settings.LayoutSettings.IsExpandMenu;
            set => _settingsHelper.Settings.LayoutSettings.IsExpandMenu = value;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Async void, so callers do not wait for it. IsInit blocks a second run while one is in
        /// progress and also pauses all three loops. The containers are rebuilt first so the
        /// fetches below fill the new ones. Features load before phone lines, one after the other.
        /// Both update methods catch their own exceptions, so the flag and the progress bar are
        /// cleared after a failed fetch as well.
        /// </summary>
        public async void Init()
        {
            if(IsInit) return;
            IsInit = true;
            IsVisibleProgressBar = true;

            InitViewSources();

            RaisePropertyChanged(nameof(IsSelectAllDefaultGroupsEnabled));
            RaisePropertyChanged(nameof(IsDeselectAllDefaultGroupsEnabled));
            RaisePropertyChanged(nameof(IsSelectAllCustomGroupsEnabled));
            RaisePropertyChanged(nameof(IsDeselectAllCustomGroupsEnabled));

            await UpdateFeatures();
            await UpdateTelephoneLines();

            IsInit = false;
            IsVisibleProgressBar = false;
        }

        /// <summary>
        /// Replaces the saved layout list with one entry per container, in the current ViewSources
        /// order. This order includes any reordering done by dragging containers onto each other.
        /// </summary>
        public void Close()
        {
            var source = ViewSources.Select(GetLayoutModel).ToList();
            _settingsHelper.Settings.LayoutSettings.LayoutSettingsList = source;
        }

        public bool IsInit { get; set; }

        /// <summary>
        /// Wraps the groups in an observable collection and subscribes before assigning it. Later
        /// adds and removes, from AddTelephoneGroup or OnCloseCommand, then refresh the default and
        /// custom views and the button states.
        /// </summary>
        private void InitViewSources()
        {
            var list = new ObservableCollection<BaseContainerViewModel>(GetGroups());
            list.CollectionChanged += OnViewSourcesCollectionChanged;
            ViewSources = list;
            RaisePropertyChanged(nameof(ViewSources));
            RaisePropertyChanged(nameof(DefaultViewSources));
            RaisePropertyChanged(nameof(CustomViewSources));
        }

        /// <summary>
        /// Removes the given line from every custom group that contains it. Groups without it are
        /// left unchanged, and a null argument does nothing.
        /// </summary>
        private void RemoveCustomGroupPhoneLineItem(PhoneLineModel model)
        {
            if (model == null) return;

            foreach  (var viewSource in CustomViewSources)
            {
                (viewSource as PhoneLinesGroupContainerViewModel)?.List.Remove(model);
            }
        }

        /// <summary>
        /// This method and the three below change visibility in bulk, then re-raise the four enable
        /// flags so the select and deselect buttons match the new state.
        /// </summary>
        private void SelectAllDefaultGroups()
        {
            if (DefaultViewSources == null) return;
            foreach (var viewSource in DefaultViewSources)
            {
                viewSource.IsVisible = true;
            }
            SelectGroup();
        }
        private void DeselectAllDefaultGroups()
        {
            if (DefaultViewSources == null) return;
            foreach (var viewSource in DefaultViewSources)
            {
                viewSource.IsVisible = false;
            }
            SelectGroup();
        }
        private void SelectAllCustomGroups()
        {
            if (CustomViewSources == null) return;
            foreach (var viewSource in CustomViewSources)
            {
                viewSource.IsVisible = true;
            }
            SelectGroup();
        }
        private void DeselectAllCustomGroups()
        {
            if (CustomViewSources == null) return;
            foreach (var viewSource in CustomViewSources)
            {
                viewSource.IsVisible = false;
            }
            SelectGroup();
        }

        /// <summary>
        /// Only re-raises the four select and deselect enable flags. Visibility itself is changed
        /// by the callers.
        /// </summary>
        private void SelectGroup()
        {
            RaisePropertyChanged(nameof(IsSelectAllDefaultGroupsEnabled));
            RaisePropertyChanged(nameof(IsDeselectAllDefaultGroupsEnabled));
            RaisePropertyChanged(nameof(IsSelectAllCustomGroupsEnabled));
            RaisePropertyChanged(nameof(IsDeselectAllCustomGroupsEnabled));
        }

        /// <summary>
        /// Raised whenever a container is added to or removed from ViewSources, because the derived
        /// default and custom sequences would otherwise show stale content.
        /// </summary>
        protected virtual void OnViewSourcesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(DefaultViewSources));
            RaisePropertyChanged(nameof(CustomViewSources));
            SelectGroup();
        }

        /// <summary>
        /// Only containers that allow deletion can be closed, and only after the user confirms with
        /// Yes. Removing the container raises CollectionChanged, which refreshes the views.
        /// </summary>
        protected virtual void OnCloseCommand(BaseContainerViewModel model)
        {
            if (model == null) return;
            if(!model.CanDelete) return;

            var result = MessageBox.Show(
                $"This will delete group \"{model.Text}\".{Environment.NewLine}Are you sure?",
                "Enswitch", MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result != MessageBoxResult.Yes) return;

            ViewSources.Remove(model);

            // Only phone line groups also have their layout entry removed from the settings, using
            // the model passed in when the group was built.
            if (!(model is PhoneLinesGroupContainerViewModel pModel)) return;

            _settingsHelper.Settings.LayoutSettings.LayoutSettingsList.Remove(pModel.Model);
        }

        /// <summary>
        /// Starts a new group with default height and visibility. The group is added to the panel
        /// and to the saved layout only if the details dialog was applied; closing the dialog in
        /// any other way adds nothing.
        /// </summary>
        private void AddTelephoneGroup()
        {
            var layout = new LayoutModel
            {
                Name = "New Group",
                IsVisible = true,
                Type = ControlPanelElement.PhoneLineGroup,
                Height = LayoutSettingsModel.DefaultHeight
            };

            var vm = new GroupDetailsWindowViewModel(layout) {ApplyContent = "Create"};
            var groupDetailsWindow = new GroupDetailsWindow
            {
                DataContext = vm,
                Owner = Application.Current.Windows.OfType<MainWindow>().FirstOrDefault()
            };
            groupDetailsWindow.ShowDialog();

            if (!vm.IsApplied) return;
            ViewSources.Add(new PhoneLinesGroupContainerViewModel(vm.Model));
            _settingsHelper.Settings.LayoutSettings.LayoutSettingsList.Add(vm.Model);
        }

        /// <summary>
        /// Builds the containers in the order of the saved layout entries. Each element type gets
        /// at most one container, and the first entry of that type wins, except phone line groups,
        /// which get one container per entry. For example, entries [Call, Queue, Call,
        /// PhoneLineGroup, PhoneLineGroup] give Calls, Queues and two groups. Types not listed in
        /// the switch are skipped.
        /// </summary>
        protected IEnumerable<BaseContainerViewModel> GetGroups()
        {
            var list = new List<BaseContainerViewModel>();
            foreach (var element in _settingsHelper.Settings.LayoutSettings.LayoutSettingsList)
            {
                switch (element.Type)
                {
                    case ControlPanelElement.Any:
                        // Only the any-number container and the phone line groups receive their
                        // layout entry. The other containers are built without one.
                        if(list.All(gr => gr.ElementType != element.Type)) list.Add(new AnyNumberContainerViewModel(element));
                        break;
                    case ControlPanelElement.Call:
                        if (list.All(gr => gr.ElementType != element.Type)) list.Add(new CallsContainerViewModel());
                        break;
                    case ControlPanelElement.Conference:
                        if (list.All(gr => gr.ElementType != element.Type)) list.Add(new ConferencesContainerViewModel());
                        break;
                    case ControlPanelElement.FeatureCode:
                        if (list.All(gr => gr.ElementType != element.Type)) list.Add(new FeatureCodesContainerViewModel());
                        break;
                    case ControlPanelElement.HuntGroup:
                        if (list.All(gr => gr.ElementType != element.Type)) list.Add(new HuntGroupsContainerViewModel());
                        break;
                    case ControlPanelElement.IVR:
                        if (list.All(gr => gr.ElementType != element.Type)) list.Add(new IVRsContainerViewModel());
                        break;
                    case ControlPanelElement.Mailbox:
                        if (list.All(gr => gr.ElementType != element.Type)) list.Add(new MailboxesContainerViewModel());
                        break;
                    case ControlPanelElement.Number:
                        if (list.All(gr => gr.ElementType != element.Type)) list.Add(new NumbersContainerViewModel());
                        break;
                    case ControlPanelElement.PageGroup:
                        if (list.All(gr => gr.ElementType != element.Type)) list.Add(new PageGroupsContainerViewModel());
                        break;
                    case ControlPanelElement.PatternMenu:
                        if (list.All(gr => gr.ElementType != element.Type)) list.Add(new PatternMenusContainerViewModel());
                        break;
                    case ControlPanelElement.Plugin:
                        if (list.All(gr => gr.ElementType != element.Type)) list.Add(new PluginsContainerViewModel());
                        break;
                    case ControlPanelElement.Queue:
                        if (list.All(gr => gr.ElementType != element.Type)) list.Add(new QueuesContainerViewModel());
                        break;
                    case ControlPanelElement.SipAddress:
                        if (list.All(gr => gr.ElementType != element.Type)) list.Add(new SIPAddressesContainerViewModel());
                        break;
                    case ControlPanelElement.Phoneline:
                        if (list.All(gr => gr.ElementType != element.Type)) list.Add(new PhoneLinesContainerViewModel());
                        break;
                    case ControlPanelElement.PhoneLineGroup:
                        list.Add(new PhoneLinesGroupContainerViewModel(element));
                        break;
                    case ControlPanelElement.UnlimitedAccess:
                        if (list.All(gr => gr.ElementType != element.Type)) list.Add(new UnlimitedAccessesContainerViewModel());
                        break;
                }
            }
            return list;
        }

        public void RemoveCallFilterItem(CallFilterModel model)
        {
            CallFilterList.Remove(model);
        }

        public void ClearCallFilter()
        {
            CallFilterList.Clear();
        }

        private void OnHideCommand(BaseContainerViewModel container)
        {
            if (container == null) return;
            container.IsVisible = false;
            SelectGroup();
        }

        /// <summary>
        /// With no filters every call passes. Otherwise a call is kept when at least one filter
        /// matches it.
        /// </summary>
        private IEnumerable<CallModel> FilterCalls(IEnumerable<CallModel> calls)
        {
            return calls.Where(FilterCalls);
        }

        private bool FilterCalls(CallModel call)
        {
            if (!CallFilterList.Any()) return true;
            return CallFilterList.Any(filter => FilterCalls(call, filter));
        }

        /// <summary>
        /// A filter matches when its FeatureCode exactly equals any one of the five number fields
        /// of the call, using case-sensitive string equality. For example, filter "2001" keeps a
        /// call whose SNumber is "2001" whatever its other fields hold.
        /// </summary>
        private bool FilterCalls(CallModel call, CallFilterModel filter)
        {
            return filter.FeatureCode.Equals(call.CNumber) ||
                   filter.FeatureCode.Equals(call.SNumber) ||
                   filter.FeatureCode.Equals(call.DNumber) ||
                   filter.FeatureCode.Equals(call.Caller) ||
                   filter.FeatureCode.Equals(call.Called);
        }

        /// <summary>
        /// Handler for the MainWindowMessage registered in the constructor. The message content is
        /// not used.
        /// </summary>
        private void WindowLoaded(MainWindowMessage mainWindowMessage)
        {
            Init();
        }

        /// <summary>
        /// The colour dialog reports its result through its view model. A missing view model or a
        /// dialog closed without choosing leaves the brush unchanged.
        /// </summary>
        private void ChangeColor(BaseContainerViewModel element)
        {
            var colorWindow = new ChangeColorWindow();
            colorWindow.ShowDialog();

            var vm = colorWindow.DataContext as ChangeColorViewModel;
            if(vm == null || vm.IsCloseDown) return;

            element.IconBrush = vm.SelectedColor;
        }

        /// <summary>
        /// Captures the layout state saved by Close. The colour is stored only for solid colour
        /// brushes and is written as hex, so other brush types are not saved. Lines are set only
        /// for non-empty phone line groups, as line Ids, and for non-empty any-number containers,
        /// as number values; otherwise Lines stays unset.
        /// </summary>
        private LayoutModel GetLayoutModel(BaseContainerViewModel model)
        {
            var layoutModel = new LayoutModel
            {
                Height = model.Height,
                Width = model.Width,
                IsPin = model.IsPin,
                IsVisible = model.IsVisible,
                Name = model.Text,
                Type = model.ElementType
            };

            if (model.IconBrush is System.Windows.Media.SolidColorBrush brush)
            {
                layoutModel.Color = brush.Color.ToHex();
            }

            if (model.ElementType == ControlPanelElement.PhoneLineGroup)
            {
                if (model is PhoneLinesGroupContainerViewModel pModel && pModel.List.Any())
                {
                    layoutModel.Lines = pModel.List.Select(x => new LayoutModel.Line() {Id = x.Id}).ToArray();
                }
            }

            if (model.ElementType == ControlPanelElement.Any)
            {
                if (model is AnyNumberContainerViewModel aModel && aModel.List.Any())
                {
                    layoutModel.Lines = aModel.List.Select(x => new LayoutModel.Line() { Value = x.Number }).ToArray();
                }
            }

            return layoutModel;
        }
        #endregion

        #region IDragSource Members

        /// <summary>
        /// These drag properties are views of _dropInfo. They all return null when no DragOver has
        /// been seen since the last drag ended, or when the data or target is of another type.
        /// </summary>
        private BaseContainerViewModel BaseContainerViewModelSource => _dropInfo?.Data as BaseContainerViewModel;
        private BaseContainerViewModel BaseContainerViewModelTarget => _dropInfo?.TargetItem as BaseContainerViewModel;

        private PhoneLineModel PhoneLineModelSource => _dropInfo?.Data as PhoneLineModel;
        private DraggableModel DraggableModelSource => _dropInfo?.Data as DraggableModel;

        private ListViewItem ListViewItemVisualSource => _dropInfo?.DragInfo.VisualSourceItem as ListViewItem;
        /// <summary>
        /// Looks at the DataContext of the visual target, not the target item, so any drop over a
        /// group's list area counts, even between items.
        /// </summary>
        private PhoneLinesGroupContainerViewModel PhoneLinesGroupContainerViewModelTarget => (_dropInfo?.VisualTarget as FrameworkElement)?.DataContext as PhoneLinesGroupContainerViewModel;

        /// <summary>
        /// No drag starts during a resize. A container can be dragged only when it is not pinned,
        /// and any other item only when it is a DraggableModel whose IsCanDrag is set.
        /// </summary>
        public bool CanStartDrag(IDragInfo dragInfo)
        {
            if (_resizeHelper.IsResize) return false;

            var sourceItem = dragInfo.SourceItem as BaseContainerViewModel;
            var dragModel = dragInfo.SourceItem as DraggableModel;
            if (sourceItem != null) return !sourceItem.IsPin;
            return dragModel != null && dragModel.IsCanDrag;
        }

        /// <summary>
        /// Clearing the flag before Appearance makes it restore the source's opacity and forget the
        /// stored drop info.
        /// </summary>
        public void DragCancelled()
        {
            _isDrag = false;
            Appearance();
        }

        /// <summary>
        /// Same reset as DragCancelled. Actions for the drop itself are handled in Drop.
        /// </summary>
        public void Dropped(IDropInfo dropInfo)
        {
            _isDrag = false;
            Appearance();
        }

        // AKA OnDragStart
        public virtual void StartDrag(IDragInfo dragInfo)
        {
            // A single selected item is dragged as itself. Several items become one typed list.
            // When there are none, Data keeps whatever it already held.
            var items = dragInfo.SourceItems.Cast<object>();
            var count = items.Count();
            if (count == 1)
            {
                dragInfo.Data = items.First();
            }
            else if (count > 1)
            {
                dragInfo.Data = GongSolutions.Wpf.DragDrop.Utilities.TypeUtilities.CreateDynamicallyTypedList(dragInfo.SourceItems);
            }
            // Copy or Move is offered only when there is data. The drop target narrows this in
            // DragOver.
            dragInfo.Effects = dragInfo.Data != null ? DragDropEffects.Copy | DragDropEffects.Move : DragDropEffects.None;
        }

        #endregion IDragSource Members

        #region IDropTarget Members

        /// <summary>
        /// Stores the drop info before calling Appearance, because Appearance and the derived drag
        /// properties read it to fade the dragged item.
        /// </summary>
        public void DragOver(IDropInfo dropInfo)
        {
            _isDrag = true;
            _dropInfo = dropInfo;
            Appearance();

            var draggedData = dropInfo.Data;
            var targetItem = dropInfo.TargetItem;
            // True when the list box under the cursor is bound to a generic collection whose item
            // type is CallFilterModel, meaning the pointer is over the call filter list.
            var isCallFilterList = (dropInfo.VisualTarget as ListBox)?.ItemsSource.GetType().GetGenericArguments()[0] == typeof(CallFilterModel);
            // Dropping nothing, dropping an item onto itself, moving a container onto a
            // non-container or the reverse, and dropping a container onto a pinned one all return
            // here without setting effects or an adorner.
            if (draggedData == null || draggedData == targetItem ||
                ((BaseContainerViewModelSource != null && BaseContainerViewModelTarget == null) || 
                (BaseContainerViewModelTarget != null && BaseContainerViewModelSource == null)
                || (BaseContainerViewModelSource != null && BaseContainerViewModelTarget != null && BaseContainerViewModelTarget.IsPin)))
            {
                return;
            }

            // Containers and draggable items that allow dragging get a highlight and a Move
            // effect.
            if (BaseContainerViewModelSource != null || (DraggableModelSource != null && DraggableModelSource.IsCanDrag))
            {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                dropInfo.Effects = DragDropEffects.Move;
            }

            // A phone line whose IsCanBeTarget is false gets no effect and no adorner unless it is
            // over a phone line group or the call filter list. This overrides the Move set just
            // above.
            if (PhoneLineModelSource != null && !PhoneLineModelSource.IsCanBeTarget && PhoneLinesGroupContainerViewModelTarget == null && !isCallFilterList)
            {
                dropInfo.DropTargetAdorner = null;
                dropInfo.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Async void handler that ends the drag first, then runs a series of independent checks on
        /// the source and target types. Only the last status code set is reported, and if no action
        /// set one, nothing is reported.
        /// </summary>
        public async void Drop(IDropInfo dropInfo)
        {
            _isDrag = false;
            Appearance();

            var source = dropInfo.Data;
            var target = dropInfo.TargetItem;

            // Layout movement
            var baseContainerViewModelSource = source as BaseContainerViewModel;
            var baseContainerViewModelTarget = target as BaseContainerViewModel;
            // Two containers dropped on each other are reordered in ViewSources. Close saves that
            // order.
            if (baseContainerViewModelSource != null && baseContainerViewModelTarget != null)
            {
                MoveElements(baseContainerViewModelSource, baseContainerViewModelTarget);
            }

            var phoneLineModelSource = source as PhoneLineModel;
            var phoneLineModelTarget = target as PhoneLineModel;
            var callModelSource = source as CallModel;
            var anyNumberSource = source as AnyNumberModel;
            var iVRModelTarget = target as IVRModel;
            var huntGroupModelTarget = target as HuntGroupModel;
            var featureCodeModelTarget = target as FeatureCodeModel;
            var sipAddressModelTarget = target as SIPAddressModel;
            var conferenceModelTarget = target as ConferenceModel;
            var mailboxModelTarget = target as MailboxModel;
            var numberModelTarget = target as NumberModel;
            var pageGroupModelTarget = target as PageGroupModel;
            var patternMenuModelTarget = target as PatternMenuModel;
            var queueModelTarget = target as QueueModel;
            var unlimitedAccessModelTarget = target as UnlimitedAccessModel;
            var visualListBox = dropInfo.VisualTarget as ListBox;
            var anyNumberTarget = target as AnyNumberModel;

            // Stays null unless a call action runs. That is how the end of the method tells an
            // actual call request apart from a drag that only moved panels or added filters.
            var statusCode = default(int?);
            
            // Line to line
            if (phoneLineModelSource != null)
            {
                // A phone line dropped over a group is added as a copy, with its close button
                // enabled, unless a line with the same Id is already in the group. The check
                // compares Ids, not object references.
                var plContainer = (dropInfo.VisualTarget as FrameworkElement)?.DataContext as PhoneLinesGroupContainerViewModel;
                if (plContainer != null && plContainer.List.All(x => x.Id != phoneLineModelSource.Id))
                {
                    var copy = new PhoneLineModel();
                    phoneLineModelSource.CopyAll(copy);
                    copy.IsCloseAvailable = true;
                    plContainer.List.Add(copy);
                }
            }

            // Each branch below pairs a source type with a target type. A call source is
            // redirected by its UniqueId, and a phone line source makes a new call from the line's
            // name. Both send the tag that names the target type.
            if (phoneLineModelSource != null && phoneLineModelTarget != null)
            {
                // Dropping a line onto a line with the same name leaves Drop at once, so no call
                // is made, no filter is added and no status is reported.
                if (phoneLineModelSource.Name.Equals(phoneLineModelTarget.Name)) return;

                statusCode = await MakeCall(phoneLineModelSource.Name, phoneLineModelTarget.Name, Enums.GetDisplayName(Common.Enums.Tags.Phoneline), Enums.GetDisplayName(Common.Enums.Tags.Phoneline));
            }
            
            if (callModelSource != null && phoneLineModelTarget != null)
            {
                statusCode = await _callHelper.RedirectCallAsync(callModelSource.UniqueId, phoneLineModelTarget.Name);
            }

            if (callModelSource != null && iVRModelTarget != null)
            {
                statusCode = await _callHelper.RedirectCallAsync(callModelSource.UniqueId, iVRModelTarget.Id, Enums.GetDisplayName(Common.Enums.Tags.IVR));
            }

            if (phoneLineModelSource != null && iVRModelTarget != null)
            {
                statusCode = await MakeCall(phoneLineModelSource.Name, iVRModelTarget.Id, Enums.GetDisplayName(Common.Enums.Tags.Phoneline), Enums.GetDisplayName(Common.Enums.Tags.IVR));
            }

            if (callModelSource != null && huntGroupModelTarget != null)
            {
                statusCode = await _callHelper.RedirectCallAsync(callModelSource.UniqueId, huntGroupModelTarget.Id, Enums.GetDisplayName(Common.Enums.Tags.Huntgroup));
            }

            if (phoneLineModelSource != null && huntGroupModelTarget != null)
            {
                statusCode = await MakeCall(phoneLineModelSource.Name, huntGroupModelTarget.Id, Enums.GetDisplayName(Common.Enums.Tags.Phoneline), Enums.GetDisplayName(Common.Enums.Tags.Huntgroup));
            }

            if (callModelSource != null && featureCodeModelTarget != null)
            {
                // Feature codes are dialled by their Code with no target type: Redirect is called
                // without a type, and MakeCall below is given an empty ctype.
                statusCode = await _callHelper.RedirectCallAsync(callModelSource.UniqueId, featureCodeModelTarget.Code);
            }

            if (phoneLineModelSource != null && featureCodeModelTarget != null)
            {
                statusCode = await MakeCall(phoneLineModelSource.Name, featureCodeModelTarget.Code, Enums.GetDisplayName(Common.Enums.Tags.Phoneline), "");
            }

            if (callModelSource != null && sipAddressModelTarget != null)
            {
                statusCode = await _callHelper.RedirectCallAsync(callModelSource.UniqueId, sipAddressModelTarget.Id, Enums.GetDisplayName(Common.Enums.Tags.SipAddress));
            }

            if (phoneLineModelSource != null && sipAddressModelTarget != null)
            {
                statusCode = await MakeCall(phoneLineModelSource.Name, sipAddressModelTarget.Id, Enums.GetDisplayName(Common.Enums.Tags.Phoneline), Enums.GetDisplayName(Common.Enums.Tags.SipAddress));
            }

            if (callModelSource != null && conferenceModelTarget != null)
            {
                // Redirect to a conference sends the conference Code, while MakeCall below sends
                // the conference Id.
                statusCode = await _callHelper.RedirectCallAsync(callModelSource.UniqueId, conferenceModelTarget.Code, Enums.GetDisplayName(Common.Enums.Tags.Conference));
            }

            if (phoneLineModelSource != null && conferenceModelTarget != null)
            {
                statusCode = await MakeCall(phoneLineModelSource.Name, conferenceModelTarget.Id, Enums.GetDisplayName(Common.Enums.Tags.Phoneline), Enums.GetDisplayName(Common.Enums.Tags.Conference));
            }

            if (callModelSource != null && mailboxModelTarget != null)
            {
                statusCode = await _callHelper.RedirectCallAsync(callModelSource.UniqueId, mailboxModelTarget.Mailbox, Enums.GetDisplayName(Common.Enums.Tags.Mailbox));
            }

            if (phoneLineModelSource != null && mailboxModelTarget != null)
            {
                statusCode = await MakeCall(phoneLineModelSource.Name, mailboxModelTarget.Mailbox, Enums.GetDisplayName(Common.Enums.Tags.Phoneline), Enums.GetDisplayName(Common.Enums.Tags.Mailbox));
            }

            if (callModelSource != null && numberModelTarget != null)
            {
                // Number targets are addressed by their Callerid, in both the redirect and the
                // make-call branch.
                statusCode = await _callHelper.RedirectCallAsync(callModelSource.UniqueId, numberModelTarget.Callerid, Enums.GetDisplayName(Common.Enums.Tags.Number));
            }

            if (phoneLineModelSource != null && numberModelTarget != null)
            {
                statusCode = await MakeCall(phoneLineModelSource.Name, numberModelTarget.Callerid, Enums.GetDisplayName(Common.Enums.Tags.Phoneline), Enums.GetDisplayName(Common.Enums.Tags.Number));
            }

            if (callModelSource != null && pageGroupModelTarget != null)
            {
                statusCode = await _callHelper.RedirectCallAsync(callModelSource.UniqueId, pageGroupModelTarget.Id, Enums.GetDisplayName(Common.Enums.Tags.PageGroup));
            }

            if (phoneLineModelSource != null && pageGroupModelTarget != null)
            {
                statusCode = await MakeCall(phoneLineModelSource.Name, pageGroupModelTarget.Id, Enums.GetDisplayName(Common.Enums.Tags.Phoneline), Enums.GetDisplayName(Common.Enums.Tags.PageGroup));
            }

            if (callModelSource != null && patternMenuModelTarget != null)
            {
                statusCode = await _callHelper.RedirectCallAsync(callModelSource.UniqueId, patternMenuModelTarget.Id, Enums.GetDisplayName(Common.Enums.Tags.PatternMenu));
            }

            if (phoneLineModelSource != null && patternMenuModelTarget != null)
            {
                statusCode = await MakeCall(phoneLineModelSource.Name, patternMenuModelTarget.Id, Enums.GetDisplayName(Common.Enums.Tags.Phoneline), Enums.GetDisplayName(Common.Enums.Tags.PatternMenu));
            }

            if (callModelSource != null && queueModelTarget != null)
            {
                statusCode = await _callHelper.RedirectCallAsync(callModelSource.UniqueId, queueModelTarget.Id, Enums.GetDisplayName(Common.Enums.Tags.Queue));
            }

            if (phoneLineModelSource != null && queueModelTarget != null)
            {
                statusCode = await MakeCall(phoneLineModelSource.Name, queueModelTarget.Id, Enums.GetDisplayName(Common.Enums.Tags.Phoneline), Enums.GetDisplayName(Common.Enums.Tags.Queue));
            }

            if (callModelSource != null && unlimitedAccessModelTarget != null)
            {
                statusCode = await _callHelper.RedirectCallAsync(callModelSource.UniqueId, unlimitedAccessModelTarget.Id, Enums.GetDisplayName(Common.Enums.Tags.UnlimitedAccess));
            }

            if (phoneLineModelSource != null && unlimitedAccessModelTarget != null)
            {
                statusCode = await MakeCall(phoneLineModelSource.Name, unlimitedAccessModelTarget.Id, Enums.GetDisplayName(Common.Enums.Tags.Phoneline), Enums.GetDisplayName(Common.Enums.Tags.UnlimitedAccess));
            }

            // A phone line dropped onto the call filter list adds its Filter value as a new
            // filter, unless a filter with that value already exists.
            if (phoneLineModelSource != null && visualListBox != null &&
                visualListBox.ItemsSource.GetType().GetGenericArguments()[0] == typeof(CallFilterModel))
            {
                if (CallFilterList.All(cf => cf.FeatureCode != phoneLineModelSource.Filter))
                {
                    CallFilterList.Add(new CallFilterModel
                    {
                        FeatureCode = phoneLineModelSource.Filter
                    });
                }
            }
            else if (anyNumberSource != null &&
                     visualListBox != null && visualListBox.ItemsSource.GetType().GetGenericArguments()[0] == typeof(CallFilterModel) &&
                     !string.IsNullOrWhiteSpace(anyNumberSource.Number) &&
                     CallFilterList.All(cf => cf.FeatureCode != anyNumberSource.Number))
            {
                // An any-number entry dropped onto the filter list adds its number as a filter.
                // Blank numbers and numbers that already exist as filters fall through to the else
                // branch.
                CallFilterList.Add(new CallFilterModel
                {
                    FeatureCode = anyNumberSource.Number
                });
            }
            else
            {
                // For a drop onto an any-number item, the number used is the AnyNumber property,
                // which holds the first entry of the any-number container, and not a field read
                // from the drop target.
                if (anyNumberTarget != null)
                {
                    // A phone line calls that number with no target type, and a call is redirected
                    // to it. Nothing happens while AnyNumber is empty.
                    if (phoneLineModelSource != null && !string.IsNullOrEmpty(AnyNumber))
                    {
                        statusCode = await MakeCall(phoneLineModelSource.Name, AnyNumber, Enums.GetDisplayName(Common.Enums.Tags.Phoneline), "");
                    }
                    else if (callModelSource != null && !string.IsNullOrEmpty(AnyNumber))
                    {
                        statusCode = await _callHelper.RedirectCallAsync(callModelSource.UniqueId, AnyNumber);
                    }
                }
            }


            if (statusCode == null) return;

            using (ILifetimeScope scope = IoC.Instance.BeginLifetimeScope())
            {
                // The action type follows the source: a call source means something was
                // redirected, and anything else means a new call was made.
                scope.Resolve<IProcessResponseHelper>().ProcessResponse(statusCode, callModelSource != null ? Action.Redirect : Action.Call);
            }
        }

        #region External processing

        /// <summary>
        /// During a drag the source fades: a list view item to opacity 0, or a container to 0.2.
        /// After the drag both are set back to 1. This only works if DragOver has stored _dropInfo
        /// first, because the restore reads the source from it.
        /// </summary>
        private void Appearance()
        {
            if (_isDrag)
            {
                if (_dropInfo != null)
                {
                    if (ListViewItemVisualSource != null)
                    {
                        ListViewItemVisualSource.Opacity = 0;
                    }
                    else if (BaseContainerViewModelSource != null)
                    {
                        BaseContainerViewModelSource.Opacity = 0.2;
                    }
                }
            }
            else
            {
                if (_dropInfo != null)
                {
                    if (ListViewItemVisualSource != null)
                    {
                        ListViewItemVisualSource.Opacity = 1;
                    }
                    else if (BaseContainerViewModelSource != null)
                    {
                        BaseContainerViewModelSource.Opacity = 1;
                    }
                }
                // Clearing the drop info ends the fade state. Until the next DragOver, the derived
                // drag properties return null.
                _dropInfo = null;
            }
        }

        /// <summary>
        /// Passes the dragged and target containers to the Swap extension on ViewSources.
        /// </summary>
        private void MoveElements(BaseContainerViewModel source, BaseContainerViewModel target)
        {
            ViewSources.Swap(source, target);
        }

        /// <summary>
        /// Builds a MakeCallModel from the two numbers and their type tags and returns the status
        /// code from the call helper without handling it. Drop reports it.
        /// </summary>
        private async Task<int> MakeCall(string snumber, string cnumber, string stype, string ctype)
        {
            var model = new MakeCallModel
            {
                Snumber = snumber,
                Cnumber = cnumber,
                Stype = stype,
                Ctype = ctype
            };

            return await _callHelper.CallsMakeAsync(model);
        }
        #endregion
        #endregion
        #region Update methods

        /// <summary>
        /// Returns false for every exception passed in.
        /// </summary>
        public bool TryCatchOccurredException(Exception exception)
        {
            return false;
        }

        /// <summary>
        /// Compares the previous round's calls with the new ones and starts a browser request for
        /// each change. Each kind of event runs only when its setting is enabled. When both lists
        /// are empty there is nothing to compare, so the method returns early.
        /// </summary>
        private void RaiseCallEvents(IEnumerable<CallModel> existedCalls, IEnumerable<CallModel> newCalls)
        {
            if (!existedCalls.Any() && !newCalls.Any()) return;
            var existingCalls = existedCalls.ToList();
            var calls = newCalls.ToList();

            if (_settingsHelper?.Settings?.Browser?.IsCreatedEventEnabled == true)
            {
                // Calls in the new list that CallModelEqualityComparer finds no match for in the
                // old list count as created. For example, old {A, B} and new {B, C} report C as
                // created and, in the hang-up step below, A as hung up.
                var nc = calls.Except(existingCalls, new CallModelEqualityComparer());
                foreach (var call in nc)
                {
                    OnCallCreated(call);
                }
            }
            
            if (_settingsHelper?.Settings?.Browser?.IsAnsweredEventEnabled == true)
            {
                // Each new call is paired with the previous call that has the same CallId, or with
                // null when there is none. CRMHelper then decides from that pair whether the call
                // was answered, or below, updated.
                var ca = calls.Where(call => CRMHelper.IsCallAnswered(existingCalls.FirstOrDefault(existingCall => string.Equals(existingCall.CallId, call.CallId)), call));
                foreach (var call in ca)
                {
                    OnCallAnswered(call);
                }
            }

            if (_settingsHelper?.Settings?.Browser?.IsUpdatedEventEnabled == true)
            {
                var cu = calls.Where(call => CRMHelper.IsCallUpdated(existingCalls.FirstOrDefault(existingCall => string.Equals(existingCall.CallId, call.CallId)), call));
                foreach (var call in cu)
                {
                    OnCallUpdated(call);
                }
            }

            if (_settingsHelper?.Settings?.Browser?.IsHangUpEventEnabled == true)
            {
                // Calls present in the old list but missing from the new one, as judged by the
                // same comparer, count as hung up.
                var ch = existingCalls.Except(calls, new CallModelEqualityComparer());
                foreach (var call in ch)
                {
                    OnCallHangup(call);
                }
            }
        }

        /// <summary>
        /// Accepts only absolute http and https URIs.
        /// </summary>
        private static bool IsWebUri(Uri uri)
        {
            return uri != null && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Builds the hang-up URL from the HostEnd setting and the call's fields, then sends a GET
        /// to it. The reply must carry "200" as the code of its first responses entry, or nothing
        /// opens. If data.url is present, it must be an absolute http or https URL and replaces the
        /// address that opens; if it is absent, the request URL itself opens. When the request or
        /// parsing throws, the catch leaves result as the request URL, which is then opened.
        /// </summary>
        private async void OnCallHangup(CallModel call)
        {
            // The flag is checked again because this runs as async void, later than
            // RaiseCallEvents tested it, and the setting may have changed in the meantime.
            if (_settingsHelper?.Settings?.Browser?.IsHangUpEventEnabled != true) return;

            string url = _settingsHelper?.Settings?.Browser?.HostEnd;
            if(string.IsNullOrEmpty(url)) return;
            url = CRMHelper.ProcessUrlParameters(call, url);

            if (!Uri.TryCreate(url, UriKind.Absolute, out var result)) return;

            var client = new HttpClient();

            try
            {
                var response = await client.GetAsync(result.ToString());
                response.EnsureSuccessStatusCode();

                var data = JObject.Parse(await response.Content.ReadAsStringAsync());
                var status = (string)data["responses"][0]["code"];

                // A status other than "200", or a missing code that reads as null, ends the method
                // without opening anything.
                if (status != "200") return;

                var redirectUrl = (string)data["data"]["url"];
                // TryCreate writes through the out variable, so a valid redirect URL replaces the
                // request URL. An invalid one, or a non-web scheme, ends the method.
                if (!string.IsNullOrEmpty(redirectUrl) && (!Uri.TryCreate(redirectUrl, UriKind.Absolute, out result) || !IsWebUri(result)))
                {
                    return;
                }
            }
            catch (Exception){ }

            // Hands the final URL to the operating system through Process.Start, which opens it
            // with the default handler for that scheme.
            System.Diagnostics.Process.Start(result.ToString());
        }

        /// <summary>
        /// Same request-and-open flow as OnCallHangup, but it uses the HostCreate URL and runs only
        /// while created events are enabled.
        /// </summary>
        private async void OnCallCreated(CallModel call)
        {
            if (_settingsHelper?.Settings?.Browser?.IsCreatedEventEnabled != true) return;

            string url = _settingsHelper?.Settings?.Browser?.HostCreate;
            if(string.IsNullOrEmpty(url)) return;
            url = CRMHelper.ProcessUrlParameters(call, url);

            if (!Uri.TryCreate(url, UriKind.Absolute, out var result)) return;

            var client = new HttpClient();

            try
            {
                var response = await client.GetAsync(result.ToString());
                response.EnsureSuccessStatusCode();

                var data = JObject.Parse(await response.Content.ReadAsStringAsync());
                var status = (string)data["responses"][0]["code"];

                if (status != "200") return;

                var redirectUrl = (string)data["data"]["url"];
                if (!string.IsNullOrEmpty(redirectUrl) && (!Uri.TryCreate(redirectUrl, UriKind.Absolute, out result) || !IsWebUri(result)))
                {
                    return;
                }
            }
            catch (Exception){ }

            System.Diagnostics.Process.Start(result.ToString());
        }

        /// <summary>
        /// Same request-and-open flow as OnCallHangup, but it uses the HostAnswer URL and runs only
        /// while answered events are enabled.
        /// </summary>
        private async void OnCallAnswered(CallModel call)
        {
            if (_settingsHelper?.Settings?.Browser?.IsAnsweredEventEnabled != true) return;

            string url = _settingsHelper?.Settings?.Browser?.HostAnswer;
            if(string.IsNullOrEmpty(url)) return;
            url = CRMHelper.ProcessUrlParameters(call, url);

            if (!Uri.TryCreate(url, UriKind.Absolute, out var result)) return;

            var client = new HttpClient();

            try
            {
                var response = await client.GetAsync(result.ToString());
                response.EnsureSuccessStatusCode();

                var data = JObject.Parse(await response.Content.ReadAsStringAsync());
                var status = (string)data["responses"][0]["code"];

                if (status != "200") return;

                var redirectUrl = (string)data["data"]["url"];
                if (!string.IsNullOrEmpty(redirectUrl) && (!Uri.TryCreate(redirectUrl, UriKind.Absolute, out result) || !IsWebUri(result)))
                {
                    return;
                }
            }
            catch (Exception) { }

            System.Diagnostics.Process.Start(result.ToString());
        }

        /// <summary>
        /// Same request-and-open flow as OnCallHangup, but it uses the HostUpdate URL and runs only
        /// while updated events are enabled.
        /// </summary>
        private async void OnCallUpdated(CallModel call)
        {
            if (_settingsHelper?.Settings?.Browser?.IsUpdatedEventEnabled != true) return;

            string url = _settingsHelper?.Settings?.Browser?.HostUpdate;
            if(string.IsNullOrEmpty(url)) return;
            url = CRMHelper.ProcessUrlParameters(call, url);

            if (!Uri.TryCreate(url, UriKind.Absolute, out var result)) return;

            var client = new HttpClient();

            try
            {
                var response = await client.GetAsync(result.ToString());
                response.EnsureSuccessStatusCode();

                var data = JObject.Parse(await response.Content.ReadAsStringAsync());
                var status = (string)data["responses"][0]["code"];

                if (status != "200") return;

                var redirectUrl = (string)data["data"]["url"];
                if (!string.IsNullOrEmpty(redirectUrl) && (!Uri.TryCreate(redirectUrl, UriKind.Absolute, out result) || !IsWebUri(result)))
                {
                    return;
                }
            }
            catch (Exception) { }

            System.Diagnostics.Process.Start(result.ToString());
        }

        /// <summary>
        /// Every 60 s, refreshes the feature lists while a user is logged in and no drag, resize or
        /// Init is in progress. A skipped round is not made up early; the loop waits the full delay
        /// again.
        /// </summary>
        private async Task UpdateWithBigPeriodLoopAsync()
        {
            while (true)
            {
                if (CurrentUser.IsLoggedIn)
                {
                    if (!_isDrag && !_resizeHelper.IsResize && !IsInit)
                    {
                        await UpdateFeatures();
                    }
                }
                // Resuming on the captured context makes the property setters run back on the
                // thread that started the loop, which is the UI thread when the view model is
                // built by a WPF view.
                await Task.Delay(TimeSpan.FromSeconds(UpdateBigDelaySeconds))
                    .ConfigureAwait(continueOnCapturedContext: true);
            }
        }

        /// <summary>
        /// Every 5 s, refreshes the phone lines under the same login, drag, resize and Init
        /// conditions as the feature loop.
        /// </summary>
        private async Task UpdateWithMediumPeriodLoopAsync()
        {
            while (true)
            {
                if (CurrentUser.IsLoggedIn)
                {
                    if (!_isDrag && !_resizeHelper.IsResize && !IsInit)
                    {
                        await UpdateTelephoneLines();
                    }
                }
                await Task.Delay(TimeSpan.FromSeconds(UpdateMediumDelaySeconds))
                    .ConfigureAwait(continueOnCapturedContext: true);
            }
        }

        /// <summary>
        /// Every 0.3 s, fetches the current call data. It skips the round when the layout has no
        /// calls container, no user is logged in, a drag, resize or Init is in progress, or a
        /// context menu is open.
        /// </summary>
        private async Task UpdateWithSmallPeriodLoopAsync()
        {
            while (true)
            {
                if (Calls != null && CurrentUser.IsLoggedIn && !_isDrag && !_resizeHelper.IsResize && PhoneLineList != null && !IsMenuOpen && !IsInit)
                {
                    try
                    {
                        // The current call and phone line lists go to the helper together, and its
                        // result replaces the shared snapshot that UpdateTelephoneLines later
                        // reads.
                        var newModel = await _controlPanelHelper.GetCallData(Calls, PhoneLineList).ConfigureAwait(true);
                        _controlPanelModel = newModel;

                        // Events are raised only after the first full round since the containers
                        // were last replaced. Before that, the old NotFilteredCalls would not be a
                        // valid baseline.
                        if (CurrentUser.IsLoggedIn && IsInitialized)
                        {
                            RaiseCallEvents(NotFilteredCalls, _controlPanelModel.Calls);
                        }
                        // The unfiltered list is kept so that calls hidden by the filters still
                        // produce created and hang-up events.
                        NotFilteredCalls = _controlPanelModel.Calls.ToList();

                        var calls = FilterCalls(_controlPanelModel.Calls).ToArray();

                        UpdateCalls(calls);
                    }
                    catch (Exception e)
                    {
                        // A failed round is logged and the loop carries on after the delay, so one
                        // error does not stop polling.
                        Logger.Error(e);
                    }
                }

                await Task.Delay(TimeSpan.FromSeconds(UpdateSmallDelaySeconds))
                    .ConfigureAwait(continueOnCapturedContext: true);
            }
        }

        /// <summary>
        /// Leaves the list untouched while a context menu is open. Otherwise it replaces the calls
        /// container's contents on the UI dispatcher. Invoke is synchronous, so the list has been
        /// updated before IsInitialized is set.
        /// </summary>
        private void UpdateCalls(IEnumerable<CallModel> list)
        {
            if (IsMenuOpen && Calls != null) return;
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                Calls.Clear();
                foreach (var call in list)
                {
                    Calls.Add(call);
                }
            });
            // Marks that a full round has run, which enables call events from the next round on.
            IsInitialized = true;
        }

        /// <summary>
        /// Fetches every feature list in one request and pushes each into its container through the
        /// property setters. Lists with no container are dropped. Cancellation is ignored without
        /// logging, and any other failure is logged and leaves the current lists in place.
        /// </summary>
        private async Task UpdateFeatures()
        {
            try
            {
                var features = await _controlPanelHelper.GetControlPanelFeaturesAsync().ConfigureAwait(true);

                ConferenceList = new ObservableCollection<ConferenceModel>(features.ConferenceList);
                HuntGroupList = new ObservableCollection<HuntGroupModel>(features.HuntGroupList);
                IVRList = new ObservableCollection<IVRModel>(features.IvrList);
                MailboxList = new ObservableCollection<MailboxModel>(features.MailboxList);
                NumberList = new ObservableCollection<NumberModel>(features.NumberList);
                PageGroupList = new ObservableCollection<PageGroupModel>(features.PageGroupList);
                PatternMenuList = new ObservableCollection<PatternMenuModel>(features.PatternMenuList);
                QueueList = new ObservableCollection<QueueModel>(features.QueueList);
                UnlimitedAccessList =
                    new ObservableCollection<UnlimitedAccessModel>(features.UnlimitedAccessList);
                SIPAddressList = new ObservableCollection<SIPAddressModel>(features.SipAddressList);
                FeatureCodeList = new ObservableCollection<FeatureCodeModel>(features.FeatureCodeList);
                PluginList = new ObservableCollection<PluginModel>(features.PluginList);
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Passes the last call snapshot, or an empty array before the first one arrives, and its
        /// phone call data to the helper. The PhoneLineList setter then updates the main list and
        /// the copies held in custom groups. Failures are handled as in UpdateFeatures.
        /// </summary>
        private async Task UpdateTelephoneLines()
        {
            try
            {
                var result = await _controlPanelHelper.GetPhoneLineListAsync(
                    _controlPanelModel.Calls ?? new CallModel[] { }, _controlPanelModel.PhoneCalls);

                PhoneLineList = result;
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        #endregion
    }
}
