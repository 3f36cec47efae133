using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Models.PatternMenu;

namespace BLL.Abstract
{
    /// <summary>
    /// Работа с шаблонными меню
    /// </summary>
    public interface IPatternMenuHelper
    {
        /// <summary>
        /// Получить список шаблонных меню
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<PatternMenuModel>> GetPatternMenusListAsync();
    }
}
