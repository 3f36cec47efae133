/*
 * Contract for named file storage: streams, strings or typed data are written and read by file
 * name, with a path lookup and an existence check.
 */
using System.IO;
using Common.Annotations;

namespace BLL.Abstract
{
    public interface IStorageHelper
    {
        void Write([NotNull]string fileName, [NotNull]Stream content);
        void WriteData([NotNull]string fileName, [NotNull]string content);
        void WriteData<T>([NotNull]string fileName, [NotNull]T content);

        [NotNull]
        Stream Read([NotNull]string fileName);
        /// <summary>
        /// The string and typed reads may return null, unlike the stream read.
        /// </summary>
        [CanBeNull]
        string ReadData([NotNull]string fileName);
        [CanBeNull]
        T ReadData<T>([NotNull]string fileName);

        [NotNull]
        string GetFilePath([NotNull]string fileName);

        [NotNull]
        bool Exist([NotNull]string fileName);
    }
}
