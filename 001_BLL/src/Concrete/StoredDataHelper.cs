/*
 * Keeps an in-memory dictionary of messages marked as read, keyed by each message's Uniqueid, and
 * adds a message only when its id is not yet present.
 */
namespace BLL.Concrete
{
    using Abstract;
    using Common.Models.Message;
    using System.Collections.Generic;

    /// <summary>
    /// Stored data helper.
    /// </summary>
    public class StoredDataHelper : IStoredDataHelper
    {
        #region Constructors

        /// <summary>
        /// Create  instance.
        /// </summary>
        public StoredDataHelper()
        {
            // Starts empty; the public setter lets another dictionary be swapped in, which then
            // replaces all tracked entries.
            ReadMessages = new Dictionary<string, MessageModel>();
        }

        #endregion //Constructors

        #region Properties

        /// <summary>
        /// Read messages.
        /// Key - message's uniqueid (messageModel.ToString())
        /// </summary>
        public Dictionary<string, MessageModel> ReadMessages { get; set; }

        #endregion //Properties

        #region Methods

        /// <summary/>
        public void AddUniqueToReadMessages(MessageModel model)
        {
            // The first message stored under an id wins; a later model with the same Uniqueid is
            // ignored instead of replacing it, and without this check Add would throw on the
            // duplicate key.
            if (ReadMessages.ContainsKey(model.Uniqueid))
            {
                return;
            }
    
            ReadMessages.Add(model.Uniqueid, model);
        }

        #endregion //Methods
    }
}
