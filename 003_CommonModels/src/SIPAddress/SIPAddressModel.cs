/*
 * Holds one SIP address record as string properties that RestSharp fills from the keys named in
 * their DeserializeAs attributes; any key absent from the response leaves its property null. The
 * class has no logic of its own. Values such as maximum_seconds stay as text for callers to parse,
 * and because the class is [DataContract] with no [DataMember], DataContract-aware serializers,
 * Json.NET included, write none of its properties.
 */
using Newtonsoft.Json;
using RestSharp.Deserializers;
using System.Runtime.Serialization;

namespace Common.Models.SIPAddress
{
    [DataContract]
	public class SIPAddressModel
	{
		[DeserializeAs(Name = "customer")]
		public string Customer { get; set; }
		
		[DeserializeAs(Name = "id")]
		public string Id { get; set; }
		
		[DeserializeAs(Name = "user")]
		public string User { get; set; }
		
		[DeserializeAs(Name = "Callerid")]
		public string Callerid { get; set; }
		
		[DeserializeAs(Name = "sname_action")]
		public string SnameAction { get; set; }
		
		[DeserializeAs(Name = "domain")]
		public string Domain { get; set; }
		
		[DeserializeAs(Name = "sname")]
		public string Sname { get; set; }
		
		[DeserializeAs(Name = "recordgroup")]
		public string Recordgroup { get; set; }
		
		[DeserializeAs(Name = "language")]
		public string Language { get; set; }
		
		[DeserializeAs(Name = "screen")]
		public string Screen { get; set; }
		
		[DeserializeAs(Name = "maximum_seconds")]
		public string MaximumSeconds { get; set; }
		
		[DeserializeAs(Name = "panel")]
		public string Panel { get; set; }
		
		[DeserializeAs(Name = "dtype")]
		public string Dtype { get; set; }
		
		[DeserializeAs(Name = "description")]
		public string Description { get; set; }
		
		[DeserializeAs(Name = "dnumber")]
		public string Dnumber { get; set; }
		
		[DeserializeAs(Name = "owner")]
		public string Owner { get; set; }
		
		[DeserializeAs(Name = "music")]
		public string Music { get; set; }
	}
}
