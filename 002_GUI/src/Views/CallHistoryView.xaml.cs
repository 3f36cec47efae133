namespace GUI.Views
{
    /// <summary>
    /// The call history tab: the filters and the call records of CallsHistoryViewModel.
    /// </summary>
    public partial class CallHistoryView
    {
        public CallHistoryView()
        {
            InitializeComponent();
        }
    }
}
