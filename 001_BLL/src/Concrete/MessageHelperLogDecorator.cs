/*
 * Wraps another IMessageHelper and surrounds each of its four calls with trace entries. Before
 * each call it writes the arguments as formatted by ToArgument, and after the delete and copy
 * calls it writes the boolean result. Results are returned unchanged. If the inner call throws,
 * the exit trace is skipped and the exception propagates, although MessageHelper itself already
 * turns failures into empty or false results.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Enums;
using Common.Extensions;
using Common.Models.Mailbox;
using Common.Models.Message;

namespace BLL.Concrete
{
    internal class MessageHelperLogDecorator : BaseLogDecorator<Abstract.IMessageHelper>, Abstract.IMessageHelper
    {
        public MessageHelperLogDecorator(Abstract.IMessageHelper instance):base(instance)
        {
            
        }

        public async Task<IEnumerable<MessageModel>> GetMessagesListAsync(DateTime? start, DateTime? end,
            MailboxModel mailbox, MessageFolders folder)
        {
            // The trace text calls this method GetMessagesAsync, so log searches for this call
            // should use that text.
            Logger.Trace($"Invoking GetMessagesAsync with start:'{start.ToArgument()}' end:'{end.ToArgument()}' mailbox:'{mailbox.ToArgument()}' folder:'{folder.ToArgument()}'");
            var retVal = await Instance.GetMessagesListAsync(start, end, mailbox, folder);
            Logger.Trace("Invoked GetMessagesAsync");
            return retVal;
        }

        public async Task<string> GetMessageAsync(MailboxModel mailbox, MessageFolders folder, MessageModel message)
        {
            Logger.Trace($"Invoking GetMessageAsync with mailbox:'{mailbox.ToArgument()}' folder:'{folder.ToArgument()}' message:'{message.ToArgument()}'");
            var retVal = await Instance.GetMessageAsync(mailbox, folder, message);
            Logger.Trace("Invoked GetMessageAsync");
            return retVal;
        }

        public async Task<bool> DeleteMessageAsync(MessageModel message)
        {
            Logger.Trace($"Invoking DeleteMessageAsync with message:'{message.ToArgument()}'");
            var retVal = await Instance.DeleteMessageAsync(message);
            // The exit trace records the true or false outcome, which makes a failed delete
            // visible at trace level.
            Logger.Trace($"Invoked DeleteMessageAsync '{retVal.ToArgument()}'");
            return retVal;
        }

        public async Task<bool> CopyMessageAsync(MessageModel message,MailboxModel dmailbox, MessageFolders dfolder)
        {
            // The trace lists the destination first and then the message being copied, while the
            // call passes the message first.
            Logger.Trace($"Invoking CopyMessageAsync with dmailbox:'{dmailbox.ToArgument()}' dfolder:'{dfolder.ToArgument()}' message:'{message.ToArgument()}'");
            var retVal = await Instance.CopyMessageAsync(message,dmailbox, dfolder);
            Logger.Trace($"Invoked CopyMessageAsync '{retVal.ToArgument()}'");
            return retVal;
        }
    }
}
