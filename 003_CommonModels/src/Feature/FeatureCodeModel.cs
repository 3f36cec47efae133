/*
 * Describes one feature code record plus a small name-only record, both filled by RestSharp from
 * the payload keys named in DeserializeAs. All mapped values stay strings; the only derived member
 * is Label, which joins the number and the description.
 */
using System.Runtime.Serialization;
using RestSharp.Deserializers;

namespace Common.Models.Feature
{
    [DataContract]
    public class FeatureCodeModel
    {
        [DeserializeAs(Name = "music")]
        public string Music { get; set; }
        [DeserializeAs(Name = "description")]
        public string Description { get; set; }
        [DeserializeAs(Name = "numberplan")]
        public string Numberplan { get; set; }
        /// <summary>
        /// Dtype and FaxDtype are distinct keys, as are Dnumber and FaxDnumber; each is set
        /// independently and nothing here keeps them consistent.
        /// </summary>
        [DeserializeAs(Name = "dtype")]
        public string Dtype { get; set; }
        [DeserializeAs(Name = "ported")]
        public string Ported { get; set; }
        [DeserializeAs(Name = "shortcut")]
        public string Shortcut { get; set; }
        [DeserializeAs(Name = "ingroup")]
        public string Ingroup { get; set; }
        /// <summary>
        /// UpdateRouting and Routing come from separate keys; setting one leaves the other
        /// untouched.
        /// </summary>
        [DeserializeAs(Name = "update_routing")]
        public string UpdateRouting { get; set; }
        [DeserializeAs(Name = "language")]
        public string Language { get; set; }
        [DeserializeAs(Name = "panel")]
        public string Panel { get; set; }
        [DeserializeAs(Name = "customer_callerid")]
        public string CustomerCallerid { get; set; }
        [DeserializeAs(Name = "fax_dnumber")]
        public string FaxDnumber { get; set; }
        [DeserializeAs(Name = "owner")]
        public string Owner { get; set; }
        [DeserializeAs(Name = "vendor")]
        public string Vendor { get; set; }
        [DeserializeAs(Name = "dnumber")]
        public string Dnumber { get; set; }
        [DeserializeAs(Name = "routing")]
        public string Routing { get; set; }
        [DeserializeAs(Name = "direct")]
        public string Direct { get; set; }
        [DeserializeAs(Name = "password")]
        public string Password { get; set; }
        [DeserializeAs(Name = "timezone")]
        public string Timezone { get; set; }
        /// <summary>
        /// A property may be named Class because C# keywords are lowercase; the mapped key is
        /// class.
        /// </summary>
        [DeserializeAs(Name = "class")]
        public string Class { get; set; }
        [DeserializeAs(Name = "sname_action")]
        public string SnameAction { get; set; }
        [DeserializeAs(Name = "dialplan")]
        public string Dialplan { get; set; }
        [DeserializeAs(Name = "directory")]
        public string Directory { get; set; }
        [DeserializeAs(Name = "play_message")]
        public string PlayMessage { get; set; }
        [DeserializeAs(Name = "country")]
        public string Country { get; set; }
        [DeserializeAs(Name = "emergency_register")]
        public string EmergencyRegister { get; set; }
        [DeserializeAs(Name = "alias")]
        public string Alias { get; set; }
        [DeserializeAs(Name = "shared")]
        public string Shared { get; set; }
        [DeserializeAs(Name = "fax_detect")]
        public string FaxDetect { get; set; }
        [DeserializeAs(Name = "last_customer")]
        public string LastCustomer { get; set; }
        [DeserializeAs(Name = "display")]
        public string Display { get; set; }
        [DeserializeAs(Name = "callerid")]
        public string Callerid { get; set; }
        /// <summary>
        /// This mapped key starts with a capital S, unlike every other key in the file.
        /// </summary>
        [DeserializeAs(Name = "Sname")]
        public string Sname { get; set; }
        [DeserializeAs(Name = "region")]
        public string Region { get; set; }
        [DeserializeAs(Name = "code")]
        public string Code { get; set; }
        [DeserializeAs(Name = "snumber")]
        public string Snumber { get; set; }
        /// <summary>
        /// Seconds arrive as text; convert with a parse that tolerates null or non-numeric input
        /// before doing arithmetic.
        /// </summary>
        [DeserializeAs(Name = "maximum_seconds")]
        public string MaximumSeconds { get; set; }
        [DeserializeAs(Name = "transaction")]
        public string Transaction { get; set; }
        [DeserializeAs(Name = "screen")]
        public string Screen { get; set; }
        [DeserializeAs(Name = "fax_dtype")]
        public string FaxDtype { get; set; }
        [DeserializeAs(Name = "recordgroup")]
        public string Recordgroup { get; set; }
        [DeserializeAs(Name = "stype")]
        public string Stype { get; set; }

        /// <summary>
        /// Computed, not mapped: it has no DeserializeAs and no setter, so it cannot be assigned.
        /// String concatenation turns null into empty text, so Snumber "100" and Description
        /// "Sales" give "100 Sales", while two nulls give a single space.
        /// </summary>
        public string Label
        {
            get { return Snumber + " " + Description; }
        }
    }

    /// <summary>
    /// A second record type holding only the name key; it shares the DataContract marking with
    /// FeatureCodeModel but none of its fields.
    /// </summary>
    [DataContract]
    public class FeatureNameModel
    {
        [DeserializeAs(Name = "name")]
        public string Name { get; set; }
    }
}
