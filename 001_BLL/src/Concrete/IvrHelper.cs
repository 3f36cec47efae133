/*
 * Requests the IVR list through the ApiClient given at construction, logging any failure and
 * returning an empty list instead of throwing.
 */
namespace BLL.Concrete
{
    using Abstract;
    using Common.Models.IVR;
    using NLog;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// IVR helper.
    /// </summary>
    public class IvrHelper : IIvrHelper
    {
        #region Fields

        /// <summary>
        /// Instance of Logger.
        /// </summary>
        protected readonly ILogger Logger = LogManager.GetLogger("IVRHelper");

        #endregion //Fields

        #region Constructors

        /// <summary/>
        public IvrHelper(ApiClient client)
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
        public async Task<IEnumerable<IVRModel>> GetIvrsListAsync()
        {
            // The await sits inside the try so a faulted task is caught here too, not only
            // exceptions thrown synchronously by the call.
            try
            {
                return await Client.GetIvrsListAsync();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // Callers therefore cannot tell a failed request from an empty IVR list; the error
                // shows only in the log.
                return Enumerable.Empty<IVRModel>();
            }
        }

        #endregion //Methods
    }
}
