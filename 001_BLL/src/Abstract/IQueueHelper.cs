/*
 * Declares one asynchronous query that returns the queue list as QueueModel items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Models.Queue;

namespace BLL.Abstract
{
    public interface IQueueHelper
    {
        /// <summary>
        /// Получить список очередей
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<QueueModel>> GetQueuesListAsync();
    }
}
