using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Models.Feature;

namespace BLL.Abstract
{
    /// <summary>
    /// Работа с фичкодами и названиями плюшек
    /// </summary>
    public interface IFeatureHelper
    {
        /// <summary>
        /// Получить название плюшки
        /// </summary>
        /// <param name="type">Тип плюшки</param>
        /// <param name="number">Значение</param>
        /// <returns></returns>
        Task<FeatureNameModel> GetFeatureNameAsync(string type, string number);
        /// <summary>
        /// Получить список фичкодов
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<FeatureCodeModel>> GetFeatureCodesListAsync();
    }
}
