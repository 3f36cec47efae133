using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Models.SIPAddress;

namespace BLL.Abstract
{
    /// <summary>
    /// Reads the SIP address list from the server.
    /// </summary>
    public interface ISipAddressHelper
    {
        /// <summary>
        /// Получить список sip адресов
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<SIPAddressModel>> GetSipAddressesListAsync();
    }
}
