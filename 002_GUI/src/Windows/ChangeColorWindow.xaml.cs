using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using GUI.ViewModel;

namespace GUI.Windows
{
    /// <summary>
    /// Picks a panel colour from the named WPF colours. The caller reads the ChangeColorViewModel
    /// from DataContext after the dialog: IsCloseDown false means Apply was pressed.
    /// </summary>
    public partial class ChangeColorWindow
    {
        public ChangeColorWindow()
        {
            InitializeComponent();
            ColorList.ItemsSource = typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Select(p => new SolidColorBrush((Color)p.GetValue(null)))
                .ToList();
            // Closing the window by its frame counts as cancel; only Apply clears the flag.
            DataContext = new ChangeColorViewModel { IsCloseDown = true };
        }

        private void ColorList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Apply needs a colour to apply.
            ApplyButton.IsEnabled = ColorList.SelectedItem != null;
        }
    }
}
