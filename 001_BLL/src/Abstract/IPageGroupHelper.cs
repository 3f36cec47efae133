using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Models.PageGroup;

namespace BLL.Abstract
{
    /// <summary>
    /// Работа с группами пейджинга
    /// </summary>
    public interface IPageGroupHelper
    {
        /// <summary>
        /// Получить список групп пейджинга
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<PageGroupModel>> GetPageGroupsListAsync();
    }
}
