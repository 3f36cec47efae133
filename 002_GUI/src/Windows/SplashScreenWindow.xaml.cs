using System.Diagnostics;
using System.Reflection;
using System.Windows;

namespace GUI.Windows
{
    /// <summary>
    /// Interaction logic for SplashScreenWindow.xaml
    /// </summary>
    public partial class SplashScreenWindow : Window
    {
      
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SplashScreenWindow"/> class.
        /// </summary>
        public SplashScreenWindow()
        {
            InitializeComponent();

            // Lets the XAML {Binding Version} resolve to this window's own Version property.
            this.DataContext = this;
        }


        #endregion


        #region Properties

        /// <summary>
        /// Gets the version.
        /// </summary>
        public string Version
        {
            get
            {
                var assembly = Assembly.GetExecutingAssembly();
                if (assembly.Location == null)
                    return string.Empty;

                // Reads the file version resource, not the assembly version, again on every get.
                var info = FileVersionInfo.GetVersionInfo(assembly.Location);
                return info.FileVersion;
            }
        }
        #endregion
    }
}
