namespace GUI.Views
{
    /// <summary>
    /// The control panel tab: the panels of ControlPanelViewModel with their items, and the call
    /// filter.
    /// </summary>
    public partial class ControlPanelView
    {
        public ControlPanelView()
        {
            InitializeComponent();
        }
    }
}
