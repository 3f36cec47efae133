namespace GUI.Windows
{
    /// <summary>
    /// Chooses the mailbox and folder a voicemail is moved to; the caller sets a
    /// MoveVoicemailViewModel as DataContext and reads it after the dialog.
    /// </summary>
    public partial class MoveVoicemailWindow
    {
        public MoveVoicemailWindow()
        {
            InitializeComponent();
        }
    }
}
