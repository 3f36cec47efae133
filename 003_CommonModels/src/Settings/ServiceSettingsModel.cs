/*
 * Holds a service list and a version string under the JSON keys "services" and "version". Services
 * stays null until it is set.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Common.Models.Settings {
    [Serializable]
    public class ServiceSettingsModel {
        [JsonProperty("services")]
        public List<ServiceSettings> Services { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }
    }
}
