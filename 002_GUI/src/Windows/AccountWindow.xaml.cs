using System.Windows;
using GUI.ViewModel;

namespace GUI.Windows
{
    /// <summary>
    /// Adds or edits a hand-made SIP account. The caller fills and reads the account through the
    /// properties below, which are those of the window's own AccountViewModel.
    /// </summary>
    public partial class AccountWindow
    {
        private readonly AccountViewModel _model = new AccountViewModel();

        public AccountWindow()
        {
            InitializeComponent();
            DataContext = _model;
        }

        public string DisplayName
        {
            get { return _model.DisplayName; }
            set { _model.DisplayName = value; }
        }

        public string UserName
        {
            get { return _model.UserName; }
            set { _model.UserName = value; }
        }

        /// <summary>
        /// A PasswordBox cannot be bound, so the value is copied both ways here.
        /// </summary>
        public string Password
        {
            get { return _model.Password; }
            set { PasswordBox.Password = value ?? string.Empty; }
        }

        public string Domain
        {
            get { return _model.Domain; }
            set { _model.Domain = value; }
        }

        public bool RegistrationRequired
        {
            get { return _model.RegistrationRequired; }
            set { _model.RegistrationRequired = value; }
        }

        public int? Port
        {
            get { return _model.Port; }
            set { _model.Port = value; }
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _model.Password = PasswordBox.Password;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(UserName) || string.IsNullOrWhiteSpace(Domain))
            {
                ErrorText.Visibility = Visibility.Visible;
                return;
            }

            DialogResult = true;
        }
    }
}
