namespace Common.Models.Call {
    /// <summary>
    /// Contains the currently selected filter for the call management
    /// </summary>
    public class CallFilterModel {

        /// <summary>
        /// The feature code is the only criterion held for a call filter.
        /// </summary>
        public string FeatureCode { get; set; }
    }
}
