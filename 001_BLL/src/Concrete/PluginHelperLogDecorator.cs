/*
 * Wraps another IPluginHelper, writing a trace entry before forwarding GetPluginsListAsync and
 * another after it that includes the result formatted by ToArgument. The result is returned
 * unchanged, and an exception skips the exit trace.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Extensions;
using Common.Models.Plugin;

namespace BLL.Concrete
{
    internal class PluginHelperLogDecorator : BaseLogDecorator<Abstract.IPluginHelper>, Abstract.IPluginHelper
    {
        public PluginHelperLogDecorator(Abstract.IPluginHelper instance):base(instance)
        {
        }
        public async Task<IEnumerable<PluginModel>> GetPluginsListAsync()
        {
            Logger.Trace("Invoking GetPluginsListAsync without arguments");
            var retVal = await Instance.GetPluginsListAsync();
            Logger.Trace($"Invoked GetPluginsListAsync '{retVal.ToArgument()}'");
            return retVal;
        }
    }
}
