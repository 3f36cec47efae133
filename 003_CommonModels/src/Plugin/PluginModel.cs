/*
 * Holds one plugin record whose four string properties RestSharp fills from the keys given in
 * their DeserializeAs attributes.
 */
using Newtonsoft.Json;
using RestSharp.Deserializers;
using System.Runtime.Serialization;

namespace Common.Models.Plugin
{
    [DataContract]
	public class PluginModel
	{
		[DeserializeAs(Name = "name")]
		public string Name { get; set; }
		
		[DeserializeAs(Name = "description")]
		public string Description { get; set; }
		
		[DeserializeAs(Name = "id")]
		public string Id { get; set; }
		
		[DeserializeAs(Name = "panel")]
		public string Panel { get; set; }
	}
}
