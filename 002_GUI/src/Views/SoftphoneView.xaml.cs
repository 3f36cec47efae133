using System;
using GUI.ViewModel;

namespace GUI.Views
{
    /// <summary>
    /// The softphone tab: SIP lines and accounts, the dial pad and the calls of SIPViewModel.
    /// Camera off clears the video viewer through SIPViewModel's ClearScreenEvent.
    /// </summary>
    public partial class SoftphoneView
    {
        public SoftphoneView()
        {
            InitializeComponent();
            Loaded += (sender, e) => { if (DataContext is SIPViewModel model) model.ClearScreenEvent += OnClearScreen; };
            Unloaded += (sender, e) => { if (DataContext is SIPViewModel model) model.ClearScreenEvent -= OnClearScreen; };
        }

        private void OnClearScreen(object sender, EventArgs e)
        {
            VideoViewer.Clear();
        }
    }
}
