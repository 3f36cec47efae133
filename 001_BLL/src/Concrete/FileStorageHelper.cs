/*
 * Persists files under the directory named by AppSettings.FilePath, supplying the inherited
 * StorageHelper read and write methods with a path resolver and with JSON serialization through
 * Newtonsoft.Json. Each path lookup goes through StorageDirectory, which creates the folder when
 * it is missing, so a write does not depend on the folder having been made earlier.
 */
namespace BLL.Concrete
{
    using Abstract;
    using Common.Concrete;
    using Newtonsoft.Json;
    using System.IO;

    /// <summary>
    /// File storage helper.
    /// </summary>
    internal class FileStorageHelper : StorageHelper, IFileStorageHelper
    {
        #region Fields        

        /// <summary>
        /// Common json settings.
        /// </summary>
        protected static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            CheckAdditionalContent = false,
        };

        #endregion //Fields

        #region Properties

        /// <summary>
        /// Get StorageDirectory.
        /// </summary>
        protected virtual string StorageDirectory
        {
            get
            {
                var storageDirectory = AppSettings.FilePath;

                // Checked on every access, so a directory deleted while the program runs is
                // recreated on the next path lookup.
                if (!Directory.Exists(storageDirectory))
                {
                    Directory.CreateDirectory(storageDirectory);
                }

                return storageDirectory;
            }
        }

        #endregion //Properties

        #region Methods

        /// <summary/>
        public override string GetFilePath(string fileName)
        {
            var path = Path.Combine(StorageDirectory, fileName);
            Log.Trace($"File path '{path}' for store at FileStorage");
            return path;
        }

        /// <summary>
        /// Deserialize data.
        /// </summary>
        protected override T Deserialize<T>(string content)
        {
            // Shares Settings with Serialize: null members are left out when writing, and with
            // CheckAdditionalContent off, text after the first JSON value is not checked when
            // reading.
            return JsonConvert.DeserializeObject<T>(content, Settings);
        }

        /// <summary>
        /// Serialize data.
        /// </summary>
        protected override string Serialize<T>(T content)
        {
            return JsonConvert.SerializeObject(content, Settings);
        }

        #endregion //Methods
    }
}
