/*
 * Wraps an IStoredDataHelper, writing trace entries around AddUniqueToReadMessages and forwarding
 * ReadMessages to the wrapped helper without logging.
 */
namespace BLL.Concrete
{
    using Abstract;
    using Common.Extensions;
    using Common.Models.Message;
    using NLog;
    using System.Collections.Generic;

    /// <summary>
    /// <see cref="IStoredDataHelper"/> log decorator.
    /// </summary>
    internal class StoredDataHelperLogDecorator : BaseLogDecorator<IStoredDataHelper>, IStoredDataHelper
    {
        #region Constructors

        /// <summary/>
        public StoredDataHelperLogDecorator(IStoredDataHelper instance)
            : base(instance)
        {
        }

        #endregion //Constructors

        #region Properties

        /// <summary/>
        public Dictionary<string, MessageModel> ReadMessages
        {
            // Both accessors pass straight through, so the decorator holds no dictionary of its
            // own and a dictionary set here is the one the wrapped helper uses.
            get => Instance.ReadMessages;
            set => Instance.ReadMessages = value;
        }

        #endregion //Properties

        #region Methods

        /// <summary/>
        public void AddUniqueToReadMessages(MessageModel model)
        {
            Logger.Trace($"Invoking AddUniqueToReadMessages with item:\'{model.ToArgument()}\'");
            Instance.AddUniqueToReadMessages(model);
            // Written only after the wrapped call returns; the entry does not say whether the
            // message was added or skipped as a duplicate.
            Logger.Trace($"Invoked AddUniqueToReadMessages");
        }

        #endregion //Methods
    }
}
