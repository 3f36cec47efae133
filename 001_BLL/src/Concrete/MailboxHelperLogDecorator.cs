/*
 * Wraps another IMailboxHelper and writes a trace entry before and after forwarding
 * GetMailboxesListAsync to it, then returns the inner result unchanged. The exit trace does not
 * include the result, and if the inner call throws, only the entry trace is written.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Extensions;
using Common.Models.Mailbox;

namespace BLL.Concrete
{
    internal class MailboxHelperLogDecorator : BaseLogDecorator<Abstract.IMailboxHelper>, Abstract.IMailboxHelper
    {
        public MailboxHelperLogDecorator(Abstract.IMailboxHelper instance):base(instance)
        {
            
        }
        public async Task<IEnumerable<MailboxModel>> GetMailboxesListAsync()
        {
            Logger.Trace("Invoking GetMailboxesListAsync without argument");
            var retVal = await Instance.GetMailboxesListAsync();
            Logger.Trace("Invoked GetMailboxesListAsync");
            return retVal;
        }
    }
}
