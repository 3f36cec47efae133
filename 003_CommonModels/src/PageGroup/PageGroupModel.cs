/*
 * Holds one page group record whose string properties RestSharp fills from the response keys named
 * in each DeserializeAs attribute. As in the other models here, [DataContract] without any
 * [DataMember] leaves Json.NET and DataContractSerializer nothing to carry, and values such as
 * talk, beep or answer stay unparsed text.
 */
using Newtonsoft.Json;
using RestSharp.Deserializers;
using System.Runtime.Serialization;

namespace Common.Models.PageGroup
{
    [DataContract]
	public class PageGroupModel
	{
		[DeserializeAs(Name = "recordgroup")]
		public string Recordgroup { get; set; }
		
		[DeserializeAs(Name = "talk")]
		public string Talk { get; set; }
		
		[DeserializeAs(Name = "allow_forwards")]
		public string AllowForwards { get; set; }
		
		[DeserializeAs(Name = "description")]
		public string Description { get; set; }
		
		[DeserializeAs(Name = "name")]
		public string Name { get; set; }
		
		[DeserializeAs(Name = "panel")]
		public string Panel { get; set; }
		
		[DeserializeAs(Name = "answer")]
		public string Answer { get; set; }
		
		[DeserializeAs(Name = "owner")]
		public string Owner { get; set; }
		
		[DeserializeAs(Name = "id")]
		public string Id { get; set; }
		
		[DeserializeAs(Name = "beep")]
		public string Beep { get; set; }
		
		[DeserializeAs(Name = "customer")]
		public string Customer { get; set; }
	}
}
