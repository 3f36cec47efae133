using Common.Models.Call;

namespace GUI.Models
{
    /// <summary>
    /// What the redirect menu passes to RedirectCommand: the call and the chosen number; an empty
    /// number makes the command ask for one in RedirectWindow.
    /// </summary>
    public class RedirectValuesModel
    {
        public CallModel Call { get; set; }
        public string Number { get; set; }
    }
}
