using System.Windows;
using CommonServiceLocator;
using GUI.ViewModel;
using Ozeki.VoIP;

namespace GUI.Windows
{
    /// <summary>
    /// Shows an incoming call at the bottom right of the screen, with Answer and Reject. The
    /// softphone view model closes it when the call's state moves on, finding it by CallID.
    /// </summary>
    public partial class CallNotifyWindow
    {
        public CallNotifyWindow()
        {
            InitializeComponent();
            var area = SystemParameters.WorkArea;
            SetPosition(area.Right - Width - 10, area.Bottom - 120);
        }

        public string SIPCallerDisplay
        {
            get { return CallerDisplay.Text; }
            set { CallerDisplay.Text = value ?? string.Empty; }
        }

        public string SIPCallerID
        {
            get { return CallerID.Text; }
            set { CallerID.Text = value ?? string.Empty; }
        }

        public IPhoneCall PhoneCall { get; set; }

        public string CallID => PhoneCall?.CallID;

        public void SetPosition(double left, double top)
        {
            Left = left;
            Top = top;
        }

        private static SIPViewModel SIPViewModel => ServiceLocator.Current.GetInstance<SIPViewModel>(ViewModelLocator.CurrentKey);

        /// <summary>
        /// The softphone answers the selected call, so this window's call is selected first.
        /// </summary>
        private void Answer_Click(object sender, RoutedEventArgs e)
        {
            SIPViewModel.SoftphoneEngine.SelectedCall = PhoneCall;
            SIPViewModel.AnswerCall();
            // The view model closes the window when the call ends.
            Hide();
        }

        private void Reject_Click(object sender, RoutedEventArgs e)
        {
            SIPViewModel.SoftphoneEngine.SelectedCall = PhoneCall;
            SIPViewModel.RejectCall();
            Hide();
        }
    }
}
