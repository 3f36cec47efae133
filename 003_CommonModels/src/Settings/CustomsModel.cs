/*
 * Wraps one value that RestSharp fills from the JSON key "value".
 */
using RestSharp.Deserializers;
using System.Runtime.Serialization;

namespace Common.Models.Settings {
    [DataContract]
    public class CustomsModel {
        [DeserializeAs(Name = "value")]
        public string Value { get; set; }
    }
}
