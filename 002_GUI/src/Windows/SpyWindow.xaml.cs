using System.Windows;

namespace GUI.Windows
{
    /// <summary>
    /// Asks for the phone that listens to a call; the caller pre-fills Target with the last one
    /// and reads it back.
    /// </summary>
    public partial class SpyWindow
    {
        public SpyWindow()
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
