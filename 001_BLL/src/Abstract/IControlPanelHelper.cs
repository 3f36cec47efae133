using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Models.Call;
using Common.Models.ControlPanel;
using Common.Models.PhoneLine;

namespace BLL.Abstract
{
    /// <summary>
    /// Взаимодействие с панелью управления
    /// </summary>
	public interface IControlPanelHelper
	{
        /// <summary>
        /// Метод для получения данных о вызовах
        /// </summary>
        /// <returns></returns>
        /// <param name="oldCalls"></param>
        /// <param name="phoneLines"></param>
		/// <returns></returns>
	    Task<ControlPanelModel> GetCallData(IEnumerable<CallModel> oldCalls, IEnumerable<PhoneLineModel> phoneLines);

	    /// <summary>
	    /// Получение фич панели управления(ивиров, диалпланов, конференций)
	    /// </summary>
	    /// <returns></returns>
	    Task<ControlPanelFeaturesModel> GetControlPanelFeaturesAsync();

	    /// <summary>
        /// Получение списка линий
        /// </summary>
        /// <returns></returns>
        /// <param name="calls"></param>
        /// <param name="phoneCalls"></param>
	    Task<IEnumerable<PhoneLineModel>> GetPhoneLineListAsync(IEnumerable<CallModel> calls, Dictionary<string,string> phoneCalls);
    }
}
