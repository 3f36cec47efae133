using Common.Models.Message;

namespace BLL.Abstract
{
    /// <summary>
    /// Инструменты для работы с файлами
    /// </summary>
    public interface IFileHelper
    {
        /// <summary>
        /// Получить пути для сохранения сообщений
        /// </summary>
        /// <param name="data">Массив байтов - содержимое wav-файла</param>
        /// <param name="filename">Имя файла</param>
        /// <param name="mimetype">Mimetype</param>
        /// <returns></returns>
        string WriteMessageToFile(byte[] data, string filename, string mimetype);

        /// <summary>
        /// Получить путь сообщения
        /// </summary>
        /// <param name="message">Модель сообщения</param>
        /// <returns></returns>
        string GetPath(MessageModel message);
    }
}
