/*
 * Names one service and its URL, using the JSON keys "name" and "url".
 */
using Newtonsoft.Json;
using System;

namespace Common.Models.Settings {
    [Serializable]
    public class ServiceSettings {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("url")]
        public string URL { get; set; }
    }
}
