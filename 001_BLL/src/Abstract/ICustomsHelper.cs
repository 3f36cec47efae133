using System.Threading.Tasks;
using Common.Annotations;
using Common.Models.Settings;

namespace BLL.Abstract
{
    /// <summary>
    /// The name must not be null. The plan is optional and may be left null.
    /// </summary>
    public interface ICustomsHelper
    {
        /// <summary>
        /// Получить активность запасного СИП
        /// </summary>
        /// <param name="name">Название СИП-а</param>
        /// <param name="plan">План сейвов</param>
        /// <returns></returns>
        Task<CustomsModel> GetCustomsGetAsync([NotNull]string name, int? plan);
    }
}
