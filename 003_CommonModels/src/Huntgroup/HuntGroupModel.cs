/*
 * Holds one hunt group record mapped by RestSharp from lowercase payload keys, with every value
 * kept as a string, Ringtime and AllowForwards included.
 */
using System.Runtime.Serialization;
using RestSharp.Deserializers;

namespace Common.Models.Huntgroup
{
    [DataContract]
    public class HuntGroupModel
    {
        [DeserializeAs(Name = "allow_forwards")]
        public string AllowForwards { get; set; }
        [DeserializeAs(Name = "music")]
        public string Music { get; set; }
        [DeserializeAs(Name = "description")]
        public string Description { get; set; }
        [DeserializeAs(Name = "dtype")]
        public string Dtype { get; set; }
        /// <summary>
        /// Text, not a number: a value such as "20" must be parsed before use, and a missing key
        /// leaves null.
        /// </summary>
        [DeserializeAs(Name = "ringtime")]
        public string Ringtime { get; set; }
        [DeserializeAs(Name = "music_ringing")]
        public string MusicRinging { get; set; }
        [DeserializeAs(Name = "id")]
        public string Id { get; set; }
        [DeserializeAs(Name = "owner")]
        public string Owner { get; set; }
        [DeserializeAs(Name = "type")]
        public string Type { get; set; }
        [DeserializeAs(Name = "panel")]
        public string Panel { get; set; }
        [DeserializeAs(Name = "last")]
        public string Last { get; set; }
        [DeserializeAs(Name = "screen")]
        public string Screen { get; set; }
        [DeserializeAs(Name = "customer")]
        public string Customer { get; set; }
        [DeserializeAs(Name = "name")]
        public string Name { get; set; }
        /// <summary>
        /// Same recordgroup key as in FeatureCodeModel, but the property is cased RecordGroup here,
        /// so code copying between the two models must map the names by hand.
        /// </summary>
        [DeserializeAs(Name = "recordgroup")]
        public string RecordGroup { get; set; }
        [DeserializeAs(Name = "dnumber")]
        public string Dnumber { get; set; }
    }
}
