/*
 * Base for file storage: derived classes decide where a name resolves through GetFilePath and how
 * objects become text through Serialize and Deserialize, while this class does the file system
 * work. Every public method resolves the name first, so callers pass bare file names. Typed writes
 * go from object to text to file through WriteData, and typed reads go from file to text to object
 * through ReadData; a missing file reads as Stream.Null, null or default(T) rather than throwing.
 */
namespace BLL.Concrete
{
    using Abstract;
    using NLog;
    using System.IO;

    /// <summary>
    /// Storage helper.
    /// </summary>
    internal abstract class StorageHelper : IStorageHelper
    {
        #region Fields

        /// <summary>
        /// Represent a logger.
        /// </summary>
        protected static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        #endregion //Fields

        #region Methods

        /// <summary/>
        public abstract string GetFilePath(string fileName);

        /// <summary>
        /// Deserialize data.
        /// </summary>
        protected abstract T Deserialize<T>(string content);

        /// <summary>
        /// Serialize data.
        /// </summary>
        protected abstract string Serialize<T>(T content);

        /// <summary/>
        public bool Exist(string fileName)
        {
            fileName = GetFilePath(fileName);
            return File.Exists(fileName);
        }

        /// <summary/>
        public virtual void Write(string fileName, Stream content)
        {
            Log.Trace($"Creating stream with name \'{fileName}\'");
            // File.Create overwrites an existing file; the full path is logged from
            // resultFile.Name because fileName is still the bare name here.
            using (FileStream resultFile = File.Create(GetFilePath(fileName)))
            {
                Log.Trace($"Created stream with name \'{fileName}\' ({resultFile.Name})");

                Log.Trace($"Copying to stream \'{resultFile.Name}\'");
                // Copies from the content stream's current position; the caller keeps ownership of
                // content and must dispose it.
                content.CopyTo(resultFile);
                Log.Trace($"Copied to stream \'{resultFile.Name}\'");
            }
        }

        /// <summary/>
        public virtual void WriteData(string fileName, string content)
        {
            File.WriteAllText(GetFilePath(fileName), content);
        }

        /// <summary/>
        public virtual void WriteData<T>(string fileName, T content)
        {
            Log.Trace($"Serializing content with type \'{typeof(T).Name}\' to \'{fileName}\'");
            // A serialization error propagates before any file is touched, so an existing file
            // stays as it was.
            var stringContent = Serialize(content);
            Log.Trace($"Serialized content with type \'{typeof(T).Name}\' to \'{fileName}\'");
            WriteData(fileName, stringContent);
        }

        /// <summary/>
        public virtual Stream Read(string fileName)
        {
            fileName = GetFilePath(fileName);
            if (!File.Exists(fileName))
            {
                // Returning Stream.Null rather than null lets callers read or dispose the result
                // without a null check.
                return Stream.Null;
            }
            // The open stream belongs to the caller, who must dispose it to release the file.
            return File.OpenRead(fileName);
        }

        /// <summary/>
        public virtual string ReadData(string fileName)
        {
            fileName = GetFilePath(fileName);
            if (!File.Exists(fileName))
            {
                return null;
            }
            return File.ReadAllText(fileName);
        }

        /// <summary/>
        public virtual T ReadData<T>(string fileName)
        {
            Log.Trace($"Reading data of \'{fileName}\'");
            var stringContent = ReadData(fileName);
            // An empty file is treated like a missing one, so both give default(T) without calling
            // Deserialize.
            if (string.IsNullOrEmpty(stringContent))
            {
                Log.Warn($"Data of \'{fileName}\' is null or empty.");
                return default(T);
            }
            Log.Trace($"Read data of \'{fileName}\'");

            Log.Trace($"Deserializing content with type \'{typeof(T).Name}\' of \'{fileName}\'");
            // Deserialize errors are not caught here and reach the caller; the settings migration
            // check treats such an exception as a reason not to migrate.
            var content = Deserialize<T>(stringContent);
            Log.Trace($"Deserialized content with type \'{typeof(T).Name}\' of \'{fileName}\'");
            return content;
        }
        #endregion //Methods
    }
}
