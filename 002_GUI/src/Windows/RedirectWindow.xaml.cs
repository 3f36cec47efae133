using System.Windows;
using Common.Helpers;

namespace GUI.Windows
{
    /// <summary>
    /// Asks for the number to redirect a call to.
    /// </summary>
    public partial class RedirectWindow
    {
        public RedirectWindow()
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
            if (!PhoneNumberValidator.Validate(Target))
            {
                ErrorText.Visibility = Visibility.Visible;
                TargetBox.Focus();
                return;
            }

            DialogResult = true;
        }
    }
}
