/*
 * Models one active call as RestSharp returns it: each DeserializeAs attribute maps a lowercase
 * JSON key onto a property, and a Description attribute repeats the same key string. The class
 * derives from DraggableModel. Nullable int and long properties stay null when their key is
 * absent, which keeps a missing value apart from zero. The read-only properties below turn raw
 * fields into flags: ringing state comes from Duration, spy availability from SType or DType, and
 * hang-up availability from the current user's role rather than from the call itself.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

using Common.Models.Drag;

using RestSharp.Deserializers;

namespace Common.Models.Call {
    /// <summary>
    /// Represents an active call.
    /// </summary>
    [DataContract]
    public class CallModel : DraggableModel {

        /// <summary>
        /// Called user's number
        /// </summary>
        [DeserializeAs(Name = "dnumber")]
        [Description("dnumber")]
        public string DNumber { get; set; }
        [DeserializeAs(Name = "machine")]
        [Description("machine")]
        public int? Machine { get; set; }
        [DeserializeAs(Name = "ptransferred")]
        [Description("ptransferred")]
        public int? PTransferred { get; set; }
        /// <summary>
        /// Caller's number
        /// </summary>
        [DeserializeAs(Name = "caller")]
        [Description("caller")]
        public string Caller { get; set; }
        /// <summary>
        /// Duration holds text, not a number. IsRinging and IsNotRinging test for the literal
        /// "Ringing", so any other value counts as a call that is no longer ringing.
        /// </summary>
        [DeserializeAs(Name = "duration")]
        [Description("duration")]
        public string Duration { get; set; }
        [DeserializeAs(Name = "called")]
        [Description("called")]
        public string Called { get; set; }
        [DeserializeAs(Name = "ctype")]
        [Description("ctype")]
        public string CType { get; set; }
        [DeserializeAs(Name = "callid")]
        [Description("callid")]
        public string CallId { get; set; }
        [DeserializeAs(Name = "start")]
        [Description("start")]
        public long? Start { get; set; }
        [DeserializeAs(Name = "answered")]
        [Description("answered")]
        public long? Answered { get; set; }
        [DeserializeAs(Name = "status")]
        [Description("status")]
        public string Status { get; set; }
        [DeserializeAs(Name = "spresent")]
        [Description("spresent")]
        public int? SPresent { get; set; }
        [DeserializeAs(Name = "stransferred")]
        [Description("stransferred")]
        public int? STransferred { get; set; }
        [DeserializeAs(Name = "uniqueid")]
        [Description("uniqueid")]
        public string UniqueId { get; set; }
        [DeserializeAs(Name = "cnumber")]
        [Description("cnumber")]
        public string CNumber { get; set; }
        [DeserializeAs(Name = "snumber")]
        [Description("snumber")]
        public string SNumber { get; set; }
        [DeserializeAs(Name = "dtype")]
        [Description("dtype")]
        public string DType { get; set; }
        [DeserializeAs(Name = "callerid_external")]
        [Description("callerid_external")]
        public string CallerIdExternal { get; set; }
        [DeserializeAs(Name = "callerid_internal")]
        [Description("callerid_internal")]
        public string CallerIdInternal { get; set; }
        [DeserializeAs(Name = "stype")]
        [Description("stype")]
        public string SType { get; set; }
        [DeserializeAs(Name = "callername_external")]
        [Description("callername_external")]
        public string CallerNameExternal { get; set; }
        [DeserializeAs(Name = "dtransferred")]
        [Description("dtransferred")]
        public int? DTransferred { get; set; }
        [DeserializeAs(Name = "park")]
        [Description("park")]
        public string Park { get; set; }
        [DeserializeAs(Name = "callername_internal")]
        [Description("callername_internal")]
        public string CallerNameInternal { get; set; }

        /// <summary>
        /// Displays the relevant part of the caller
        /// </summary>
        public string CallerDisplay {
            get {
                // This is an exact, case-sensitive match: SType "huntgroup" returns
                // CallerIdInternal, while "HuntGroup", null or any other value returns Caller.
                return SType == "huntgroup" ? CallerIdInternal : Caller;
            }
        }

        /// <summary>
        /// Direction and History carry no key attributes, unlike the mapped fields above.
        /// </summary>
        public Enums.Direction Direction { get; set; }
        public string History { get; set; }
        /// <summary>
        /// IsNotRinging is always the negation of IsRinging. A null Duration makes IsNotRinging
        /// true and IsRinging false.
        /// </summary>
        public bool IsNotRinging {
            get {
                return Duration != "Ringing";
            }
        }
        public bool IsRinging {
            get {
                return Duration == "Ringing";
            }
        }

        public bool IsSpyEnable {
            get {
                // This is true when either side's type exactly equals the string
                // Enums.Enums.GetDisplayName returns for CallType.Phone, and that name is looked
                // up again on every read.
                return SType == Enums.Enums.GetDisplayName(Enums.CallType.Phone) ||
                    DType == Enums.Enums.GetDisplayName(Enums.CallType.Phone);
            }
        }

        public bool IsHangUpEnable {
            get {
                // This ignores the call's own data, so every CallModel gives the same answer. The
                // answer is read from the static Models.User.CurrentUser on each access.
                return (Models.User.CurrentUser.Role == Enums.Role.Administrator);
            }
        }
    }

    /// <summary>
    /// These are the values for placing a new call. Unlike CallModel, it has no key mapping
    /// attributes and no derived properties.
    /// </summary>
    public class MakeCallModel {
        
        public string Snumber { get; set; }
        public string Cnumber { get; set; }
        public string CallerId1 { get; set; }
        public string CallerId2 { get; set; }
        public bool IsAutoAnswer { get; set; }
        public string Ctype { get; set; }
        public string Stype { get; set; }
    }
}
