using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Models.Mailbox;

namespace BLL.Abstract
{
    /// <summary>
    /// Reads the mailbox list used to browse voicemail folders.
    /// </summary>
    public interface IMailboxHelper
    {
        /// <summary>
        /// Получить список почтовых ящиков
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<MailboxModel>> GetMailboxesListAsync();
    }
}
