using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Common.Enums
{
    /// <summary>
    /// Reads the API token of an enum value: the Name of its <see cref="DisplayAttribute"/>, else the value's name.
    /// </summary>
    public static class Enums
    {
        public static string GetDisplayName(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var display = field == null ? null : (DisplayAttribute) Attribute.GetCustomAttribute(field, typeof(DisplayAttribute));
            return display?.Name ?? value.ToString();
        }
    }

    /// <summary>
    /// The same lookup as <see cref="Enums.GetDisplayName"/>, for callers that use it as an extension.
    /// </summary>
    public static class EnumExtensions
    {
        public static string GetDisplayName(this Enum value)
        {
            return Enums.GetDisplayName(value);
        }
    }

    /// <summary>
    /// CDR status filter; Full and Both send no status, like All.
    /// </summary>
    public enum CdrsStatus
    {
        All,
        Full = All,
        Both = All,
        AnswerOnly,
        Answered = AnswerOnly,
        CancelOnly,
        NotAnswered = CancelOnly
    }

    /// <summary>
    /// CDR direction filter.
    /// </summary>
    public enum CdrsDirection
    {
        All,
        In,
        Inbound = In,
        Out,
        Outbound = Out,
        Internal
    }

    /// <summary>
    /// Voicemail folders; each name is sent to the server as the folder.
    /// </summary>
    public enum MessageFolders
    {
        INBOX,
        Old,
        Work,
        Family,
        Friends,
        Urgent
    }

    /// <summary>
    /// The panels of the control panel. The plural names are the panels' own; each singular name
    /// is the same panel under the name that its item type goes by.
    /// </summary>
    public enum ControlPanelElement
    {
        [Description("Calls")] Calls,
        [Description("Phone lines")] PhoneLines,
        [Description("Phone line groups")] PhoneLinesGroup,
        [Description("Any number")] AnyNumber,
        [Description("Conferences")] Conferences,
        [Description("Feature codes")] FeatureCodes,
        [Description("Hunt groups")] HuntGroups,
        [Description("IVRs")] IVRs,
        [Description("Mailboxes")] Mailboxes,
        [Description("Numbers")] Numbers,
        [Description("Page groups")] PageGroups,
        [Description("Pattern menus")] PatternMenus,
        [Description("Plugins")] Plugins,
        [Description("Queues")] Queues,
        [Description("SIP addresses")] SIPAddresses,
        [Description("Unlimited access")] UnlimitedAccess,
        Call = Calls,
        Phoneline = PhoneLines,
        PhoneLineGroup = PhoneLinesGroup,
        Any = AnyNumber,
        Conference = Conferences,
        FeatureCode = FeatureCodes,
        HuntGroup = HuntGroups,
        IVR = IVRs,
        Mailbox = Mailboxes,
        Number = Numbers,
        PageGroup = PageGroups,
        PatternMenu = PatternMenus,
        Plugin = Plugins,
        Queue = Queues,
        SipAddress = SIPAddresses
    }

    /// <summary>
    /// Party types of a call leg, as the server names them in stype, ctype and dtype.
    /// </summary>
    public enum CallType
    {
        [Display(Name = "phone")] Phone,
        [Display(Name = "device")] Device,
        [Display(Name = "trunk")] Trunk,
        [Display(Name = "external")] External,
        [Display(Name = "system")] System,
        [Display(Name = "user")] User
    }

    public enum CallStatus
    {
        [Display(Name = "active")] Active
    }

    public enum Direction
    {
        Incoming,
        Outgoing,
        Internal
    }

    /// <summary>
    /// The user's role number from user/login.
    /// </summary>
    public enum Role
    {
        User = 0,
        Administrator = 1
    }

    /// <summary>
    /// Targets of calls, redirects and feature look-ups, as the server names them in ctype and stype.
    /// </summary>
    public enum Tags
    {
        [Display(Name = "phone")] Phoneline,
        [Display(Name = "phone")] Telephone,
        [Display(Name = "ivr")] IVR,
        [Display(Name = "huntgroup")] Huntgroup,
        [Display(Name = "sipaddress")] SipAddress,
        [Display(Name = "conference")] Conference,
        [Display(Name = "mailbox")] Mailbox,
        [Display(Name = "number")] Number,
        [Display(Name = "pagegroup")] PageGroup,
        [Display(Name = "patternmenu")] PatternMenu,
        [Display(Name = "queue")] Queue,
        [Display(Name = "unlimitedaccess")] UnlimitedAccess
    }

    public enum Action
    {
        Call,
        Hangup,
        Redirect,
        Spy
    }

    /// <summary>
    /// Where the make-call tab places the first call; a phone number is dialled from the telephone view.
    /// </summary>
    public enum MakeFirstCallTo
    {
        Telephone,
        Number,
        PhoneNumber = Telephone
    }
}
