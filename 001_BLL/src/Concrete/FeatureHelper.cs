/*
 * Wraps the ApiClient's feature endpoints and turns every failure into a logged error plus a
 * neutral value. Callers therefore receive an empty list or null rather than an exception.
 * ControlPanelHelper relies on that null to cache an empty feature name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Models.Feature;
using NLog;

namespace BLL.Concrete
{
    public class FeatureHelper : IFeatureHelper
    {
        #region Logging
        /// <summary>
        /// A named logger created per instance, not a static one.
        /// </summary>
        protected readonly ILogger Logger = LogManager.GetLogger("FeatureHelper");
        #endregion
        #region Properties & Variables
        protected ApiClient Client { get; }
        #endregion

        #region Constructor
        public FeatureHelper(ApiClient client)
        {
            Client = client;
        }
        #endregion

        /// <summary>
        ///   Gets the enabled feature codes list.
        /// </summary>
        /// <returns>List of enabled features.</returns>
        public async Task<IEnumerable<FeatureCodeModel>> GetFeatureCodesListAsync()
        {
            try
            {
                return await Client.GetCodesListAsync();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // On any API error, an empty list is returned, so callers filtering it simply see
                // no feature codes.
                return Enumerable.Empty<FeatureCodeModel>();
            }
        }

        /// <summary>
        ///   Gets the feature name.
        /// </summary>
        /// <param name="type">Feature type.</param>
        /// <param name="number">Feature number.</param>
        /// <returns>FeatureName</returns>
        public async Task<FeatureNameModel> GetFeatureNameAsync(string type, string number)
        {
            try
            {
                return await Client.GetFeatureNameAsync(type, number);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // Null signals that the name could not be retrieved; callers must handle it.
                return null;
            }
        }
    }
}
