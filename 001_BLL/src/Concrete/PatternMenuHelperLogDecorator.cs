/*
 * Wraps another IPatternMenuHelper, writing a trace entry before forwarding
 * GetPatternMenusListAsync and another after it that includes the result formatted by ToArgument.
 * The result is returned unchanged, and if the inner call throws, the exit trace is not written.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Extensions;
using Common.Models.PatternMenu;

namespace BLL.Concrete
{
    internal class PatternMenuHelperLogDecorator : BaseLogDecorator<Abstract.IPatternMenuHelper>, Abstract.IPatternMenuHelper
    {
        public PatternMenuHelperLogDecorator(Abstract.IPatternMenuHelper instance):base(instance)
        {
        }
        public async Task<IEnumerable<PatternMenuModel>> GetPatternMenusListAsync()
        {
            Logger.Trace("Invoking GetPatternMenusListAsync without arguments");
            var retVal = await Instance.GetPatternMenusListAsync();
            Logger.Trace($"Invoked GetPatternMenusListAsync '{retVal.ToArgument()}'");
            return retVal;
        }
    }
}
