using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Models.Plugin;

namespace BLL.Abstract
{
    /// <summary>
    /// Работа с плагинами
    /// </summary>
    public interface IPluginHelper
    {
        /// <summary>
        /// Получить список плагинов сервера
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<PluginModel>> GetPluginsListAsync();
    }
}
