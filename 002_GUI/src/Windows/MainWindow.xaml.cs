namespace GUI.Windows
{
    /// <summary>
    /// The main window: one tab per job and the notifications. Loaded and Closing reach
    /// MainViewModel's WindowLoadedCommand and WindowClosingCommand.
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
