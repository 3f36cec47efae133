/*
 * Carries one number record as flat properties that RestSharp's deserializer fills by matching
 * each DeserializeAs name to a key in the response. Every property is a string, so values such as
 * maximum_seconds or ported arrive as text, and the code that reads them must do any parsing or
 * comparing. A key missing from the response leaves its property null rather than empty. The class
 * has no behaviour, shared state or required call order: the deserializer writes to it, and other
 * code then reads it.
 */
using Newtonsoft.Json;
using RestSharp.Deserializers;
using System.Runtime.Serialization;

namespace Common.Models.Number
{
    /// <summary>
    /// [DataContract] with no [DataMember] on any property makes DataContract-aware serializers,
    /// Json.NET included, treat the class as opt-in and carry none of these properties; only the
    /// DeserializeAs mapping fills them.
    /// </summary>
    [DataContract]
	public class NumberModel
	{
		[DeserializeAs(Name = "fax_detect")]
		public string FaxDetect { get; set; }
		
		[DeserializeAs(Name = "panel")]
		public string Panel { get; set; }
		
		[DeserializeAs(Name = "directory")]
		public string Directory { get; set; }
		
		[DeserializeAs(Name = "sname_action")]
		public string SnameAction { get; set; }
		
		[DeserializeAs(Name = "region")]
		public string Region { get; set; }
		
		[DeserializeAs(Name = "sname")]
		public string Sname { get; set; }
		
		[DeserializeAs(Name = "ingroup")]
		public string Ingroup { get; set; }
		
		[DeserializeAs(Name = "country")]
		public string Country { get; set; }
		
		[DeserializeAs(Name = "update_routing")]
		public string UpdateRouting { get; set; }
		
		[DeserializeAs(Name = "timezone")]
		public string Timezone { get; set; }
		
		[DeserializeAs(Name = "screen")]
		public string Screen { get; set; }
		
		[DeserializeAs(Name = "language")]
		public string Language { get; set; }
		
		[DeserializeAs(Name = "dialplan")]
		public string Dialplan { get; set; }
		
		[DeserializeAs(Name = "customer")]
		public string Customer { get; set; }
		
		[DeserializeAs(Name = "play_message")]
		public string PlayMessage { get; set; }
		
		[DeserializeAs(Name = "fax_dtype")]
		public string FaxDtype { get; set; }
		
		[DeserializeAs(Name = "owner")]
		public string Owner { get; set; }
		
		[DeserializeAs(Name = "vendor")]
		public string Vendor { get; set; }
		
		[DeserializeAs(Name = "routing")]
		public string Routing { get; set; }
		
		[DeserializeAs(Name = "shared")]
		public string Shared { get; set; }
		
		[DeserializeAs(Name = "shortcut")]
		public string Shortcut { get; set; }
		
		/// <summary>
		/// The key class maps onto a property named Class, which C# allows because the identifier
		/// differs in case from the keyword.
		/// </summary>
		[DeserializeAs(Name = "class")]
		public string Class { get; set; }
		
		[DeserializeAs(Name = "music")]
		public string Music { get; set; }
		
		[DeserializeAs(Name = "direct")]
		public string Direct { get; set; }
		
		[DeserializeAs(Name = "transaction")]
		public string Transaction { get; set; }
		
		[DeserializeAs(Name = "customer_callerid")]
		public string CustomerCallerid { get; set; }
		
		[DeserializeAs(Name = "ported")]
		public string Ported { get; set; }
		
		[DeserializeAs(Name = "alias")]
		public string Alias { get; set; }
		
		[DeserializeAs(Name = "last_customer")]
		public string LastCustomer { get; set; }
		
		/// <summary>
		/// Held as text; a caller that needs a number must parse it and handle null or non-numeric
		/// content itself.
		/// </summary>
		[DeserializeAs(Name = "maximum_seconds")]
		public string MaximumSeconds { get; set; }
		
		[DeserializeAs(Name = "numberplan")]
		public string Numberplan { get; set; }
		
		[DeserializeAs(Name = "description")]
		public string Description { get; set; }
		
		[DeserializeAs(Name = "dtype")]
		public string Dtype { get; set; }
		
		[DeserializeAs(Name = "number")]
		public string Number { get; set; }
		
		[DeserializeAs(Name = "callerid")]
		public string Callerid { get; set; }
		
		[DeserializeAs(Name = "emergency_register")]
		public string EmergencyRegister { get; set; }
		
		[DeserializeAs(Name = "fax_dnumber")]
		public string FaxDnumber { get; set; }
		
		[DeserializeAs(Name = "password")]
		public string Password { get; set; }
		
		[DeserializeAs(Name = "snumber")]
		public string Snumber { get; set; }
		
		[DeserializeAs(Name = "stype")]
		public string Stype { get; set; }
		
		[DeserializeAs(Name = "display")]
		public string Display { get; set; }
		
		[DeserializeAs(Name = "dnumber")]
		public string Dnumber { get; set; }
		
		[DeserializeAs(Name = "recordgroup")]
		public string Recordgroup { get; set; }
	}
}
