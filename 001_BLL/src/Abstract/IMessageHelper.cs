using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Models.Mailbox;
using Common.Models.Message;
using Common.Enums;

namespace BLL.Abstract
{
    /// <summary>
    /// Работа с сообщениями
    /// </summary>
    public interface IMessageHelper
    {
        /// <summary>
        /// Получить список сообщений
        /// </summary>
        /// <param name="start">Дата с начала которой отбирать вызовы</param>
        /// <param name="end">Дата по которую отбирать вызовы</param>
        /// <param name="mailbox">Почтовый ящик</param>
        /// <param name="folder">Папка</param>
        /// <returns></returns>
        Task<IEnumerable<MessageModel>> GetMessagesListAsync(DateTime? start, DateTime? end, MailboxModel mailbox,
            MessageFolders folder);

        /// <summary>
        /// Получить дату-время и длину сообщения
        /// </summary>
        /// <param name="mailbox">Почтовый ящик</param>
        /// <param name="folder">Папка</param>
        /// <param name="message">Контекст сообщения</param>
        /// <returns></returns>
        Task<string> GetMessageAsync(MailboxModel mailbox, MessageFolders folder, MessageModel message);

        /// <summary>
        /// Удалить сообщение
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        Task<bool> DeleteMessageAsync(MessageModel message);

        /// <summary>
        /// Скопировать сообщение
        /// </summary>
        /// <param name="message">Модель сообщения</param>
        /// <param name="dmailbox">Почтовый ящик в который копируется</param>
        /// <param name="dfolder">Папка в которую копируется</param>
        /// <returns></returns>
        Task<bool> CopyMessageAsync(MessageModel message, MailboxModel dmailbox, MessageFolders dfolder);
    }
}
