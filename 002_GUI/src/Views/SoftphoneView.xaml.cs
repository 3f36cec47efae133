namespace GUI.Views
{
    /// <summary>
    /// The softphone tab: SIP lines and accounts, the dial pad and the calls of SIPViewModel.
    /// </summary>
    public partial class SoftphoneView
    {
        public SoftphoneView()
        {
            InitializeComponent();
        }
    }
}
