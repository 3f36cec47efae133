/*
 * Wraps another INumberHelper, writing a trace entry before forwarding GetNumberPanelListAsync and
 * another after it that includes the result formatted by ToArgument. The result is returned
 * unchanged, and an exception from the inner call skips the exit trace.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Extensions;
using Common.Models.Number;

namespace BLL.Concrete
{
    internal class NumberHelperLogDecorator : BaseLogDecorator<Abstract.INumberHelper>, Abstract.INumberHelper
    {
        
        public NumberHelperLogDecorator(Abstract.INumberHelper instance):base(instance)
        {
        }
        public async Task<IEnumerable<NumberModel>> GetNumberPanelListAsync()
        {
            Logger.Trace("Invoking GetNumberPanelListAsync without arguments");
            var retVal = await Instance.GetNumberPanelListAsync();
            Logger.Trace($"Invoked GetNumberPanelListAsync '{retVal.ToArgument()}'");
            return retVal;
        }
    }
}
