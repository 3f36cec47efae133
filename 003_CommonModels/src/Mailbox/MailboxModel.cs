/*
 * Holds one mailbox record as RestSharp fills it from the lowercase payload keys named in
 * DeserializeAs. Every property is a string, so limits, durations and settings arrive as text and
 * must be parsed by the caller; nothing here validates or converts them, and a missing key leaves
 * its property null.
 */
using System.Runtime.Serialization;
using RestSharp.Deserializers;

namespace Common.Models.Mailbox
{
    /// <summary>
    /// No DataMember marks accompany DataContract, so a DataContractSerializer would emit none of
    /// these properties.
    /// </summary>
    [DataContract]
    public class MailboxModel
    {
        [DeserializeAs(Name = "pager")]
        public string Pager { get; set; }
        [DeserializeAs(Name = "dtype")]
        public string Dtype { get; set; }
        [DeserializeAs(Name = "description")]
        public string Description { get; set; }
        [DeserializeAs(Name = "uniqueid")]
        public string Uniqueid { get; set; }
        [DeserializeAs(Name = "context")]
        public string Context { get; set; }
        [DeserializeAs(Name = "play")]
        public string Play { get; set; }
        [DeserializeAs(Name = "callerid")]
        public string Callerid { get; set; }
        /// <summary>
        /// NotifyEmail and Email below come from separate keys and are set independently; filling
        /// one does not fill the other.
        /// </summary>
        [DeserializeAs(Name = "notify_email")]
        public string NotifyEmail { get; set; }
        /// <summary>
        /// Maxmsg, Maxlogins, Minsecs, Maxsecs, Maxgreet, Maxsilence and Skipms all hold numbers as
        /// text; a value such as "100" must be converted, and null appears when the key is missing.
        /// </summary>
        [DeserializeAs(Name = "maxmsg")]
        public string Maxmsg { get; set; }
        [DeserializeAs(Name = "nextaftercmd")]
        public string Nextaftercmd { get; set; }
        [DeserializeAs(Name = "maxlogins")]
        public string Maxlogins { get; set; }
        [DeserializeAs(Name = "minsecs")]
        public string Minsecs { get; set; }
        [DeserializeAs(Name = "silencethreshold")]
        public string Silencethreshold { get; set; }
        [DeserializeAs(Name = "maxgreet")]
        public string Maxgreet { get; set; }
        [DeserializeAs(Name = "temporary_active")]
        public string TemporaryActive { get; set; }
        [DeserializeAs(Name = "dnumber")]
        public string Dnumber { get; set; }
        [DeserializeAs(Name = "display")]
        public string Display { get; set; }
        [DeserializeAs(Name = "notify_message")]
        public string NotifyMessage { get; set; }
        [DeserializeAs(Name = "fullname")]
        public string Fullname { get; set; }
        [DeserializeAs(Name = "maxsilence")]
        public string Maxsilence { get; set; }
        [DeserializeAs(Name = "saycid")]
        public string Saycid { get; set; }
        [DeserializeAs(Name = "pager_attach")]
        public string PagerAttach { get; set; }
        [DeserializeAs(Name = "envelope")]
        public string Envelope { get; set; }
        [DeserializeAs(Name = "skipms")]
        public string Skipms { get; set; }
        [DeserializeAs(Name = "stamp")]
        public string Stamp { get; set; }
        [DeserializeAs(Name = "language")]
        public string Language { get; set; }
        /// <summary>
        /// Timezone and Tz below map distinct keys; both may be present and nothing here reconciles
        /// them.
        /// </summary>
        [DeserializeAs(Name = "timezone")]
        public string Timezone { get; set; }
        [DeserializeAs(Name = "sayduration")]
        public string Sayduration { get; set; }
        [DeserializeAs(Name = "review")]
        public string Review { get; set; }
        /// <summary>
        /// Inside this class the simple name Mailbox resolves to this property, so referring to the
        /// Common.Models.Mailbox namespace from within it needs the fully qualified name.
        /// </summary>
        [DeserializeAs(Name = "mailbox")]
        public string Mailbox { get; set; }
        [DeserializeAs(Name = "notify_dtype")]
        public string NotifyDtype { get; set; }
        [DeserializeAs(Name = "notify_only")]
        public string NotifyOnly { get; set; }
        [DeserializeAs(Name = "attach")]
        public string Attach { get; set; }
        [DeserializeAs(Name = "message_sent")]
        public string MessageSent { get; set; }
        [DeserializeAs(Name = "options")]
        public string Options { get; set; }
        [DeserializeAs(Name = "panel")]
        public string Panel { get; set; }
        [DeserializeAs(Name = "email")]
        public string Email { get; set; }
        [DeserializeAs(Name = "notify_ltype")]
        public string NotifyLtype { get; set; }
        [DeserializeAs(Name = "notify_dnumber")]
        public string NotifyDnumber { get; set; }
        [DeserializeAs(Name = "customer")]
        public string Customer { get; set; }
        [DeserializeAs(Name = "maxsecs")]
        public string Maxsecs { get; set; }
        [DeserializeAs(Name = "tz")]
        public string Tz { get; set; }
        [DeserializeAs(Name = "notify_for")]
        public string NotifyFor { get; set; }
        /// <summary>
        /// C# keywords are lowercase, so Operator is a legal property name, mapped from the
        /// operator key.
        /// </summary>
        [DeserializeAs(Name = "operator")]
        public string Operator { get; set; }
        /// <summary>
        /// Stored as text, so callers compare the string rather than a bool.
        /// </summary>
        [DeserializeAs(Name = "hidefromdir")]
        public string Hidefromdir { get; set; }
        [DeserializeAs(Name = "owner")]
        public string Owner { get; set; }
    }
}
