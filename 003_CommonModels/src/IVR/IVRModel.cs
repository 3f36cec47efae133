/*
 * Holds one IVR record filled by RestSharp from lowercase payload keys; every field, Timeout
 * included, is a plain string.
 */
using System.Runtime.Serialization;
using RestSharp.Deserializers;

namespace Common.Models.IVR
{
    [DataContract]
    public class IVRModel
    {
        [DeserializeAs(Name = "dialplan")]
        public string Dialplan { get; set; }
        [DeserializeAs(Name = "language")]
        public string Language { get; set; }
        [DeserializeAs(Name = "panel")]
        public string Panel { get; set; }
        [DeserializeAs(Name = "description")]
        public string Description { get; set; }
        [DeserializeAs(Name = "password")]
        public string Password { get; set; }
        /// <summary>
        /// Nothing here parses it; an empty or non-numeric value passes through, so callers
        /// converting it must handle failure.
        /// </summary>
        [DeserializeAs(Name = "timeout")]
        public string Timeout { get; set; }
        [DeserializeAs(Name = "allow_number")]
        public string AllowNumber { get; set; }
        [DeserializeAs(Name = "name")]
        public string Name { get; set; }
        [DeserializeAs(Name = "id")]
        public string Id { get; set; }
        [DeserializeAs(Name = "customer")]
        public string Customer { get; set; }
    }
}
