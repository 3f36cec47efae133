/*
 * Forwards call-control requests to the shared ApiClient and turns any exception into a logged
 * error plus a neutral result. The active-call query returns an empty list, and redirect, hang-up
 * and make-call return 0. Callers therefore can't tell a failed request from an API that answered
 * 0.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Models.Call;
using NLog;

namespace BLL.Concrete
{
    public class CallHelper : ICallHelper
    {
        protected ApiClient Client { get; }

        public CallHelper(ApiClient client)
        {
            Client = client;
        }

        /// <summary>
        /// The logger named "CallHelper" records errors here, while the wrapping decorator traces
        /// under a different name, the full name of ICallHelper.
        /// </summary>
        protected readonly ILogger Logger = LogManager.GetLogger("CallHelper");

        public async Task<IEnumerable<CallModel>> GetCallsActiveListPanelAsync()
        {
            try
            {
                return await Client.GetCallsActiveListPanelAsync();
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                return Enumerable.Empty<CallModel>();
            }
        }

        public async Task<int> RedirectCallAsync(string uniqueId, string cnumber, string ctype = "")
        {
            try
            {
                return await Client.CallsRedirectAsync(uniqueId, cnumber, ctype);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                return 0;
            }
        }

        public async Task<int> HangUpCallAsync(CallModel model)
        {
            try
            {
                // The model's fields are read inside the try, so a null model raises a
                // NullReferenceException that is logged and turned into 0.
                return await Client.CallsHangupAsync(model.CallId, model.UniqueId);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                return 0;
            }
        }

        public async Task<int> CallsMakeAsync(MakeCallModel model)
        {
            try
            {
                return await Client.CallsMakeAsync(model);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                return 0;
            }
        }
    }
}
