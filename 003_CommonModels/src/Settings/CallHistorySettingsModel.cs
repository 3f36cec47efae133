/*
 * Holds call history preferences. The constructor sets CostRound to 2, while the sort column name
 * and the nullable Direction start unset.
 */
using System.ComponentModel;

namespace Common.Models.Settings {

    /// <summary>
    /// Call history settings.
    /// </summary>
    public class CallHistorySettingsModel {

        public string DefaultSortColumnName { get; set; }

        public ListSortDirection? Direction { get; set; }

        public int CostRound { get; set; }

        public CallHistorySettingsModel() {
            CostRound = 2;
        }
    }
}
