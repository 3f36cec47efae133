using System.Collections.ObjectModel;
using Common.Annotations;
using Common.Models.Call;
using Common.Models.Settings;
using Common.Models.User;

namespace BLL.Abstract
{
    /// <summary>
    /// Holds the user, service, SIP, call history and filter settings in memory. The Get methods
    /// that read stored settings may return null when nothing has been saved, so callers must
    /// handle that case.
    /// </summary>
    public interface ISettingsHelper
    {
        /// <summary>
        /// Получить настройки службы
        /// </summary>
        ServiceSettingsModel ServiceSettings { get; }
        /// <summary>
        /// Получить пользовательские настройки
        /// </summary>
        UserSettingsModel Settings { get; }
        /// <summary>
        /// Получить настройки SIP клиента
        /// </summary>
        SIPSettingsModel SIPSettings { get; }
        /// <summary>
        /// Получить настройки истории вызовов
        /// </summary>
        CallHistorySettingsModel CallHistorySettings { get; }
        /// <summary>
        /// Получить настройки фильтров вызовов
        /// </summary>
        ObservableCollection<CallFilterModel> CallFilters { get; }

        /// <summary>
        /// Получить сохранённые пользовательские настройки
        /// </summary>
        /// <returns>Если сохранённых настроек нет, то возвращает null. Необходимо обработать такую ситуацию.</returns>
        UserSettingsStorageModel GetUserSettings();
        /// <summary>
        /// Получить настройки окна
        /// </summary>
        /// <returns>Если сохранённых настроек нет, то возвращает null. Необходимо обработать такую ситуацию.</returns>
        WindowSettingsModel GetWindowSettings();
        /// <summary>
        /// Получить пользовательские настройки из файла
        /// </summary>
        /// <returns></returns>
        UserSettingsModel GetUserSettingsFromFile();
        /// <summary>
        /// Получить настройки службы из файла
        /// </summary>
        /// <returns></returns>
        ServiceSettingsModel GetServiceSettings();
        /// <summary>
        /// Получить текущего пользователя из файла
        /// </summary>
        /// <returns></returns>
        [CanBeNull]
        UserModel GetUserFromFile();
        /// <summary>
        /// Сохранить настройки пользователя
        /// </summary>
        /// <param name="userSettings">Настройки пользователя</param>
        void SetUserSettings(UserSettingsStorageModel userSettings);
        /// <summary>
        /// Сохранить пользовательские настройки в файл
        /// </summary>
        void SaveUserAppSettingsToFile();
        /// <summary>
        /// Обновление настроек пользователя в файле
        /// </summary>
        /// <param name="user">Пользователь</param>
        void UpdateUserInFile([CanBeNull]UserModel user);
        /// <summary>
        /// Очистка настроек пользователя в файле
        /// </summary>
        void ClearUserSettings();

        /// <summary>
        /// Returns the SIP domain that belongs with the SIP client settings.
        /// </summary>
        string GetSIPDomain();

        /// <summary>
        /// The application version, for display or for comparing stored settings.
        /// </summary>
        string CurrentVersion { get; }
    }
}
