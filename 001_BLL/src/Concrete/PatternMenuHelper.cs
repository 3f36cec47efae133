/*
 * Fetches the pattern menu list from the ApiClient. Any exception is logged and replaced by an
 * empty sequence, so callers cannot tell a failed request from a list that has no pattern menus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Models.PatternMenu;
using NLog;

namespace BLL.Concrete
{
    public class PatternMenuHelper : IPatternMenuHelper
    {
        protected readonly ILogger Logger = LogManager.GetLogger("PatternMenuHelper");
        public PatternMenuHelper(ApiClient client)
        {
            Client = client;
        }
        protected ApiClient Client { get;}
        public async Task<IEnumerable<PatternMenuModel>> GetPatternMenusListAsync()
        {
            try
            {
                return await Client.GetPatternMenusListAsync().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return Enumerable.Empty<PatternMenuModel>();
            }
        }
    }
}
