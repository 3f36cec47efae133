namespace BLL.Abstract
{
    /// <summary>
    /// Storage of JSON files in the program's folder.
    /// </summary>
    public interface IFileStorageHelper : IStorageHelper
    {
    }
}
