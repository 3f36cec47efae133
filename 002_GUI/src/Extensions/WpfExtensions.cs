using System;
using System.Linq;
using System.Windows.Media;
using Common.Concrete;
using Common.Enums;
using Common.Models.Settings;

// In the root namespace, so every GUI file sees these without a using.
namespace GUI
{
    /// <summary>
    /// WPF-typed helpers that GUI files call on Common types. They live here and not in Common,
    /// which is also loaded where no WPF exists.
    /// </summary>
    public static class WpfExtensions
    {
        /// <summary>
        /// The colour of a panel that has none saved, or whose saved text is not a colour.
        /// </summary>
        private static readonly Color DefaultColor = Colors.SteelBlue;

        /// <summary>
        /// The colour as #AARRGGBB, the form LayoutModel.Color keeps.
        /// </summary>
        public static string ToHex(this Color color)
        {
            return $"#{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}";
        }

        /// <summary>
        /// A frozen brush of a colour text such as #AARRGGBB, #RRGGBB or a colour name; empty or
        /// unreadable text gives the default colour.
        /// </summary>
        public static Brush ToBrush(this string color)
        {
            var value = DefaultColor;
            if (!string.IsNullOrWhiteSpace(color))
            {
                try
                {
                    value = (Color)ColorConverter.ConvertFromString(color);
                }
                catch (FormatException)
                {
                }
            }

            var brush = new SolidColorBrush(value);
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// The colour of the panel's first layout, as the other Get methods of LayoutSettingsModel
        /// read theirs.
        /// </summary>
        public static Brush GetColor(this LayoutSettingsModel settings, ControlPanelElement element)
        {
            return (settings.LayoutSettingsList.FirstOrDefault(x => x.Type == element)?.Color).ToBrush();
        }

        /// <summary>
        /// Stores the colour of a solid brush in the panel's first layout, adding the layout as
        /// LayoutSettingsModel's Set methods do; any other brush has no single colour and is not
        /// stored.
        /// </summary>
        public static void SetColor(this LayoutSettingsModel settings, ControlPanelElement element, Brush brush)
        {
            if (!(brush is SolidColorBrush solid))
            {
                return;
            }

            var layout = settings.LayoutSettingsList.FirstOrDefault(x => x.Type == element);
            if (layout == null)
            {
                layout = new LayoutModel { Type = element, Name = EnumHelper.GetDescription(element), IsVisible = true };
                settings.LayoutSettingsList.Add(layout);
            }

            layout.Color = solid.Color.ToHex();
        }
    }
}
