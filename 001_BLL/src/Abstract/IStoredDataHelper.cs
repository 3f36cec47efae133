/*
 * Keeps a string-keyed map of read messages and a method to add one.
 */
using System.Collections.Generic;
using Common.Models.Message;

namespace BLL.Abstract
{
    public interface IStoredDataHelper
    {
        Dictionary<string,MessageModel> ReadMessages { get; set; }
        void AddUniqueToReadMessages(MessageModel model);
    }
}
