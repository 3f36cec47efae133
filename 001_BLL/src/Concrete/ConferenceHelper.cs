/*
 * Fetches the conference list from the shared ApiClient, logging any exception and returning an
 * empty sequence instead, so a failed request looks the same as having no conferences.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Models.Conference;
using NLog;

namespace BLL.Concrete
{
    public class ConferenceHelper : IConferenceHelper
    {
        /// <summary>
        /// GetCurrentClassLogger names the logger after this class's full name,
        /// BLL.Concrete.ConferenceHelper.
        /// </summary>
        protected readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public ConferenceHelper(ApiClient client)
        {
            Client = client;
        }

        protected ApiClient Client { get; private set; }

        public async Task<IEnumerable<ConferenceModel>> GetConferenceListAsync()
        {
            try
            {
                return await Client.GetConferencesListAsync();
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                return Enumerable.Empty<ConferenceModel>();
            }
        }
    }
}
