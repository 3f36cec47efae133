/*
 * Fetches the mailbox list through the ApiClient. Any exception from the request is logged and
 * replaced by an empty sequence, so a failed call looks the same to callers as having no
 * mailboxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Models.Mailbox;
using NLog;

namespace BLL.Concrete
{
    public class MailboxHelper : IMailboxHelper
    {
        protected readonly ILogger Logger = LogManager.GetLogger("MailboxHelper");

        public MailboxHelper(ApiClient client)
        {
            Client = client;
        }
        protected ApiClient Client { get;}
        public async Task<IEnumerable<MailboxModel>> GetMailboxesListAsync()
        {
            try
            {
                return await Client.GetMailboxesListAsync().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // The exception is logged here and not rethrown, so the caller never learns why
                // the list is empty.
                Logger.Error(e);
                return Enumerable.Empty<MailboxModel>();
            }
        }
    }
}
