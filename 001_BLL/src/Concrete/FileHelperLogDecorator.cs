/*
 * Wraps another IFileHelper and traces each call's arguments and result through the inherited
 * Logger. The byte data is passed to ToArgument like any other argument, and the wrapped result is
 * returned unchanged.
 */
using BLL.Abstract;
using Common.Extensions;
using Common.Models.Message;

namespace BLL.Concrete
{
    internal class FileHelperLogDecorator : BaseLogDecorator<IFileHelper>, IFileHelper
    {
        public FileHelperLogDecorator(IFileHelper instance) : base(instance)
        {
        }

        public string WriteMessageToFile(byte[] data, string filename, string mimetype)
        {
            Logger.Trace($"Invoking WriteMessageToFile with data:'{data.ToArgument()}' filename:'{filename.ToArgument()}' mimetype:'{mimetype.ToArgument()}'");
            var result = Instance.WriteMessageToFile(data, filename, mimetype);
            Logger.Trace($"Invoked WriteMessageToFile '{result.ToArgument()}'");
            return result;
        }

        public string GetPath(MessageModel message)
        {
            Logger.Trace($"Invoking GetPath with message:'{message.ToArgument()}'");
            var result = Instance.GetPath(message);
            Logger.Trace($"Invoked GetPath '{result.ToArgument()}'");
            return result;
        }
    }
}
