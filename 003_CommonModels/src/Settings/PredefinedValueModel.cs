/*
 * Carries a single string value and has no key mapping attributes.
 */
using RestSharp.Deserializers;

namespace Common.Models.Settings {
    public class PredefinedValueModel {
        public string Value { get; set; }
    }
}
