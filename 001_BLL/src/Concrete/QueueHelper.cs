/*
 * Fetches the queue list from the ApiClient. Any exception is logged and replaced by an empty
 * sequence, so callers cannot tell a failed request from a list that has no queues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Models.Queue;
using NLog;

namespace BLL.Concrete
{
    public class QueueHelper : IQueueHelper
    {
        protected readonly ILogger Logger = LogManager.GetLogger("QueueHelper");
        public QueueHelper(ApiClient client)
        {
            Client = client;
            
        }
        protected ApiClient Client { get;}
        public async Task<IEnumerable<QueueModel>> GetQueuesListAsync()
        {
            try
            {
                return await Client.GetQueuesListAsync().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return Enumerable.Empty<QueueModel>();
            }
        }
    }
}
