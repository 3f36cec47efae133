namespace GUI.Windows
{
    /// <summary>
    /// Chooses the mailbox and folder a voicemail is copied to; the caller sets a
    /// CopyVoicemailViewModel as DataContext and reads it after the dialog.
    /// </summary>
    public partial class CopyVoicemailWindow
    {
        public CopyVoicemailWindow()
        {
            InitializeComponent();
        }
    }
}
