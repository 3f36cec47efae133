namespace GUI.Views
{
    /// <summary>
    /// The settings tab: media, SIP and network, codecs, notifications, browser, call history,
    /// general options and the predefined numbers and prefixes of SettingsViewModel.
    /// </summary>
    public partial class SettingsView
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
