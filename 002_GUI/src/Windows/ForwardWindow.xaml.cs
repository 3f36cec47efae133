using System.Windows;

namespace GUI.Windows
{
    /// <summary>
    /// Asks for the number or SIP address to forward a ringing call to.
    /// </summary>
    public partial class ForwardWindow
    {
        public ForwardWindow()
        {
            InitializeComponent();
        }

        public string Target
        {
            get { return TargetBox.Text.Trim(); }
            set { TargetBox.Text = value ?? string.Empty; }
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // The dialog closes as accepted only with a usable target.
            if (Target.Length == 0)
            {
                ErrorText.Visibility = Visibility.Visible;
                TargetBox.Focus();
                return;
            }

            DialogResult = true;
        }
    }
}
