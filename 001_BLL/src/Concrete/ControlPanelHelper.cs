/*
 * Builds the control panel's live view of calls and its lists of features shown on the panel.
 * GetCallData fetches the active call records, groups them by CallId, and resolves caller and
 * called labels from the legs with the lowest and highest UniqueId. It also fills a map from phone
 * number to CallId, which GetPhoneLineListAsync can later hand to PhoneHelper. Labels come either
 * from a phone line's Filter or from a feature name. Feature names are memoized in _featureNames
 * for the helper's lifetime, seeded from the previous snapshot's calls or fetched through
 * FeatureHelper. GetControlPanelFeaturesAsync loads twelve lists one after another and keeps
 * entries whose Panel is "1".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BLL.Abstract;
using Common;
using Common.Enums;
using static Common.Enums.Enums;
using Common.Models.Call;
using Common.Models.ControlPanel;
using Common.Models.Feature;
using Common.Models.PhoneLine;
using Common.Concrete;
using NLog;

namespace BLL.Concrete
{
    public class ControlPanelHelper : IControlPanelHelper
    {
        #region Properties
        /// <summary>
        /// One logger shared by every instance of this class.
        /// </summary>
        protected static readonly ILogger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Maps "type-number" keys to display names. Both GetCaller and GetCalled read and fill it,
        /// and nothing in this class removes entries, so a name fetched once is reused on every
        /// later refresh.
        /// </summary>
        private readonly Dictionary<string, string> _featureNames = new Dictionary<string, string>();
        
        /// <summary>
        /// All dependencies are set once in the constructor and are not null-checked, so a null
        /// only fails when the method that uses it runs.
        /// </summary>
        private ICallHelper CallHelper { get; }
        private IFeatureHelper FeatureHelper { get; }
        private IIvrHelper IvrHelper { get; }
        private IHuntgroupHelper HuntgroupHelper { get; }
        private IMailboxHelper MailboxHelper { get; }
        private INumberHelper NumberHelper { get; }
        private IPageGroupHelper PagegroupHelper { get; }
        private IPatternMenuHelper PatternMenuHelper { get; }
        private IQueueHelper QueueHelper { get; }
        private ISipAddressHelper SIPAddressHelper { get; }
        private IConferenceHelper ConferenceHelper { get; }
        private IUnlimitedAccessHelper UnlimitedAccessHelper { get; }
        private IPhoneHelper PhoneHelper { get; }
        private IPluginHelper PluginHelper { get; }
        #endregion

        #region Constructors
        public ControlPanelHelper(
            ICallHelper callHelper,
            IFeatureHelper featureHelper,
            IIvrHelper ivrHelper,
            IHuntgroupHelper huntgroupHelper,
            IMailboxHelper mailboxHelper,
            INumberHelper numberHelper,
            IPageGroupHelper pagegroupHelper,
            IPatternMenuHelper patternMenuHelper,
            IQueueHelper queueHelper,
            ISipAddressHelper sipAddressHelper,
            IConferenceHelper conferenceHelper,
            IUnlimitedAccessHelper unlimitedAccessHelper,
            IPhoneHelper phoneHelper,
            IPluginHelper pluginHelper
        )
        {
            CallHelper = callHelper;
            FeatureHelper = featureHelper;
            IvrHelper = ivrHelper;
            HuntgroupHelper = huntgroupHelper;
            MailboxHelper = mailboxHelper;
            NumberHelper = numberHelper;
            PagegroupHelper = pagegroupHelper;
            PatternMenuHelper = patternMenuHelper;
            QueueHelper = queueHelper;
            SIPAddressHelper = sipAddressHelper;
            ConferenceHelper = conferenceHelper;
            UnlimitedAccessHelper = unlimitedAccessHelper;
            PhoneHelper = phoneHelper;
            PluginHelper = pluginHelper;
        }
        #endregion

        /// <summary>
        ///   Gets all current call data
        /// </summary>
        public async Task<ControlPanelModel> GetCallData(IEnumerable<CallModel> oldCalls, IEnumerable<PhoneLineModel> phoneLines)
        {
            try
            {
                // Each returned record is one leg of a call; several legs can share a CallId.
                var response = await CallHelper.GetCallsActiveListPanelAsync();
                var calls = new Dictionary<string, CallModel>();
                var phoneCalls = new Dictionary<string, string>();
                // Grouping by CallId yields one displayed call per CallId, built from that group's
                // legs.
                var callsGroup = response.GroupBy(c => c.CallId);
                foreach (var cg in callsGroup)
                {
                    // The legs with the smallest and largest UniqueId stand for the start and end
                    // of the call. For example, with legs 10, 12 and 15, leg 10 gives the caller
                    // and leg 15 gives the called party.
                    var minUnique = cg.Min(c => c.UniqueId);
                    var maxUnique = cg.Max(c => c.UniqueId);
                    var first = cg.First(gc => gc.UniqueId == minUnique);
                    var last = cg.First(gc => gc.UniqueId == maxUnique);
                    // The group's last leg in response order carries the status, duration and
                    // numbers that are shown. This is not necessarily the leg with the largest
                    // UniqueId.
                    var call = cg.LastOrDefault();
                    if (call == null) continue;
                    // The same call from the previous snapshot lets GetCaller and GetCalled reuse
                    // its labels instead of calling the feature API again.
                    var oldCall = oldCalls.FirstOrDefault(x => x.CallId == call.CallId);
                    call.Duration = GetDuration(call);
                    call.Direction = GetDirection(call);
                    call.Caller = !string.IsNullOrEmpty(first?.SType) ? await GetCaller(first, phoneLines, oldCall) : await GetCaller(call, phoneLines, oldCall);
                    call.Called = !string.IsNullOrEmpty(last?.SType) ? await GetCalled(last, phoneLines, oldCall) : await GetCalled(call, phoneLines, oldCall);

                    //Merge same calls (ivr banner problem)
                    if (calls.ContainsKey(call.CallId))
                    {
                        // A repeat CallId only updates the stored entry when the new record is
                        // Active. The stored entry then takes the newer destination, status and
                        // park data, and a "connected" note is appended to its History.
                        if (call.Status == GetDisplayName(CallStatus.Active))
                        {
                            var c = calls[call.CallId];
                            c.Duration = c.Duration;
                            c.History += "connected " + call.Caller + " to " + call.Called;
                            c.DType = call.DType;
                            c.DNumber = call.DNumber;
                            c.UniqueId = call.UniqueId;
                            c.Status = call.Status;
                            c.Park = call.Park;
                            c.Caller = !string.IsNullOrWhiteSpace(call.CallerDisplay) ? call.CallerDisplay : c.CallerDisplay;
                            c.Called = !string.IsNullOrWhiteSpace(call.Called) ? call.Called : c.Called;
                            calls[call.CallId] = c;
                        }
                    }
                    else
                    {
                        // The History line reads, for example, "Incoming call 00:01:05 101 to 200"
                        // when the time difference from Start to now is 65 seconds. Calls without
                        // Start get no History text.
                        if (call.Start != null)
                            call.History += call.Direction.ToString("G") + " call " +
                                           TimeHelper.GetDifference(DateTime.Now, TimeHelper.GetFromTimestamp(call.Start.Value)).ToString(@"hh\:mm\:ss") + " " +
                                           call.Caller + " to " + call.Called;
                        // Only calls added here are marked as draggable; merged records keep the
                        // flag of the stored entry.
                        call.IsCanDrag = true;
                        calls.Add(call.CallId, call);
                    }

                    // The number map is updated for every group, including merged ones, so later
                    // calls overwrite earlier entries for the same number.
                    phoneCalls = PreparePhoneNumbersCalls(call, phoneCalls);
                }

                return new ControlPanelModel
                {
                    Calls = calls.Select(x => x.Value),
                    PhoneCalls = phoneCalls,
                };
            }
            catch (Exception ex)
            {
                // Any failure in the fetch or label lookups keeps the previous calls on screen.
                // PhoneCalls is not set in this fallback.
                Log.Error(ex);
                return new ControlPanelModel
                {
                    Calls = oldCalls,
                };
            }
        }

        private string GetDuration(CallModel call)
        {
            // Only the exact value "ringing" is reworded; every other duration passes through
            // unchanged.
            return call.Duration == "ringing" ? "Ringing" : call.Duration;
        }

        private Direction GetDirection(CallModel call)
        {
            // The destination is tested first. A call from a device to a trunk is therefore
            // Outgoing, a device source with any other destination is Incoming, and everything
            // else is Internal.
            if (call.DType == GetDisplayName(CallType.Device) ||
                call.DType == GetDisplayName(CallType.Trunk))
                return Direction.Outgoing;
            if (call.SType == GetDisplayName(CallType.Device))
                return Direction.Incoming;
            return Direction.Internal;
        }

        private async Task<string> GetCaller(CallModel call, IEnumerable<PhoneLineModel> phoneLines, CallModel oldCall)
        {
            // An empty or whitespace caller is shown as "Withheld" unless a phone line or feature
            // name below replaces it.
            var caller = call.Caller;
            if (string.IsNullOrWhiteSpace(call.Caller))
            {
                caller = "Withheld";
            }
            if (call.SType == GetDisplayName(CallType.Phone) ||
                call.SType == GetDisplayName(CallType.External) ||
                call.SType == GetDisplayName(CallType.System))
            {
                // The match uses the raw Caller, and the line's Filter replaces it even when that
                // Filter is null.
                if (phoneLines.Any(x => x.Name == call.Caller))
                    caller = phoneLines.FirstOrDefault(x => x.Name == call.Caller)?.Filter;
            }
            else if (call.SType != "")
            {
                // The key combines source type and number, for example "ivr-5", and is shared with
                // called-party keys built from CType and CNumber.
                var identifier = $"{call.SType}-{call.SNumber}";
                if (!_featureNames.ContainsKey(identifier))
                {
                    if (oldCall != null && oldCall.SType == call.SType && oldCall.SNumber == call.SNumber)
                    {
                        _featureNames.Add(identifier, oldCall.Caller);
                    }
                    else
                    {
                        FeatureNameModel featureName =
                            await FeatureHelper.GetFeatureNameAsync(call.SType, call.SNumber);
                        // A failed or empty lookup caches "", so that key is not queried again and
                        // the caller keeps its raw or "Withheld" value.
                        _featureNames.Add(identifier, featureName?.Name ?? "");
                    }
                }

                var featureFromCache = _featureNames[identifier];
                if (!string.IsNullOrEmpty(featureFromCache))
                    caller = featureFromCache;
            }

            // For example, caller "101" with internal name "Reception" becomes 101 "Reception". No
            // name is appended when the internal name equals the label.
            if (!string.IsNullOrWhiteSpace(call.CallerNameInternal) && call.CallerNameInternal != caller)
                caller += $@" ""{call.CallerNameInternal}""";
            return caller;
        }

        private async Task<string> GetCalled(CallModel call, IEnumerable<PhoneLineModel> phoneLines, CallModel oldCall)
        {
            // Follows the same pattern as GetCaller, but the phone line test depends on the source
            // type while the feature lookup keys on CType and CNumber. No internal name is
            // appended here.
            var called = call.Called;
            if (string.IsNullOrWhiteSpace(call.Called))
            {
                called = "Withheld";
            }
            if (call.SType == "" || call.SType == GetDisplayName(CallType.Phone))
            {
                if (phoneLines.Any(x => x.Name == call.Called))
                    called = phoneLines.FirstOrDefault(x => x.Name == call.Called)?.Filter;
            }
            else if (call.SType != "")
            {
                var identifier = $"{call.CType}-{call.CNumber}";
                if (!_featureNames.ContainsKey(identifier))
                {
                    if (oldCall != null && oldCall.CType == call.CType && oldCall.CNumber == call.CNumber)
                    {
                        // Reuses the previous snapshot's called label when its CType and CNumber
                        // still match.
                        _featureNames.Add(identifier, oldCall.Called);
                    }
                    else
                    {
                        FeatureNameModel featureName =
                            await FeatureHelper.GetFeatureNameAsync(call.CType, call.CNumber);
                        // As for callers, "" is cached on a failed lookup, which leaves the raw or
                        // "Withheld" value in place.
                        _featureNames.Add(identifier, featureName?.Name ?? "");
                    }
                }

                var featureFromCache = _featureNames[identifier];
                if (!string.IsNullOrEmpty(featureFromCache))
                    called = featureFromCache;
            }

            return called;
        }

        private Dictionary<string, string> PreparePhoneNumbersCalls(CallModel call, Dictionary<string, string> phoneCalls)
        {
            // The source number defaults to SNumber, and the destination to DNumber, falling back
            // to CNumber when DNumber is empty. For example, SNumber "101", DNumber "" and CNumber
            // "200" map both 101 and 200 to this CallId.
            var numberWhoHasCall = call.SNumber;
            var numberWhichHasCall = !string.IsNullOrEmpty(call.DNumber) ? call.DNumber : call.CNumber;
            if (call.STransferred != null)
            {
                // A transferred source is keyed by its internal caller id instead of SNumber.
                if (call.STransferred == 1)
                {
                    numberWhoHasCall = call.CallerIdInternal;
                }
            }
            if (call.PTransferred != null)
            {
                // A transferred destination always uses DNumber, even when it is empty.
                if (call.PTransferred == 1)
                {
                    numberWhichHasCall = call.DNumber;
                }
            }

            if (numberWhoHasCall != null)
            {
                // An existing key is overwritten, so a number appearing in several calls points to
                // the last one processed.
                if (phoneCalls.ContainsKey(numberWhoHasCall))
                {
                    phoneCalls[numberWhoHasCall] = call.CallId;
                }
                else
                {
                    phoneCalls.Add(numberWhoHasCall, call.CallId);
                }
            }

            if (numberWhichHasCall != null)
            {
                if (phoneCalls.ContainsKey(numberWhichHasCall))
                {
                    phoneCalls[numberWhichHasCall] = call.CallId;
                }
                else
                {
                    phoneCalls.Add(numberWhichHasCall, call.CallId);
                }
            }

            // The same dictionary passed in is mutated and returned.
            return phoneCalls;
        }

        #region Helpers
        public async Task<IEnumerable<PhoneLineModel>> GetPhoneLineListAsync(IEnumerable<CallModel> calls, Dictionary<string, string> phoneCalls)
        {
            // Delegates to PhoneHelper with the calls and the number-to-call map produced by
            // GetCallData.
            return await PhoneHelper.GetPanelProcessedPhoneLineList(calls, phoneCalls);
        }

        #endregion
        #region Features

        public async Task<ControlPanelFeaturesModel> GetControlPanelFeaturesAsync()
        {
            // The lists are awaited one at a time. There is no catch here, so an exception from
            // any helper aborts the whole method.
            var conferenceList = await ConferenceHelper.GetConferenceListAsync();
            var huntGroupList = await HuntgroupHelper.GetHuntgroupListAsync();
            var ivrList = await IvrHelper.GetIvrsListAsync();
            var mailboxList = await MailboxHelper.GetMailboxesListAsync();
            var numberList = await NumberHelper.GetNumberPanelListAsync();
            var pageGroupList = await PagegroupHelper.GetPageGroupsListAsync();
            var patternMenuList = await PatternMenuHelper.GetPatternMenusListAsync();
            var queueList = await QueueHelper.GetQueuesListAsync();
            var sipAddressList = await SIPAddressHelper.GetSipAddressesListAsync();
            var unlimitedAccessList = await UnlimitedAccessHelper.GetUnlimitedAccessListAsync();
            var featureCodeList = await FeatureHelper.GetFeatureCodesListAsync();
            var pluginList = await PluginHelper.GetPluginsListAsync();

            // Each Where is deferred, so the filter runs when the caller enumerates the list.
            // Panel must equal the string "1" exactly.
            return new ControlPanelFeaturesModel
            {
                ConferenceList = conferenceList.Where(x=> x.Panel=="1"),
                HuntGroupList = huntGroupList.Where(x => x.Panel == "1"),
                IvrList = ivrList.Where(x => x.Panel == "1"),
                MailboxList = mailboxList.Where(x => x.Panel == "1"),
                NumberList = numberList.Where(x => x.Panel == "1"),
                PageGroupList = pageGroupList.Where(x => x.Panel == "1"),
                PatternMenuList = patternMenuList.Where(x => x.Panel == "1"),
                QueueList = queueList.Where(x => x.Panel == "1"),
                SipAddressList = sipAddressList.Where(x => x.Panel == "1"),
                UnlimitedAccessList = unlimitedAccessList.Where(x => x.Panel == "1"),
                FeatureCodeList = featureCodeList.Where(x => x.Panel == "1"),
                PluginList = pluginList.Where(x => x.Panel == "1")
            };
        }
        #endregion
    }
}
