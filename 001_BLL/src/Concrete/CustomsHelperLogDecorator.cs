/*
 * Traces entry and completion around GetCustomsGetAsync and passes the arguments and result
 * through unchanged.
 */
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Extensions;
using Common.Models.Settings;

namespace BLL.Concrete
{
    internal class CustomsHelperLogDecorator : BaseLogDecorator<ICustomsHelper>, ICustomsHelper
    {
        public async Task<CustomsModel> GetCustomsGetAsync(string name, int? plan)
        {
            // plan?.ToArgument() yields null when plan has no value, and interpolation prints null
            // as nothing, so a missing plan is logged as plan:''.
            Logger.Trace($"Invoking GetCustomsGetAsync with name:'{name.ToArgument()}' plan:'{plan?.ToArgument()}'");

            var result = await Instance.GetCustomsGetAsync(name, plan);

            Logger.Trace($"Invoked GetCustomsGetAsync");

            return result;
        }

        public CustomsHelperLogDecorator(ICustomsHelper instance) : base(instance)
        {
        }
    }
}
