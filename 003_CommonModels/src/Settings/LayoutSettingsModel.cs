/*
 * Keeps one list of layout records, looked up by ControlPanelElement, in which only the first
 * record of a panel is ever read or written. The getters answer fixed defaults without touching
 * the list: width 250, height "130", not pinned, and visible. The setters create the record on
 * first write, so reading never grows the list. GetDefaultSettings builds a separate model and
 * leaves this one unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Concrete;
using Common.Enums;

namespace Common.Models.Settings
{
    /// <summary>
    /// The panels of the control panel. The Get methods read a panel's first layout, else a default;
    /// the Set methods write it, adding the layout when the panel has none yet.
    /// </summary>
    public class LayoutSettingsModel
    {
        public const int DefaultWidth = 250;

        public const string DefaultHeight = "130";

        public LayoutSettingsModel()
        {
            // The list starts empty, so every getter answers its default until a setter or loaded
            // data adds a record.
            LayoutSettingsList = new List<LayoutModel>();
        }

        public List<LayoutModel> LayoutSettingsList { get; set; }

        public bool IsExpandMenu { get; set; }

        /// <summary>
        /// One visible layout for each panel but the custom groups, which the user makes.
        /// </summary>
        public LayoutSettingsModel GetDefaultSettings()
        {
            // Only IsExpandMenu carries over. The singular aliases share values with the plural
            // names, so Distinct leaves one entry per panel, named by its Description, e.g. "Phone
            // lines".
            return new LayoutSettingsModel
            {
                IsExpandMenu = IsExpandMenu,
                LayoutSettingsList = EnumHelper.GetValuesForComboBox<ControlPanelElement>()
                    .Where(x => x.Key != ControlPanelElement.PhoneLinesGroup)
                    .Select(x => new LayoutModel { Type = x.Key, Name = x.Value, IsVisible = true, Width = DefaultWidth, Height = DefaultHeight })
                    .ToList()
            };
        }

        private LayoutModel GetLayout(ControlPanelElement element)
        {
            // Later records of the same panel are never seen.
            return LayoutSettingsList.FirstOrDefault(x => x.Type == element);
        }

        public int GetWidth(ControlPanelElement element) => GetLayout(element)?.Width ?? DefaultWidth;

        public string GetHeight(ControlPanelElement element) => GetLayout(element)?.Height ?? DefaultHeight;

        public bool GetIsPin(ControlPanelElement element) => GetLayout(element)?.IsPin ?? false;

        /// <summary>
        /// A panel with no record counts as visible, like the records that GetDefaultSettings and
        /// GetOrAddLayout create.
        /// </summary>
        public bool GetVisible(ControlPanelElement element) => GetLayout(element)?.IsVisible ?? true;

        public void SetWidth(ControlPanelElement element, int value) => GetOrAddLayout(element).Width = value;

        public void SetHeight(ControlPanelElement element, string value) => GetOrAddLayout(element).Height = value;

        public void SetIsPin(ControlPanelElement element, bool value) => GetOrAddLayout(element).IsPin = value;

        public void SetVisible(ControlPanelElement element, bool value) => GetOrAddLayout(element).IsVisible = value;

        private LayoutModel GetOrAddLayout(ControlPanelElement element)
        {
            var layout = GetLayout(element);
            if (layout == null)
            {
                // Width and Height stay null here, so GetWidth and GetHeight still answer 250 and
                // "130" until set.
                layout = new LayoutModel { Type = element, Name = EnumHelper.GetDescription(element), IsVisible = true };
                LayoutSettingsList.Add(layout);
            }
            return layout;
        }
    }
}
