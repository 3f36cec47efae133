/*
 * Fetches the number list for the panel from the ApiClient. Any exception is logged and replaced
 * by an empty sequence, so a failed request and an empty list look the same to callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Models.Number;
using NLog;

namespace BLL.Concrete
{
    public class NumberHelper : INumberHelper
    {
        protected readonly ILogger Logger = LogManager.GetLogger("NumberHelper");
        public NumberHelper(ApiClient client)
        {
            Client = client;
        }
        protected ApiClient Client { get; }
      
        public async Task<IEnumerable<NumberModel>> GetNumberPanelListAsync()
        {
            try
            {
                return await Client.GetNumbersListAsync().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return Enumerable.Empty<NumberModel>();
            }
        }
    }
}
