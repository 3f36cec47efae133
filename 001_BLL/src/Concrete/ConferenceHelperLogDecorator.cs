/*
 * Writes Trace entries before and after delegating GetConferenceListAsync to the wrapped helper.
 * The returned list is neither inspected nor logged, and if the inner call throws, the exception
 * passes through after only the first entry is written.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BLL.Abstract;
using Common.Extensions;
using Common.Models.Conference;

namespace BLL.Concrete
{
    internal class ConferenceHelperLogDecorator : BaseLogDecorator<IConferenceHelper>, IConferenceHelper
    {
        public ConferenceHelperLogDecorator(IConferenceHelper instance) : base(instance)
        {
        }

        public async Task<IEnumerable<ConferenceModel>> GetConferenceListAsync()
        {
            Logger.Trace($"Invoking GetConferenceListAsync without argumetns");

            var result = await Instance.GetConferenceListAsync();

            Logger.Trace($"Invoked GetConferenceListAsync");

            return result;
        }
    }
}
