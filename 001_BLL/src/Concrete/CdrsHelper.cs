/*
 * Reads call detail records through the shared ApiClient and offers a permission probe built on
 * the same request.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Enums;
using Common.Models.Cdrs;
using NLog;

namespace BLL.Concrete
{
    public class CdrsHelper : ICdrsHelper
    {
        protected readonly ILogger Logger = LogManager.GetLogger("CdrsHelper");

        public CdrsHelper(ApiClient client)
        {
            Client = client;
        }

        protected ApiClient Client { get; }

        public async Task<IEnumerable<CdrsModel>> GetCdrsListAsync(DateTime? start, DateTime? end, string calling = null,
            string called = null, CdrsStatus status = CdrsStatus.All, CdrsDirection direction = CdrsDirection.All)
        {
            try
            {
                // Unlike the other helpers, this one logs a failure and then rethrows it with
                // throw;, which keeps the original stack trace, so callers must handle the
                // exception.
                return await Client.GetCdrsListAsync(start, end, calling, called, status, direction).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
        }

        public async Task<bool> CheckCdrsListPermissions()
        {
            try
            {
                // The probe asks for today's records only and discards them. Success gives true,
                // and any exception, including a network error, gives false.
                await Client.GetCdrsListAsync(DateTime.Today, DateTime.Today).ConfigureAwait(false);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return false;
            }
        }
    }
}
