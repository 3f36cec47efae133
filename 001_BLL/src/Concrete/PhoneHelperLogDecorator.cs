/*
 * Wraps another IPhoneHelper and brackets each of its four methods with trace entries. After each
 * call it writes the result formatted by ToArgument and then returns that result unchanged. If the
 * inner call throws, only the entry trace is written and the exception propagates.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Extensions;
using Common.Models.Call;
using Common.Models.PhoneLine;

namespace BLL.Concrete
{
    internal class PhoneHelperLogDecorator : BaseLogDecorator<Abstract.IPhoneHelper>, Abstract.IPhoneHelper
    {
        public PhoneHelperLogDecorator(Abstract.IPhoneHelper instance):base(instance)
        {
        }
        public async Task<IEnumerable<PhoneLineModel>> GetPhonesListAsync()
        {
            Logger.Trace("Invoking GetPhonesListAsync without arguments");
            var retVal = await Instance.GetPhonesListAsync();
            Logger.Trace($"Invoked GetPhonesListAsync '{retVal.ToArgument()}'");
            return retVal;
        }

        public async Task<IEnumerable<PhoneLineModel>> GetPhonesListPanelAsync()
        {
            Logger.Trace("Invoking GetPhonesListPanelAsync without arguments");
            var retVal = await Instance.GetPhonesListPanelAsync();
            Logger.Trace($"Invoked GetPhonesListPanelAsync '{retVal.ToArgument()}'");
            return retVal;
        }

        public async Task<PhoneLineModel> GetPhonesGetAsync(string name)
        {
            // The requested name is not written to the trace, and only the returned line is.
            Logger.Trace("Invoking GetPhonesGetAsync without arguments");
            var retVal = await Instance.GetPhonesGetAsync(name);
            Logger.Trace($"Invoked GetPhonesGetAsync '{retVal.ToArgument()}'");
            return retVal;
        }

        public async Task<IEnumerable<PhoneLineModel>> GetPanelProcessedPhoneLineList(IEnumerable<CallModel> callsList, Dictionary<string, string> phoneCalls)
        {
            // Both inputs are written to the entry trace. The inner per-line processing does not
            // catch exceptions, so a throw there skips the exit trace.
            Logger.Trace($"Invoking GetPanelProcessedPhoneLineList with callsList:'{callsList.ToArgument()}' phoneCalls:'{phoneCalls.ToArgument()}'");
            var retVal = await Instance.GetPanelProcessedPhoneLineList(callsList, phoneCalls);
            Logger.Trace($"Invoked GetPanelProcessedPhoneLineList '{retVal.ToArgument()}'");
            return retVal;
        }
    }
}
