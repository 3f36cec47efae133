using Common.Enums;

namespace Common.Models.Settings
{
    /// <summary>
    /// One panel of the control panel as the user left it; Lines holds the phone lines of a custom
    /// group (Id) or the number of the any-number panel (Value).
    /// </summary>
    public class LayoutModel
    {
        public ControlPanelElement Type { get; set; }

        public string Name { get; set; }

        public bool IsPin { get; set; }

        public bool IsVisible { get; set; }

        public string Height { get; set; }

        public int? Width { get; set; }

        /// <summary>
        /// The panel's colour as #AARRGGBB.
        /// </summary>
        public string Color { get; set; }

        public Line[] Lines { get; set; }

        public class Line
        {
            public int Id { get; set; }

            public string Value { get; set; }
        }
    }
}
