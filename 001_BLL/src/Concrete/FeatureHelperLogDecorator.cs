/*
 * Wraps another IFeatureHelper and traces each call's arguments and result through the inherited
 * Logger, then returns the wrapped result unchanged. An exception from the wrapped helper skips
 * the "Invoked" entry.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Extensions;
using Common.Models.Feature;

namespace BLL.Concrete
{
    internal class FeatureHelperLogDecorator : BaseLogDecorator<IFeatureHelper>, IFeatureHelper
    {
        public FeatureHelperLogDecorator(IFeatureHelper instance) : base(instance)
        {
        }

        public async Task<FeatureNameModel> GetFeatureNameAsync(string type, string number)
        {
            // Both the type and the number are rendered with ToArgument so that null values can be
            // logged as well.
            Logger.Trace($"Invoking GetFeatureNameAsync with type:'{type.ToArgument()}' number:'{number.ToArgument()}'");
            var result = await Instance.GetFeatureNameAsync(type, number);
            Logger.Trace($"Invoked GetFeatureNameAsync '{result.ToArgument()}'");
            return result;
        }

        public async Task<IEnumerable<FeatureCodeModel>> GetFeatureCodesListAsync()
        {
            Logger.Trace($"Invoking GetFeatureCodesListAsync without arguments");
            var result = await Instance.GetFeatureCodesListAsync();
            Logger.Trace($"Invoked GetFeatureCodesListAsync '{result.ToArgument()}'");
            return result;
        }
    }
}
