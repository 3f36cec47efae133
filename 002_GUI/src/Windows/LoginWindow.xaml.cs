using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using BLL.Abstract;
using Autofac;
using Common.Concrete;
using System.Windows.Input;
using GUI.ViewModel;
namespace GUI.Windows
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml
    /// </summary>
    public partial class LoginWindow
    {
        private ISettingsHelper _settingsHelper;
        public LoginWindow ( )
        {
            InitializeComponent ( );
            _settingsHelper = IoC.Instance.Resolve<ISettingsHelper> ( );
            Title = "Enswitch Client " + _settingsHelper.CurrentVersion;
            // A saved password is shown so that Login, which reads the box, can use it.
            Password.Password = ( DataContext as LoginViewModel )?.Password ?? string.Empty;
        }

        private void Password_OnPasswordChanged ( object sender, RoutedEventArgs e )
        {
            // The view model enables the Login button from its Password.
            if ( DataContext is LoginViewModel model )
            {
                model.Password = Password.Password;
            }
        }

        private void Password_OnGotKeyboardFocus ( object sender,
            KeyboardFocusChangedEventArgs e )
        {
            // Selecting everything on focus lets typing replace the whole password; the cast fits
            // only PasswordBox senders, and any exception is swallowed so focus handling never
            // fails.
            try
            {
                ( ( PasswordBox )sender ).SelectAll ( );
            }
            catch ( System.Exception )
            {
            }
        }
    }
}
