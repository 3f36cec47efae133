/*
 * Gathers twelve feature lists, one per model type from the other namespaces, into a single object
 * so they can be passed around together.
 */
using System.Collections.Generic;
using Common.Models.Conference;
using Common.Models.Feature;
using Common.Models.Huntgroup;
using Common.Models.IVR;
using Common.Models.Mailbox;
using Common.Models.Number;
using Common.Models.PageGroup;
using Common.Models.PatternMenu;
using Common.Models.Plugin;
using Common.Models.Queue;
using Common.Models.SIPAddress;
using Common.Models.UnlimitedList;

namespace Common.Models.ControlPanel
{
    public class ControlPanelFeaturesModel
    {
        /// <summary>
        /// None of the lists is initialised, unlike Calls in ControlPanelModel, so each stays null
        /// until assigned and readers should check before enumerating.
        /// </summary>
        public IEnumerable<ConferenceModel> ConferenceList { get; set; }
        public IEnumerable<FeatureCodeModel> FeatureCodeList { get; set; }
        public IEnumerable<HuntGroupModel> HuntGroupList { get; set; }
        public IEnumerable<IVRModel> IvrList { get; set; }
        public IEnumerable<MailboxModel> MailboxList { get; set; }
        public IEnumerable<NumberModel> NumberList { get; set; }
        public IEnumerable<PageGroupModel> PageGroupList { get; set; }
        public IEnumerable<PatternMenuModel> PatternMenuList { get; set; }
        public IEnumerable<QueueModel> QueueList { get; set; }
        public IEnumerable<SIPAddressModel> SipAddressList { get; set; }
        public IEnumerable<UnlimitedAccessModel> UnlimitedAccessList { get; set; }
        /// <summary>
        /// Declared as IEnumerable, so an assigned lazy query would run again on each enumeration
        /// unless the caller materialises it first.
        /// </summary>
        public IEnumerable<PluginModel> PluginList { get; set; }
    }
}
