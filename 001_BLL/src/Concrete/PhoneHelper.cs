/*
 * Reads phone lines through the ApiClient and prepares them for a panel by setting drag-and-drop
 * flags and attaching the other party of the call mapped to each line.
 * GetPanelProcessedPhoneLineList fetches the panel list and keeps lines that are registered or
 * expect registration. It then hands them to two virtual overloads, one that maps over the lines
 * and one that fills a single line, so subclasses can change the per-line handling. The fetch
 * methods log exceptions and return an empty sequence or a blank PhoneLineModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Models.Call;
using Common.Models.PhoneLine;
using NLog;

namespace BLL.Concrete
{
    public class PhoneHelper : IPhoneHelper
    {
        protected readonly ILogger Logger = LogManager.GetLogger("PhoneHelper");

        public PhoneHelper(ApiClient client)
        {
            Client = client;
        }

        protected ApiClient Client { get; }

        public async Task<IEnumerable<PhoneLineModel>> GetPhonesListAsync()
        {
            try
            {
                return await Client.GetPhonesListAsync().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return Enumerable.Empty<PhoneLineModel>();
            }
        }

        public async Task<IEnumerable<PhoneLineModel>> GetPhonesListPanelAsync()
        {
            try
            {
                return await Client.GetPhonesListPanelAsync().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return Enumerable.Empty<PhoneLineModel>();
            }
        }

        public async Task<PhoneLineModel> GetPhonesGetAsync(string name)
        {
            try
            {
                // On error this returns a new, empty PhoneLineModel instead of null, so callers
                // must inspect its fields to detect a failure.
                return await Client.GetPhonesGetAsync(name);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new PhoneLineModel();
            }
        }

        public async Task<IEnumerable<PhoneLineModel>> GetPanelProcessedPhoneLineList(
            IEnumerable<CallModel> callsList, Dictionary<string, string> phoneCalls)
        {
            // A failed fetch already arrives as an empty sequence, so the result is then empty
            // too. ToArray makes the filter run only once.
            var result = (await GetPhonesListPanelAsync())
                .Where(phoneLine => phoneLine.IsRegistered || phoneLine.IsExpectRegistered).ToArray();

            return GetPanelProcessedPhoneLineList(result, callsList, phoneCalls);
        }

        protected virtual IEnumerable<PhoneLineModel> GetPanelProcessedPhoneLineList(IEnumerable<PhoneLineModel> phoneLines,
            IEnumerable<CallModel> callsList, Dictionary<string, string> phoneCalls)
        {
            return phoneLines.Select(phoneLine => GetPanelProcessedPhoneLineList(phoneLine, callsList, phoneCalls))
                .ToArray();
        }

        protected virtual PhoneLineModel GetPanelProcessedPhoneLineList(PhoneLineModel phoneLine,
            IEnumerable<CallModel> callsList, Dictionary<string, string> phoneCalls)
        {
            phoneLine.IsCanDrag = true;
            // Every line may be dragged, but only a registered line that is not IsDnD can be a
            // drop target. A line that only expects registration can therefore be dragged but
            // cannot be a target.
            phoneLine.IsCanBeTarget = !phoneLine.IsDnD && phoneLine.IsRegistered;
            // Unless both the call list and the line-to-call map are present, only the flags above
            // are set.
            if (phoneCalls == null || callsList == null)
            {
                return phoneLine;
            }

            // The calls are materialized once because they may be searched twice below.
            var calls = callsList as CallModel[] ?? callsList.ToArray();
            CallModel call = null;

            // phoneCalls maps a line's Name or Filter to a CallId. When both keys exist, the
            // Filter lookup runs last and replaces the Name match, even when it finds no call. A
            // null Name or Filter makes ContainsKey throw ArgumentNullException, which is not
            // caught here.
            if (phoneCalls.ContainsKey(phoneLine.Name))
            {
                call = calls.FirstOrDefault(x => string.Equals(x.CallId, phoneCalls[phoneLine.Name]));
            }

            if (phoneCalls.ContainsKey(phoneLine.Filter))
            {
                call = calls.FirstOrDefault(x => string.Equals(x.CallId, phoneCalls[phoneLine.Filter]));
            }

            if (call == null)
            {
                return phoneLine;
            }

            phoneLine.Direction = call.Direction;
            // If the line's Name equals the call's DNumber, the other party is the Caller,
            // otherwise it is the Called. For example, line "101" with DNumber "101" and Caller
            // "555" gets CallParty "555". The comparison is ordinal and case-sensitive.
            phoneLine.CallParty = string.Equals(phoneLine.Name, call.DNumber) ? call.Caller : call.Called;
            return phoneLine;
        }
    }
}
