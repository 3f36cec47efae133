/*
 * Adds Trace entries around the two ICdrsHelper calls and passes the results through. Exceptions
 * from the inner helper, such as a rethrown list failure, propagate and skip the completion entry.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Enums;
using Common.Extensions;
using Common.Models.Cdrs;

namespace BLL.Concrete
{
    internal class CdrsHelperLogDecorator : BaseLogDecorator<ICdrsHelper>, ICdrsHelper
    {
        public async Task<IEnumerable<CdrsModel>> GetCdrsListAsync(DateTime? start, DateTime? end, string calling = null,
            string called = null, CdrsStatus status = CdrsStatus.All, CdrsDirection direction = CdrsDirection.All)
        {
            Logger.Trace(
                $"Invoking GetCdrsListAsync with start:'{start.ToArgument()}' end:'{end.ToArgument()}' calling:'{calling.ToArgument()}' called:'{called.ToArgument()}' status:'{status.ToArgument()}' direction:'{direction.ToArgument()}'");

            var result = await Instance.GetCdrsListAsync(start, end, calling, called, status, direction);

            Logger.Trace($"Invoked GetCdrsListAsync");

            return result;
        }
        
        /// <summary>
        /// This method is not async and returns the inner task without awaiting it. "Invoked" is
        /// therefore written as soon as the task is obtained, usually before the permission check
        /// has finished.
        /// </summary>
        public Task<bool> CheckCdrsListPermissions()
        {
            Logger.Trace(
                $"Invoking CheckCdrsListPermissions without params");

            var result = Instance.CheckCdrsListPermissions();

            Logger.Trace($"Invoked CheckCdrsListPermissions");

            return result;
        }

        public CdrsHelperLogDecorator(ICdrsHelper instance) : base(instance)
        {
        }
    }
}
