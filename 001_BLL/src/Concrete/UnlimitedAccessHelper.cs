/*
 * Gets the unlimited access list through the API client passed to the constructor. Any exception
 * is logged and replaced with an empty sequence rather than rethrown. The decorator awaits the
 * wrapped helper and traces the call and its result.
 */
using System.Linq;
using System.Threading.Tasks;
using Common.Models.UnlimitedList;
using System.Collections.Generic;
using Common.Extensions;
using NLog;
using BLL.Abstract;

namespace BLL.Concrete
{
    public class UnlimitedAccessHelper : IUnlimitedAccessHelper
    {
        protected readonly ILogger Logger = LogManager.GetLogger("UnlimitedAccessHelper");

        public UnlimitedAccessHelper(ApiClient client)
        {
            Client = client;
        }

        /// <summary>
        /// Assigned only in the constructor, despite the private setter.
        /// </summary>
        protected ApiClient Client { get; private set; }

        public async Task<IEnumerable<UnlimitedAccessModel>> GetUnlimitedAccessListAsync()
        {
            try
            {
                // ConfigureAwait(false) resumes without the caller's synchronization context,
                // which nothing after the await uses.
                return await Client.GetUnlimitedListAsync().ConfigureAwait(false);
            }
            catch (System.Exception e)
            {
                Logger.Error(e);
                // Failure returns an empty sequence, not null, so callers enumerate the result
                // without a null check, but they cannot tell a failure from an empty list.
                return Enumerable.Empty<UnlimitedAccessModel>();
            }
        }
    }

    internal class UnlimitedAccessHelperLogDecorator : BaseLogDecorator<IUnlimitedAccessHelper>, IUnlimitedAccessHelper
    {
        public UnlimitedAccessHelperLogDecorator(IUnlimitedAccessHelper instance) : base(instance)
        {
        }

        public async Task<IEnumerable<UnlimitedAccessModel>> GetUnlimitedAccessListAsync()
        {
            Logger.Trace($"Invoking {nameof(GetUnlimitedAccessListAsync)} without arguments");
            var result = await Instance.GetUnlimitedAccessListAsync();
            Logger.Trace($"Invoked {nameof(GetUnlimitedAccessListAsync)} '{result.ToArgument()}'");
            return result;
        }
    }
}
