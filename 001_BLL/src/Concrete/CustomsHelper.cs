/*
 * Fetches a customs model by name and optional plan from the shared ApiClient. On any exception it
 * logs the error and returns a newly constructed CustomsModel, so the failure path never yields
 * null.
 */
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Models.Settings;
using NLog;

namespace BLL.Concrete
{
    public class CustomsHelper : ICustomsHelper
    {
        protected readonly ILogger Logger = LogManager.GetLogger("CustomsHelper");
        protected ApiClient Client { get; private set; }

        public CustomsHelper(ApiClient client)
        {
            Client = client;
        }

        public async Task<CustomsModel> GetCustomsGetAsync(string name, int? plan)
        {
            try
            {
                return await Client.GetCustomsGetAsync(name, plan).ConfigureAwait(false);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                return new CustomsModel();
            }
        }
    }
}
