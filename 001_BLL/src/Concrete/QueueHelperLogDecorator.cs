/*
 * Wraps another IQueueHelper, writing a trace entry before forwarding GetQueuesListAsync and
 * another after it that includes the result formatted by ToArgument. The result is returned
 * unchanged, and an exception skips the exit trace.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Extensions;
using Common.Models.Queue;

namespace BLL.Concrete
{
    internal class QueueHelperLogDecorator : BaseLogDecorator<Abstract.IQueueHelper>, Abstract.IQueueHelper
    {
        public QueueHelperLogDecorator(Abstract.IQueueHelper instance):base(instance)
        {
        }
        public async Task<IEnumerable<QueueModel>> GetQueuesListAsync()
        {
            Logger.Trace("Invoking GetQueuesListAsync without arguments");
            var retVal = await Instance.GetQueuesListAsync();
            Logger.Trace($"Invoked GetQueuesListAsync '{retVal.ToArgument()}'");
            return retVal;
        }
    }
}
