/*
 * Contract for writing and reading named files, either as raw streams or as typed data.
 */
using System.IO;
using Common.Annotations;

namespace BLL.Abstract
{
    public interface IIsolatedStorageHelper
    {
        void Write([NotNull]string fileName, [NotNull]Stream stream);
        void WriteProtected<T>([NotNull]string fileName, [NotNull]T data);
        /// <summary>
        /// Reads are annotated as possibly returning null.
        /// </summary>
        [CanBeNull]
        Stream Read([NotNull]string fileName);
        [CanBeNull]
	    T ReadProtected<T>([NotNull]string fileName);
    }
}
