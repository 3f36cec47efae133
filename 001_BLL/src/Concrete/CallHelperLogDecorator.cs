/*
 * Wraps an ICallHelper and writes a Trace entry before and after each forwarded call, then returns
 * the inner result unchanged. The logger is the static one from the base class, shared by every
 * instance. Nothing is caught here, so if the inner call throws, the exception passes through and
 * only the "Invoking" entry is written.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Extensions;
using Common.Models.Call;

namespace BLL.Concrete
{
    internal class CallHelperLogDecorator : BaseLogDecorator<ICallHelper>, ICallHelper
    {
        public CallHelperLogDecorator(ICallHelper instance) : base(instance)
        {
        }

        public async Task<IEnumerable<CallModel>> GetCallsActiveListPanelAsync()
        {
            Logger.Trace($"Invoking GetCallsActiveListPanelAsync without arguments");

            var result = await Instance.GetCallsActiveListPanelAsync();

            Logger.Trace($"Invoked GetCallsActiveListPanelAsync with {result.ToArgument(100)}");

            return result;
        }

        public async Task<int> RedirectCallAsync(string uniqueId, string cnumber, string ctype = "")
        {
            Logger.Trace($"Invoking RedirectCall with uniqueId:'{uniqueId.ToArgument()}' cnumber:'{cnumber.ToArgument()}' ctype:'{ctype.ToArgument()}'");

            var result = await Instance.RedirectCallAsync(uniqueId, cnumber, ctype);

            Logger.Trace($"Invoked RedirectCall with {result.ToArgument()}");

            return result;
        }

        public async Task<int> HangUpCallAsync(CallModel model)
        {
            // model.UniqueId is read before delegating, so a null model throws here, outside the
            // inner helper's try block, and the exception reaches the caller.
            Logger.Trace($"Invoking HangupCall with uniqueId:'{model.UniqueId.ToArgument()}'");

            var result = await Instance.HangUpCallAsync(model);

            Logger.Trace($"Invoked HangupCall with {result.ToArgument()}");

            return result;
        }
        public async Task<int> CallsMakeAsync(MakeCallModel model)
        {
            // Every request field, including the auto-answer flag, is written before the call is
            // made.
            Logger.Trace(
                $"Invoking CallsMakeAsync with snumber:'{model.Snumber.ToArgument()}' cnumber:'{model.Cnumber.ToArgument()}' stype:'{model.Stype.ToArgument()}' ctype:'{model.Ctype.ToArgument()}' callerid1:'{model.CallerId1.ToArgument()}' callerid2:'{model.CallerId2.ToArgument()}' answer1:'{model.IsAutoAnswer.ToArgument()}'");

            var result = await Instance.CallsMakeAsync(model);

            // The completion entry repeats the request fields; the returned int is not included.
            Logger.Trace(
                $"Invoked CallsMakeAsync with snumber:'{model.Snumber.ToArgument()}' cnumber:'{model.Cnumber.ToArgument()}' stype:'{model.Stype.ToArgument()}' ctype:'{model.Ctype.ToArgument()}' callerid1:'{model.CallerId1.ToArgument()}' callerid2:'{model.CallerId2.ToArgument()}' answer1:'{model.IsAutoAnswer.ToArgument()}'");

            return result;
        }
    }
}
