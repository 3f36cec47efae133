namespace GUI.Windows
{
    /// <summary>
    /// Names a custom phone line group; the caller sets a GroupDetailsWindowViewModel as DataContext
    /// and reads IsApplied from it after the dialog.
    /// </summary>
    public partial class GroupDetailsWindow
    {
        public GroupDetailsWindow()
        {
            InitializeComponent();
        }
    }
}
