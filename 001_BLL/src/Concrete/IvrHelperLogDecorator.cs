/*
 * Decorates an IIvrHelper with trace logging around each IVR list request, delegating the work to
 * the wrapped instance and returning its result as is.
 */
namespace BLL.Concrete
{
    using Abstract;
    using Common.Extensions;
    using Common.Models.IVR;
    using NLog;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// <see cref="IIvrHelper"/> log decorator.
    /// </summary>
    internal class IvrHelperLogDecorator : BaseLogDecorator<IIvrHelper>, IIvrHelper
    {
        #region Constructors

        /// <summary/>
        public IvrHelperLogDecorator(IIvrHelper instance)
            : base(instance)
        {            
        }

        #endregion //Constructors

        #region Methods

        /// <summary/>
        public async Task<IEnumerable<IVRModel>> GetIvrsListAsync()
        {
            Logger.Trace("Invoking GetIvrsListAsync without arguments");
            var result = await Instance.GetIvrsListAsync();
            // The result is formatted with ToArgument only after the wrapped call succeeds; if it
            // throws, no closing entry is written.
            Logger.Trace($"Invoked GetIvrsListAsync \'{result.ToArgument()}\'");
            return result;
        }

        #endregion //Methods
    }
}
