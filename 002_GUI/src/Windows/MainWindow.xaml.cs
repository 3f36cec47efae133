using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using Autofac;
using BLL.Abstract;
using Common.Concrete;

namespace GUI.Windows
{
    /// <summary>
    /// The main window: one tab per task and the notifications. Loaded and Closing reach
    /// MainViewModel's WindowLoadedCommand and WindowClosingCommand.
    /// </summary>
    public partial class MainWindow
    {
        private readonly ISettingsHelper _settingsHelper;

        public MainWindow()
        {
            InitializeComponent();
            _settingsHelper = IoC.Instance.Resolve<ISettingsHelper>();
        }

        /// <summary>
        /// With "Minimize to the system tray" on, a minimized window hides, and a click on its
        /// tray icon shows it again.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);
            if (WindowState != WindowState.Minimized || _settingsHelper.Settings?.IsMinimizeToSystemTray != true)
            {
                return;
            }

            Hide();
            var trayIcon = new NotifyIcon { Icon = SystemIcons.Application, Text = Title, Visible = true };
            trayIcon.Click += (sender, args) =>
            {
                trayIcon.Dispose();
                Show();
                WindowState = WindowState.Normal;
            };
        }
    }
}
