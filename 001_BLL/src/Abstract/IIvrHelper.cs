using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Models.IVR;

namespace BLL.Abstract
{
    /// <summary>
    /// Reads the IVR list used among the control panel features.
    /// </summary>
    public interface IIvrHelper
    {
        /// <summary>
        /// Получить список ивиров
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<IVRModel>> GetIvrsListAsync();
    }
}
