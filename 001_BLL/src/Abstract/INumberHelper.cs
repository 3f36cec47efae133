using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Models.Number;

namespace BLL.Abstract
{
    /// <summary>
    /// Работа с номерами
    /// </summary>
    public interface INumberHelper
    {
        /// <summary>
        /// Получить список номеров
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<NumberModel>> GetNumberPanelListAsync();
    }
}
