namespace BLL.Abstract
{
    /// <summary>
    /// Storage of message files in the message cache folder.
    /// </summary>
    public interface IMessageStorageHelper : IStorageHelper
    {
    }
}
