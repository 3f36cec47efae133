using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GUI.Models.SIP.Data;
using Ozeki.VoIP;

namespace GUI.Windows
{
    /// <summary>
    /// Chooses how to transfer the selected call: blind, to a number, or attended, to one of the
    /// other calls given. The caller reads TransferMode and the matching target.
    /// </summary>
    public partial class TransferWindow
    {
        public TransferWindow(IEnumerable<IPhoneCall> calls, IPhoneCall selected)
        {
            Calls = calls.ToList();
            SelectedCall = selected;
            InitializeComponent();
            DataContext = this;
        }

        /// <summary>
        /// The calls that may take the transfer; the list shows all but SelectedCall.
        /// </summary>
        public List<IPhoneCall> Calls { get; }

        public IPhoneCall SelectedCall { get; }

        public TransferMode TransferMode { get; private set; }

        public string BlindTransferTarget => BlindTarget.Text.Trim();

        public IPhoneCall AttendedTransferTarget => AttendedTargets.SelectedItem as IPhoneCall;

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            var mode = BlindMode.IsChecked == true ? TransferMode.Blind : TransferMode.Attended;
            if (mode == TransferMode.Blind ? BlindTransferTarget.Length == 0 : AttendedTransferTarget == null)
            {
                ErrorText.Visibility = Visibility.Visible;
                return;
            }

            TransferMode = mode;
            DialogResult = true;
        }
    }
}
