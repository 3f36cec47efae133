/*
 * Fetches the plugin list from the ApiClient, passing true as its only argument. Any exception is
 * logged and replaced by an empty sequence, so a failure looks the same as having no plugins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Models.Plugin;
using NLog;

namespace BLL.Concrete
{
    public class PluginHelper : IPluginHelper
    {
        protected readonly ILogger Logger = LogManager.GetLogger("PluginHelper");
        public PluginHelper(ApiClient client)
        {
            Client = client;
        }
        protected ApiClient Client { get;}
        public async Task<IEnumerable<PluginModel>> GetPluginsListAsync()
        {
            try
            {
                return await Client.GetPluginsListAsync(true).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return Enumerable.Empty<PluginModel>();
            }
        }
    }
}
