/*
 * Wraps another IPageGroupHelper, writing a trace entry before forwarding GetPageGroupsListAsync
 * and another after it that includes the result formatted by ToArgument. The result is returned
 * unchanged, and if the inner call throws, the exit trace is not written.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Extensions;
using Common.Models.PageGroup;

namespace BLL.Concrete
{
    internal class PageGroupHelperLogDecorator : BaseLogDecorator<Abstract.IPageGroupHelper>, Abstract.IPageGroupHelper
    {
        public PageGroupHelperLogDecorator(Abstract.IPageGroupHelper instance):base(instance)
        {
        }
        public async Task<IEnumerable<PageGroupModel>> GetPageGroupsListAsync()
        {
            Logger.Trace("Invoking GetPageGroupsListAsync without arguments");
            var retVal = await Instance.GetPageGroupsListAsync();
            Logger.Trace($"Invoked GetPageGroupsListAsync '{retVal.ToArgument()}'");
            return retVal;
        }
    }
}
