/*
 * Models one call detail record. Each property carries both a RestSharp DeserializeAs name and a
 * DataMember name with the same lowercase key, so RestSharp and DataContract-based serializers
 * read the same JSON field. Most values arrive as strings, including start, end and the cost
 * fields. The read-only properties after the mapped fields have no DataMember attribute, so
 * DataContract-based serializers leave them out. They are recomputed on each read: direction from
 * SType and DType, answered state from Status, duration from Start and End through TimeHelper, and
 * display names by falling back through the display, name and number fields.
 */
using System;
using System.Runtime.Serialization;

using Common.Concrete;

using Newtonsoft.Json;
using RestSharp.Deserializers;


namespace Common.Models.Cdrs {
    /// <summary>
    ///  Represent a CDR item from the CDR list.
    /// </summary>
    [DataContract]
    public class CdrsModel {

        [DeserializeAs(Name = "scustomer")]
        [DataMember(Name = "scustomer")]
        public string SCustomer { get; set; }

        [DeserializeAs(Name = "recording")]
        [DataMember(Name = "recording")]
        public string Recording { get; set; }

        [DeserializeAs(Name = "outgroup_name")]
        [DataMember(Name = "outgroup_name")]
        public string OutgroupName { get; set; }

        [DeserializeAs(Name = "bill_type")]
        [DataMember(Name = "bill_type")]
        public string BillType { get; set; }

        [DeserializeAs(Name = "overmax")]
        [DataMember(Name = "overmax")]
        public string Overmax { get; set; }

        [DeserializeAs(Name = "callerid_external")]
        [DataMember(Name = "callerid_external")]
        public string CallerIdExternal { get; set; }

        [DeserializeAs(Name = "cost_including_tax")]
        [DataMember(Name = "cost_including_tax")]
        public string CostIncludingTax { get; set; }

        [DeserializeAs(Name = "dtype")]
        [DataMember(Name = "dtype")]
        public string DType { get; set; }

        [DeserializeAs(Name = "totaltime")]
        [DataMember(Name = "totaltime")]
        public string TotalTime { get; set; }

        [DeserializeAs(Name = "snumber_name")]
        [DataMember(Name = "snumber_name")]
        public string SNumberName { get; set; }

        [DeserializeAs(Name = "dnumber")]
        [DataMember(Name = "dnumber")]
        public string DNumber { get; set; }

        [DeserializeAs(Name = "spresent")]
        [DataMember(Name = "spresent")]
        public string SPresent { get; set; }

        [DeserializeAs(Name = "media")]
        [DataMember(Name = "media")]
        public string Media { get; set; }

        [DeserializeAs(Name = "cnumber_display")]
        [DataMember(Name = "cnumber_display")]
        public string CNumberDisplay { get; set; }

        [DeserializeAs(Name = "plan")]
        [DataMember(Name = "plan")]
        public string Plan { get; set; }

        [DeserializeAs(Name = "dnumber_display")]
        [DataMember(Name = "dnumber_display")]
        public string DNumberDisplay { get; set; }

        /// <summary>
        /// Cost, Balance, Messages, Time, MessagesUsed, SecondsUsed and Peer are non-nullable value
        /// types. A missing key therefore leaves 0, which cannot be told apart from a real zero.
        /// </summary>
        [DeserializeAs(Name = "cost")]
        [DataMember(Name = "cost")]
        public double Cost { get; set; }

        [DeserializeAs(Name = "ctype")]
        [DataMember(Name = "ctype")]
        public string CType { get; set; }

        [DeserializeAs(Name = "messages")]
        [DataMember(Name = "messages")]
        public int Messages { get; set; }

        [DeserializeAs(Name = "ingroup_time")]
        [DataMember(Name = "ingroup_time")]
        public string IngroupTime { get; set; }

        [DeserializeAs(Name = "owner_cost")]
        [DataMember(Name = "owner_cost")]
        public string OwnerCost { get; set; }

        [DeserializeAs(Name = "uniqueid")]
        [DataMember(Name = "uniqueid")]
        public string UniqueId { get; set; }

        [DeserializeAs(Name = "archived")]
        [DataMember(Name = "archived")]
        public string Archived { get; set; }

        [DeserializeAs(Name = "end")]
        [DataMember(Name = "end")]
        public string End { get; set; }

        [DeserializeAs(Name = "outgroup")]
        [DataMember(Name = "outgroup")]
        public string Outgroup { get; set; }

        [DeserializeAs(Name = "ingroup")]
        [DataMember(Name = "ingroup")]
        public string Ingroup { get; set; }

        [DeserializeAs(Name = "callername_external")]
        [DataMember(Name = "callername_external")]
        public string CallernameExternal { get; set; }

        [DeserializeAs(Name = "balance")]
        [DataMember(Name = "balance")]
        public double Balance { get; set; }

        [DeserializeAs(Name = "invoice")]
        [DataMember(Name = "invoice")]
        public string Invoice { get; set; }

        [DeserializeAs(Name = "dcustomer")]
        [DataMember(Name = "dcustomer")]
        public string DCustomer { get; set; }

        [DeserializeAs(Name = "cnumber")]
        [DataMember(Name = "cnumber")]
        public string CNumber { get; set; }

        [DeserializeAs(Name = "customer_name")]
        [DataMember(Name = "customer_name")]
        public string CustomerName { get; set; }

        /// <summary>
        /// Start and End are strings. StartTime and EndTime parse them with Convert.ToInt64, so a
        /// null becomes 0 and non-numeric text throws FormatException when read.
        /// </summary>
        [DeserializeAs(Name = "start")]
        [DataMember(Name = "start")]
        public string Start { get; set; }

        [DeserializeAs(Name = "snumber")]
        [DataMember(Name = "snumber")]
        public string SNumber { get; set; }

        [DeserializeAs(Name = "snumber_display")]
        [DataMember(Name = "snumber_display")]
        public string SNumberDisplay { get; set; }

        [DeserializeAs(Name = "dnumber_name")]
        [DataMember(Name = "dnumber_name")]
        public string DNumberName { get; set; }

        /// <summary>
        /// Time is a long, unlike the string Start and End, and none of the derived properties read
        /// it.
        /// </summary>
        [DeserializeAs(Name = "time")]
        [DataMember(Name = "time")]
        public long Time { get; set; }
            
        [DeserializeAs(Name = "status")]
        [DataMember(Name = "status")]
        public string Status { get; set; }

        [DeserializeAs(Name = "stype")]
        [DataMember(Name = "stype")]
        public string SType { get; set; }
            
        [DeserializeAs(Name = "channel")]
        [DataMember(Name = "channel")]
        public string Channel { get; set; }

        [DeserializeAs(Name = "cnumber_name")]
        [DataMember(Name = "cnumber_name")]
        public string CNumberName { get; set; }

        [DeserializeAs(Name = "callerid_internal")]
        [DataMember(Name = "callerid_internal")]
        public string CallerIdInternal { get; set; }

        [DeserializeAs(Name = "currency")]
        [DataMember(Name = "currency")]
        public string Currency { get; set; }

        [DeserializeAs(Name = "owner_currency")]
        [DataMember(Name = "owner_currency")]
        public string OwnerCurrency { get; set; }

        [DeserializeAs(Name = "sname")]
        [DataMember(Name = "sname")]
        public string SName { get; set; }

        [DeserializeAs(Name = "cost_excluding_tax")]
        [DataMember(Name = "cost_excluding_tax")]
        public string CostExcludingTax { get; set; }

        [DeserializeAs(Name = "messages_used")]
        [DataMember(Name = "messages_used")]
        public long MessagesUsed { get; set; }

        [DeserializeAs(Name = "callid")]
        [DataMember(Name = "callid")]
        public string CallId { get; set; }

        [DeserializeAs(Name = "callername_internal")]
        [DataMember(Name = "callername_internal")]
        public string CallerNameInternal { get; set; }

        [DeserializeAs(Name = "machine")]
        [DataMember(Name = "machine")]
        public string Machine { get; set; }

        [DeserializeAs(Name = "seconds_used")]
        [DataMember(Name = "seconds_used")]
        public long SecondsUsed { get; set; }

        [DeserializeAs(Name = "bridged_callid")]
        [DataMember(Name = "bridged_callid")]
        public string BridgedCallId { get; set; }

        [DeserializeAs(Name = "owner_cost_including_tax")]
        [DataMember(Name = "owner_cost_including_tax")]
        public string OwnerCostIncludingTax { get; set; }

        [DeserializeAs(Name = "asteriskid")]
        [DataMember(Name = "asteriskid")]
        public string AsteriskId { get; set; }

        [DeserializeAs(Name = "bill_ref")]
        [DataMember(Name = "bill_ref")]
        public string BillRef { get; set; }

        [DeserializeAs(Name = "note")]
        [DataMember(Name = "note")]
        public string Note { get; set; }

        [DeserializeAs(Name = "outgroup_time")]
        [DataMember(Name = "outgroup_time")]
        public string OutgroupTime { get; set; }

        [DeserializeAs(Name = "customer")]
        [DataMember(Name = "customer")]
        public string Customer { get; set; }

        [DeserializeAs(Name = "talktime")]
        [DataMember(Name = "talktime")]
        public string Talktime { get; set; }

        [DeserializeAs(Name = "peer")]
        [DataMember(Name = "peer")]
        public long Peer { get; set; }

        [DeserializeAs(Name = "owner_cost_excluding_tax")]
        [DataMember(Name = "owner_cost_excluding_tax")]
        public string OwnerCostExcludingTax { get; set; }

        /// <summary>
        /// Order matters here because inbound is tested first. SType "local" with DType "external"
        /// gives "Inbound", SType null with DType "external" gives "Outbound", and both null gives
        /// "Internal".
        /// </summary>
        public string Direction { 
            get {
            if (IsInbound) {
                return "Inbound";
            } else if (IsOutbound) {
                return "Outbound";
            } else {
                return "Internal";
            }
        } }

        public bool IsInbound {
            get {
                // This is a case-sensitive substring test: any SType containing "external" or
                // "local" counts. For example, "external_x" matches but "External" does not, and
                // null or empty never matches.
                return !string.IsNullOrEmpty(SType) &&
                (SType.Contains("external") || SType.Contains("local")); }
        }

        public bool IsOutbound {
            get {
                // Excluding inbound records first makes the three flags exclusive. Exactly one of
                // IsInbound, IsOutbound and IsInternal is true for any record, and Direction names
                // that one.
                return !IsInbound && !string.IsNullOrEmpty(DType) &&
                (DType.Contains("external") || DType.Contains("local"));
            }
        }

        public bool IsInternal {
            get {
                // Internal is the remainder, so records whose types are null or contain neither
                // word land here.
                return !IsInbound && !IsOutbound;
            }
        }

        public bool IsAnswered {
            get {
                // This is an ordinal comparison with "answer", so null, "ANSWER" and "answered"
                // all give false.
                return string.Equals(Status, "answer");
            }
        }

        public string Duration {
            get {
                // Subtracts the two converted times and formats the TimeSpan with "g". For
                // example, 1 hour 2 minutes 3 seconds prints as "1:02:03". Days add a leading
                // "d:", and an End earlier than Start gives a leading minus sign.
                return (EndTime - StartTime).ToString("g");
            }
        }

        public DateTime StartTime {
            get {
                // StartTime and EndTime go through the same conversion, so Duration is zero when
                // Start and End hold equal values.
                return TimeHelper.GetFromTimestamp(System.Convert.ToInt64(Start));
            }
        }

        public DateTime EndTime {
            get {
                return TimeHelper.GetFromTimestamp(System.Convert.ToInt64(End));
            }
        }

        public string CallingDisplayName {            
            get {
                // The ?? chain falls through only on null: the display field wins, then the name,
                // then the raw number. An empty but non-null display string is returned as it is.
                return SNumberDisplay ?? SNumberName ?? SNumber;
            }
        }

        public string CalledDisplayName {
            get {
                // The destination side uses the same fallback order: DNumberDisplay, then
                // DNumberName, then DNumber.
                return DNumberDisplay ?? DNumberName ?? DNumber;
            }
        }
    }
}
