using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Models.Call;

namespace BLL.Abstract
{
    /// <summary>
    /// Call actions on the server. The int results follow HangUpCallAsync's convention: 0 for
    /// success and -1 for an error.
    /// </summary>
    public interface ICallHelper
    {
        /// <summary>
        /// Получение списка активных вызовов
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<CallModel>> GetCallsActiveListPanelAsync();

        /// <summary>
        /// Перехватывает вызов и перенаправляет его куда нужно
        /// </summary>
        /// <param name="uniqueId">id вызова</param>
        /// <param name="cnumber">куда перенаправлять вызов</param>
        /// <param name="ctype">Тип вызова(дополнительный параметр)</param>
        /// <returns></returns>
        Task<int> RedirectCallAsync(string uniqueId, string cnumber, string ctype = "");

        /// <summary>
        /// Прерывает вызов
        /// </summary>
        /// <param name="model">Модель данных вызова, который нужно прервать</param>
        /// <returns>0-закрытие выполнено, -1 - закрытие закончилось с ошибкой</returns>
        Task<int> HangUpCallAsync(CallModel model);

        /// <summary>
        /// Произвести исходящий вызов
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<int> CallsMakeAsync(MakeCallModel model);
    }
}
