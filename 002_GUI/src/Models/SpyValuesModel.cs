using Common.Models.Call;

namespace GUI.Models
{
    /// <summary>
    /// What the spy menu passes to SpyCommand: the call to listen to and the chosen prefix.
    /// </summary>
    public class SpyValuesModel
    {
        public CallModel Call { get; set; }
        public string Prefix { get; set; }
    }
}
