/*
 * Pairs a call list with a string-to-string map; the constructor starts both empty, so readers
 * meet null only if a setter assigns it.
 */
using System.Collections.Generic;
using Common.Models.Call;

namespace Common.Models.ControlPanel
{
    public class ControlPanelModel
    {
        public ControlPanelModel()
        {
            Calls = new List<CallModel>();
            PhoneCalls = new Dictionary<string, string>();
        }

        public IEnumerable<CallModel> Calls { get; set; }
        public Dictionary<string, string> PhoneCalls { get; set; }
    }
}
