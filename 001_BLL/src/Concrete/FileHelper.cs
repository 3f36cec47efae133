/*
 * Resolves and stores message files under AppSettings.MessagesPath. An extension is added when the
 * name has none. Every resulting path must stay inside that folder.
 */
using System;
using System.IO;
using BLL.Abstract;
using Common.Concrete;
using Common.Models.Message;
using NLog;

namespace BLL.Concrete
{
    public class FileHelper : IFileHelper
    {
        #region Logging

        protected static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        #endregion Logging

        public string GetPath(MessageModel message)
        {
            // For example, a name of "abc" with IsVoicemail set gives "abc.wav" under the messages
            // folder; a name that already has an extension is kept as it is.
            var filename = Path.Combine(AppSettings.MessagesPath, message.Name);
            if (string.IsNullOrEmpty(Path.GetExtension(filename)))
            {
                filename += message.IsVoicemail ? ".wav" : ".pdf";
            }

            // An empty string is returned both for a path outside the folder and for a file that
            // does not exist.
            if (!IsInsideMessagesPath(filename) || !File.Exists(filename))
            {
                return string.Empty;
            }

            return Path.GetFullPath(filename);
        }

        public string WriteMessageToFile(byte[] data, string filename, string mimetype)
        {
            try
            {
                var fullNameOfFile = Path.Combine(AppSettings.MessagesPath, filename);
                // The mimetype is matched by substring. Once ".wav" is added, the file has an
                // extension, so the pdf check cannot append ".pdf" as well. A null mimetype throws
                // here and ends in the catch.
                if (mimetype.Contains("wav") && string.IsNullOrEmpty(Path.GetExtension(fullNameOfFile)))
                {
                    fullNameOfFile += ".wav";
                }
                if (mimetype.Contains("pdf") && string.IsNullOrEmpty(Path.GetExtension(fullNameOfFile)))
                {
                    fullNameOfFile += ".pdf";
                }

                // Path.Combine returns the second path as-is when it is rooted, and ".." segments
                // are resolved later by GetFullPath. This check rejects both cases.
                if (!IsInsideMessagesPath(fullNameOfFile))
                {
                    return string.Empty;
                }

                var directory = Path.GetDirectoryName(fullNameOfFile);
                if (directory == null)
                {
                    return string.Empty;
                }

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // An existing file is not overwritten; its path is still returned as if it had
                // been written.
                if (!File.Exists(fullNameOfFile))
                {
                    File.WriteAllBytes(fullNameOfFile, data);
                }
                return Path.GetFullPath(fullNameOfFile);
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, and the caller receives an empty string.
                Log.Error(ex.StackTrace);
                return string.Empty;
            }
        }

        private static bool IsInsideMessagesPath(string path)
        {
            // An empty setting falls back to the current working directory. The trailing separator
            // added below stops a folder such as "msgs" from also matching "msgs2".
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(AppSettings.MessagesPath) ? "." : AppSettings.MessagesPath);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            // The comparison ignores case and runs on the fully resolved path.
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
    }
}
