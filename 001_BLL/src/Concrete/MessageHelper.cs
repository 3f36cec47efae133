/*
 * Lists, downloads, deletes and copies mailbox messages through the ApiClient, and fills in listed
 * messages with data from the file helper and the stored-data helper. GetMessagesListAsync stamps
 * each message with its mailbox and folder, and DeleteMessageAsync and CopyMessageAsync read those
 * stamps back, so they expect a message that came from that list. Every method catches all
 * exceptions, logs them, and reports failure as an empty sequence, an empty string or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Enums;
using Common.Models.Mailbox;
using Common.Models.Message;
using NLog;

namespace BLL.Concrete
{
    public class MessageHelper : IMessageHelper
    {
        private readonly IFileHelper _fileHelper;
        private readonly IStoredDataHelper _storedDataHelper;
        protected readonly ILogger Logger = LogManager.GetLogger("MessageHelper");

        public MessageHelper(ApiClient client, IStoredDataHelper storedDataHelper, IFileHelper fileHelper)
        {
            Client = client;
            _storedDataHelper = storedDataHelper;
            _fileHelper = fileHelper;
        }

        protected ApiClient Client { get; }

        public async Task<IEnumerable<MessageModel>> GetMessagesListAsync(DateTime? start, DateTime? end,
            MailboxModel mailbox, MessageFolders folder)
        {
            IEnumerable<MessageModel> result;
            try
            {
                // A null mailbox throws here and ends in the catch below, which returns an empty
                // list.
                result = await Client.GetMessagesListAsync(mailbox.Mailbox, folder.ToString(), start, end).ConfigureAwait(false);
                foreach (var message in result.ToList())
                {
                    // Uniqueid is set first because the read-state lookup further down keys on it,
                    // and here it always equals Name.
                    message.Uniqueid = message.Name;
                    if (message.IsFax)
                    {
                        message.Duration = string.Empty;
                    }
                    else
                    {
                        double dr;
                        // Non-fax durations are read as a number of seconds and shown as
                        // hours:minutes:seconds. For example, "125" becomes "00:02:05", and a
                        // value that does not parse is left as received.
                        if (double.TryParse(message.Duration, out dr))
                        {
                            message.Duration = TimeSpan.FromSeconds(dr).ToString(@"hh\:mm\:ss");
                        }
                    }

                    message.FullPath = _fileHelper.GetPath(message);

                    // A message counts as read when its Uniqueid is a key in ReadMessages. IsRead
                    // is only ever set to true here, so a value that is already true stays true.
                    if (_storedDataHelper.ReadMessages.ContainsKey(message.Uniqueid))
                    {
                        message.IsRead = true;
                    }

                    message.MailboxObj = mailbox;
                    message.Folder = folder;
                }
            }
            catch (Exception e)
            {
                // If a failure happens part-way through the loop, earlier messages are already
                // changed, but the caller still receives an empty sequence.
                Logger.Error(e);
                return Enumerable.Empty<MessageModel>();
            }

            return result;
        }


        public async Task<string> GetMessageAsync(MailboxModel mailbox, MessageFolders folder, MessageModel message)
        {
            try
            {
                // Mailbox and folder come from the parameters, not from the message's stamps. A
                // null response or null Data produces an empty string.
                var fullMessage = await Client.GetMessagesGetAsync(mailbox.Mailbox, folder.ToString(), message.Name).ConfigureAwait(false);
                if (fullMessage?.Data == null)
                {
                    return string.Empty;
                }

                // Data arrives Base64-encoded, and malformed text raises FormatException, which
                // the catch turns into an empty string. The decoded bytes and the MIME type go to
                // the file helper, and the string it returns is the result.
                var bytes = Convert.FromBase64String(fullMessage.Data);
                return _fileHelper.WriteMessageToFile(bytes, message.Name, fullMessage.MimeType);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return string.Empty;
            }
        }

        public async Task<bool> DeleteMessageAsync(MessageModel message)
        {
            try
            {
                // Deletes one message, named by Name, in the mailbox and folder stamped on it. A
                // null MailboxObj throws and yields false, and true means only that no exception
                // was raised.
                await Client.MessagesDeleteAsync(message.MailboxObj.Mailbox, message.Folder.ToString(), new[] { message.Name }).ConfigureAwait(false);
                return true;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return false;
            }
        }

        public async Task<bool> CopyMessageAsync(MessageModel message, MailboxModel dmailbox, MessageFolders dfolder)
        {
            try
            {
                // The source mailbox and folder come from the message's stamps, and the
                // destination comes from the parameters.
                await Client.MessagesCopyAsync(message.MailboxObj.Mailbox, message.Folder.ToString(),
                        dmailbox.Mailbox, dfolder.ToString(), new[] { message.Name }).ConfigureAwait(false);
                return true;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return false;
            }
        }
    }
}
