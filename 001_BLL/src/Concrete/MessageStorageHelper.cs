namespace BLL.Concrete
{
    using System;
    using System.IO;
    using Abstract;
    using Common.Concrete;

    /// <summary>
    /// Message storage helper.
    /// </summary>
    internal class MessageStorageHelper : StorageHelper, IMessageStorageHelper
    {
        #region Methods

        /// <summary/>
        public override string GetFilePath(string fileName)
        {
            // Only the path is supported; the JSON ReadData/WriteData overloads throw, so messages
            // are handled as raw text or streams.
            return Path.Combine(AppSettings.MessagesPath, fileName);
        }

        /// <summary>
        /// Deserialize data.
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported.</exception>
        protected override T Deserialize<T>(string content)
        {
            // Typed reads are unsupported here, so ReadData<T> throws unless the file is missing
            // or empty.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Serialize data.
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported.</exception>
        protected override string Serialize<T>(T content)
        {
            throw new NotSupportedException();
        }
        #endregion //Methods
    }
}
