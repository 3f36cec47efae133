using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Annotations;
using Common.Models.Call;
using Common.Models.PhoneLine;

namespace BLL.Abstract
{
    /// <summary>
    /// Supplies the phone lines for the control panel. GetPanelProcessedPhoneLineList groups the
    /// active calls under their lines.
    /// </summary>
    public interface IPhoneHelper
    {
        /// <summary>
        /// Получить все линии
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<PhoneLineModel>> GetPhonesListAsync();

        /// <summary>
        /// Получить линии для панели управления
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<PhoneLineModel>> GetPhonesListPanelAsync();

        /// <summary>
        /// Получить информацио по определённой линии
        /// </summary>
        /// <param name="name">Название линии</param>
        /// <returns></returns>
        Task<PhoneLineModel> GetPhonesGetAsync([NotNull]string name);

        /// <summary>
        /// Сгруппировать звонки по от кого к кому
        /// </summary>
        /// <param name="callsList">список вызовов</param>
        /// <param name="phoneCalls"></param>
        /// <returns>переработанные линии</returns>
        Task<IEnumerable<PhoneLineModel>> GetPanelProcessedPhoneLineList(IEnumerable<CallModel> callsList, Dictionary<string, string> phoneCalls);
    }
}
