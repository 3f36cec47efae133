/*
 * Wraps another IControlPanelHelper and writes trace log entries around each call, then returns
 * the wrapped result unchanged. The Logger and Instance used here are inherited from
 * BaseLogDecorator. An exception thrown by the wrapped helper propagates, so no "Invoked" entry is
 * written for that call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Extensions;
using Common.Models.Call;
using Common.Models.ControlPanel;
using Common.Models.PhoneLine;

namespace BLL.Concrete
{
    internal class ControlPanelHelperLogDecorator : BaseLogDecorator<IControlPanelHelper>, IControlPanelHelper
    {
        public ControlPanelHelperLogDecorator(IControlPanelHelper instance) : base(instance)
        {
        }

        public async Task<ControlPanelModel> GetCallData(IEnumerable<CallModel> oldCalls, IEnumerable<PhoneLineModel> phoneLines)
        {
            // The arguments are rendered with ToArgument before the wrapped call runs, so the old
            // calls and phone lines are logged as they were received.
            Logger.Trace($"Invoking GetCallData with oldCalls:'{oldCalls.ToArgument()}' phoneLines:'{phoneLines.ToArgument()}'");
            var result = await Instance.GetCallData(oldCalls, phoneLines);
            Logger.Trace($"Invoked GetCallData '{result.ToArgument()}'");
            return result;
        }

        public async Task<ControlPanelFeaturesModel> GetControlPanelFeaturesAsync()
        {
            Logger.Trace($"Invoking GetControlPanelFeaturesAsync without argumetns");
            var result = await Instance.GetControlPanelFeaturesAsync();
            // Unlike the other two methods, this trace does not include the result.
            Logger.Trace($"Invoked GetControlPanelFeaturesAsync");
            return result;
        }

        public async Task<IEnumerable<PhoneLineModel>> GetPhoneLineListAsync(IEnumerable<CallModel> calls, Dictionary<string, string> phoneCalls)
        {
            Logger.Trace($"Invoking GetPhoneLineListAsync with calls:'{calls.ToArgument()}' phoneCalls:'{phoneCalls.ToArgument()}'");
            var result = await Instance.GetPhoneLineListAsync(calls, phoneCalls);
            Logger.Trace($"Invoked GetPhoneLineListAsync '{result.ToArgument()}'");
            return result;
        }
    }
}
