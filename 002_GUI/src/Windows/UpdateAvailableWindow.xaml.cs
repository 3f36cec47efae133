using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using NLog;

namespace GUI.Windows
{
    /// <summary>
    /// Offers a newer version. Install downloads SourceFile to DestinationFile, starts it and closes
    /// with true, so the caller shuts the program down; Skip closes with false and sets WasSkipped;
    /// Later closes with false.
    /// </summary>
    public partial class UpdateAvailableWindow
    {
        protected static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        private WebClient _client;

        public UpdateAvailableWindow()
        {
            InitializeComponent();
        }

        public string SourceFile { get; set; }

        public string DestinationFile { get; set; }

        public string NewVersion
        {
            get { return _newVersion; }
            set
            {
                _newVersion = value;
                VersionText.Text = $"Version {value} is available. Install it now?";
            }
        }

        private string _newVersion;

        public bool WasSkipped { get; private set; }

        private async void Install_Click(object sender, RoutedEventArgs e)
        {
            InstallButton.IsEnabled = SkipButton.IsEnabled = false;
            ErrorText.Visibility = Visibility.Collapsed;
            Progress.Value = 0;
            Progress.Visibility = Visibility.Visible;
            try
            {
                var directory = Path.GetDirectoryName(DestinationFile);
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                using (_client = new WebClient())
                {
                    _client.DownloadProgressChanged += (s, args) => Progress.Value = args.ProgressPercentage;
                    await _client.DownloadFileTaskAsync(new Uri(SourceFile), DestinationFile);
                }

                // The installer replaces this program, which must close for it.
                Process.Start(DestinationFile);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                // Also reached when the window is closed during the download; a partial file is of
                // no use.
                Log.Error(ex);
                TryDelete(DestinationFile);
                if (!IsVisible)
                {
                    return;
                }

                ErrorText.Text = $"The update could not be installed: {ex.Message}";
                ErrorText.Visibility = Visibility.Visible;
                Progress.Visibility = Visibility.Collapsed;
                InstallButton.IsEnabled = SkipButton.IsEnabled = true;
            }
            finally
            {
                _client = null;
            }
        }

        private void Skip_Click(object sender, RoutedEventArgs e)
        {
            WasSkipped = true;
            DialogResult = false;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // A download still running is stopped; Install_Click then removes its partial file.
            _client?.CancelAsync();

            base.OnClosing(e);
        }

        private static void TryDelete(string file)
        {
            try
            {
                File.Delete(file);
            }
            catch (Exception ex)
            {
                Log.Warn(ex);
            }
        }
    }
}
