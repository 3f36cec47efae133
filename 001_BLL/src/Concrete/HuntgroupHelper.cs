/*
 * Fetches the hunt group list from the ApiClient passed in at construction and turns any failure
 * into an empty list after logging it, so callers get a sequence rather than an exception.
 */
namespace BLL.Concrete
{
    using Abstract;
    using Common.Models.Huntgroup;
    using NLog;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// HuntGroup helper.
    /// </summary>
    public class HuntgroupHelper : IHuntgroupHelper
    {
        #region Fields

        /// <summary>
        /// Instance of Logger.
        /// </summary>
        protected readonly ILogger Logger = LogManager.GetLogger("HuntGroupHelper");
        
        #endregion //Fields

        #region Constructors

        /// <summary/>
        public HuntgroupHelper(ApiClient client)
        {
            Client = client;
        }

        #endregion //Constructors

        #region Properties

        /// <summary>
        /// Instance of <see cref="ApiClient"/>.
        /// </summary>
        protected ApiClient Client { get; }

        #endregion //Properties

        #region Methods

        /// <summary/>
        public async Task<IEnumerable<HuntGroupModel>> GetHuntgroupListAsync()
        {
            // Awaiting inside the try is what lets a fault of the asynchronous call reach the
            // catch; returning the task without awaiting would let it escape to the caller.
            try
            {
                return await Client.GetHuntGroupsListAsync();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // An empty sequence lets callers enumerate without a check, but a failed call then
                // looks the same as a server with no hunt groups.
                return Enumerable.Empty<HuntGroupModel>();
            }
        }

        #endregion //Methods
    }
}
