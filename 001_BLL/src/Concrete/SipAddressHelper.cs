/*
 * Fetches SIP addresses through the API client passed to the constructor and turns any failure
 * into a logged error and an empty sequence, so callers get no exception from the fetch. The
 * decorator awaits the wrapped helper and traces the call and its result.
 */
using NLog;
using Common.Extensions;
using Common.Models.SIPAddress;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BLL.Abstract;

namespace BLL.Concrete
{
    public class SipAddressHelper : ISipAddressHelper
    {
        protected readonly ILogger Logger = LogManager.GetLogger("SipAddressHelper");
        public SipAddressHelper(ApiClient client)
        {
            Client = client;
        }

        protected ApiClient Client { get; }

        public async Task<IEnumerable<SIPAddressModel>> GetSipAddressesListAsync()
        {
            try
            {
                // ConfigureAwait(false) lets the continuation run off the caller's synchronization
                // context; nothing after the await needs that context.
                return await Client.GetAddressesListAsync().ConfigureAwait(false);
            }
            catch (System.Exception e)
            {
                Logger.Error(e);
                // An empty sequence, not null, so callers can enumerate it directly, though it
                // cannot be told apart from a list that is genuinely empty.
                return Enumerable.Empty<SIPAddressModel>();
            }
        }
    }

    internal class SipAddressHelperLogDecorator : BaseLogDecorator<ISipAddressHelper>, ISipAddressHelper
    {
        public SipAddressHelperLogDecorator(ISipAddressHelper instance) : base(instance)
        {
        }

        public async Task<IEnumerable<SIPAddressModel>> GetSipAddressesListAsync()
        {
            Logger.Trace($"Invoking {nameof(GetSipAddressesListAsync)} without arguments");
            var result = await Instance.GetSipAddressesListAsync();
            Logger.Trace($"Invoked {nameof(GetSipAddressesListAsync)} '{result.ToArgument()}'");
            return result;
        }
    }
}
