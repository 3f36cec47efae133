namespace Common.Models.Settings
{
    /// <summary>
    /// Size and place of the main window, kept between sessions.
    /// </summary>
    public class WindowSettingsModel
    {
        public int? Width { get; set; }

        public int? Height { get; set; }

        public int? Left { get; set; }

        public int? Top { get; set; }

        public bool IsAllValuesSet => Width != null && Height != null && Left != null && Top != null;

        public bool IsMaximized { get; set; }
    }
}
