/*
 * Declares a single asynchronous query that returns the hunt group list as HuntGroupModel items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Models.Huntgroup;

namespace BLL.Abstract
{
    public interface IHuntgroupHelper
    {
        /// <summary>
        /// Получить список хантгрупп
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<HuntGroupModel>> GetHuntgroupListAsync();
    }
}
