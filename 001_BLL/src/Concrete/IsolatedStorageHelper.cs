/*
 * Stores and loads files in the per-user, per-assembly isolated store, either as raw streams or as
 * objects that are binary-serialized with BinaryData and encrypted with DPAPI for the current
 * Windows user. WriteProtected serializes, encrypts and hands a memory stream to Write;
 * ReadProtected mirrors that by taking the stream from Read, decrypting and deserializing. A
 * missing file comes back as Stream.Null from Read and as default(T) from ReadProtected, and a
 * blob that cannot be decrypted also yields default(T), so callers cannot tell these cases from a
 * stored default value.
 */
namespace BLL.Concrete
{
    using Abstract;
    using Common.Concrete;
    using NLog;
    using System;
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Security.Cryptography;

    /// <summary>
    /// Class for create IsolatedStorage.
    /// </summary>
    public class IsolatedStorageHelper : IIsolatedStorageHelper
    {
        #region Fields

        /// <summary>
        /// Represent a logger.
        /// </summary>
        protected static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Represet a scope for IsolatedStorage.
        /// </summary>
        protected static readonly IsolatedStorageScope StoreScope =
            IsolatedStorageScope.User |
            IsolatedStorageScope.Assembly;

        /// <summary>
        /// Represent a data protection scope.
        /// </summary>
        protected static readonly DataProtectionScope ProtectionScope = DataProtectionScope.CurrentUser;

        #endregion //Fields

        #region Methods

        /// <summary/>
        public void Write(string fileName, Stream stream)
        {
            Log.Trace($"Loading IsolatedStorageFile '{fileName}'");
            // A fresh store handle is opened for each call and disposed at method end, after the
            // file stream in the block below has been closed.
            using var isolatedStorageFile = IsolatedStorageFile.GetStore(StoreScope, null, null);
            Log.Trace($"Loaded IsolatedStorageFile '{fileName}'");

            Log.Trace($"Loading IsolatedStorageFileStream '{fileName}'");
            // FileMode.Create truncates an existing file of the same name, so a shorter new
            // payload leaves no trailing bytes of the old one.
            using (var isolatedStorageFileStream = new IsolatedStorageFileStream(fileName, FileMode.Create, FileAccess.Write, isolatedStorageFile))
            {
                Log.Trace($"Loaded IsolatedStorageFileStream '{fileName}'");

                Log.Trace($"Copying to IsolatedStorageFile '{fileName}'");
                // Copies from the source stream's current position to its end; if the caller has
                // already read part of it, only the rest is written.
                stream.CopyTo(isolatedStorageFileStream);
                Log.Trace($"Сopied to IsolatedStorageFile '{fileName}'");
            }
        }

        /// <summary/>
        public void WriteProtected<T>(string fileName, T data)
        {
            Log.Trace($"Serializing data '{fileName}'");
            var serializeData = BinaryData.Serialize(data);
            Log.Trace($"Serialized data '{fileName}'");

            Log.Trace($"Encrypting data '{fileName}'");
            // With no extra entropy and the CurrentUser scope, only the same Windows user can
            // unprotect the blob; for anyone else Unprotect throws, which ReadProtected turns into
            // default(T).
            var encryptedData = ProtectedData.Protect(serializeData, null, ProtectionScope);
            Log.Trace($"Encrypted data '{fileName}'");

            // The memory stream starts at position 0, so Write copies the whole encrypted array.
            using (var stream = new MemoryStream(encryptedData))
            {
                Log.Trace($"Writing stream '{fileName}'");
                Write(fileName, stream);
                Log.Trace($"Written stream '{fileName}'");
            }
        }

        /// <summary/>
        public Stream Read(string fileName)
        {
            Log.Trace($"Loading IsolatedStorageFile");
            using var isolatedStorageFile = IsolatedStorageFile.GetStore(StoreScope, null, null);
            Log.Trace($"Loaded IsolatedStorageFile");

            Log.Trace($"Check existing IsolatedStorageFileStream '{fileName}'");
            if (!isolatedStorageFile.FileExists(fileName))
            {
                Log.Warn($"IsolatedStorageFileStream '{fileName}' not found");
                // Stream.Null is a shared singleton, which is what lets ReadProtected detect this
                // case by comparing references.
                return Stream.Null;
            }
            Log.Trace($"Check exist IsolatedStorageFileStream '{fileName}'");

            Log.Trace($"Loading IsolatedStorageFileStream '{fileName}'");
            // Not wrapped in using: the open stream is handed to the caller, who must dispose it
            // to release the file.
            var isolatedStorageFileStream = new IsolatedStorageFileStream(fileName, FileMode.OpenOrCreate, FileAccess.Read, isolatedStorageFile);
            Log.Trace($"Loaded IsolatedStorageFileStream '{fileName}'");

            return isolatedStorageFileStream;
        }

        /// <summary/>
        public T ReadProtected<T>(string fileName)
        {
            Log.Trace($"Reading stream '{fileName}'");
            using (var stream = Read(fileName))
            {
                Log.Trace($"Read stream '{fileName}'");

                // Matches only the singleton Read returns for a missing file; an existing but
                // empty file goes on to decryption, which then fails.
                if (stream == Stream.Null)
                {
                    Log.Warn($"Stream '{fileName}' is null");
                    return default(T);
                }

                Log.Trace($"Decrypting data '{fileName}'");
                byte[] serializeData;
                try
                {
                    // Any failure here, such as corrupt bytes or data protected under another
                    // user, is swallowed and reported as default(T) without a log entry.
                    serializeData = ProtectedData.Unprotect(BinaryData.ReadAsBytes(stream), null, ProtectionScope);
                }
                catch (Exception)
                {
                    //Can't decrypt.
                    return default(T);
                }
                Log.Trace($"Decrypted data '{fileName}'");

                Log.Trace($"Deserializing data '{fileName}'");
                // Outside the try, so a deserialization failure is not caught here and reaches the
                // caller.
                var data = BinaryData.Deserialize<T>(serializeData);
                Log.Trace($"Deserialized data '{fileName}'");

                return data;
            }
        }

        #endregion //Methods
    }
}
