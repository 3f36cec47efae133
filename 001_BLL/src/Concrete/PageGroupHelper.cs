/*
 * Fetches the page group list from the ApiClient. Any exception is logged and replaced by an empty
 * sequence, so callers cannot tell a failed request from a list that has no page groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Models.PageGroup;
using NLog;

namespace BLL.Concrete
{
    public class PageGroupHelper : IPageGroupHelper
    {
        protected readonly ILogger Logger = LogManager.GetLogger("PageGroupHelper");
        public PageGroupHelper(ApiClient client)
        {
            Client = client;
        }
        protected ApiClient Client { get;}
        public async Task<IEnumerable<PageGroupModel>> GetPageGroupsListAsync()
        {
            try
            {
                return await Client.GetPageGroupsListAsync().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return Enumerable.Empty<PageGroupModel>();
            }
        }
    }
}
