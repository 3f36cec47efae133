/*
 * Declares one asynchronous query returning a list of UnlimitedAccessModel entries for the caller
 * to use.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Models.UnlimitedList;

namespace BLL.Abstract
{
    public interface IUnlimitedAccessHelper
    {
        /// <summary>
        /// Получить списко исключений
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<UnlimitedAccessModel>> GetUnlimitedAccessListAsync();
    }
}
