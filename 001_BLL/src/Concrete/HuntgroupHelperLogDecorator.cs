/*
 * Wraps another IHuntgroupHelper and writes trace entries before and after each hunt group list
 * request, passing the wrapped helper's result through unchanged.
 */
namespace BLL.Concrete
{
    using Abstract;
    using Common.Extensions;
    using Common.Models.Huntgroup;
    using NLog;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// <see cref="IHuntgroupHelper"/> log decorator.
    /// </summary>
    internal class HuntgroupHelperLogDecorator : BaseLogDecorator<IHuntgroupHelper>, IHuntgroupHelper
    {
        #region Constructors

        /// <summary/>
        public HuntgroupHelperLogDecorator(IHuntgroupHelper instance)
            : base(instance)
        { }
        #endregion //Constructors

        #region Methods

        /// <summary/>
        public async Task<IEnumerable<HuntGroupModel>> GetHuntgroupListAsync()
        {
            Logger.Trace("Invoking GetHuntgroupListAsync without arguments");
            var result = await Instance.GetHuntgroupListAsync();
            // Only reached when the wrapped call completes; an exception from it propagates
            // without this closing trace entry.
            Logger.Trace($"Invoked GetHuntgroupListAsync \'{result.ToArgument()}\'");
            return result;
        }
        #endregion //Methods
    }
}
