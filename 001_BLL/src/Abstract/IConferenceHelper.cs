/*
 * Declares one asynchronous query that yields the conference list as ConferenceModel items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Models.Conference;

namespace BLL.Abstract
{
    public interface IConferenceHelper
    {
        /// <summary>
        /// Получить список конференций
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<ConferenceModel>> GetConferenceListAsync();
    }
}
