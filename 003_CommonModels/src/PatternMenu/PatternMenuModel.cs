/*
 * Holds one pattern menu record as string properties that RestSharp fills through their
 * DeserializeAs keys; values such as maximum_digits and timeout stay text, and a key the response
 * lacks leaves its property null.
 */
using Newtonsoft.Json;
using RestSharp.Deserializers;
using System.Runtime.Serialization;

namespace Common.Models.PatternMenu
{
    [DataContract]
	public class PatternMenuModel
	{
		[DeserializeAs(Name = "recordgroup")]
		public string Recordgroup { get; set; }
		
		[DeserializeAs(Name = "maximum_digits")]
		public string MaximumDigits { get; set; }
		
		[DeserializeAs(Name = "timeout")]
		public string Timeout { get; set; }
		
		[DeserializeAs(Name = "description")]
		public string Description { get; set; }
		
		[DeserializeAs(Name = "panel")]
		public string Panel { get; set; }
		
		[DeserializeAs(Name = "name")]
		public string Name { get; set; }
		
		[DeserializeAs(Name = "owner")]
		public string Owner { get; set; }
		
		[DeserializeAs(Name = "customer")]
		public string Customer { get; set; }
		
		[DeserializeAs(Name = "id")]
		public string Id { get; set; }
	}
}
