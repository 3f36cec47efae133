/*
 * Converts between an Ozeki Resolution and text in the form "WIDTHxHEIGHT" for binding. For
 * example, 640 by 480 becomes "640x480". Non-Resolution input gives null.
 */
using System;
using System.Windows.Data;
using Ozeki.Media;

namespace GUI.Converters
{
    public class ResolutionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Resolution resolution = value as Resolution;

            if (resolution == null)
            {
                return null;
            }

            return string.Format("{0}x{1}", resolution.Width, resolution.Height);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string stringResolution = value as string;

            if (string.IsNullOrEmpty(stringResolution))
            {
                return null;
            }

            // The string is split on a lowercase 'x' only. Any parts after the second are ignored,
            // so "1x2x3" gives a 1 by 2 resolution.
            string[] parts = stringResolution.Split('x');

            if (parts.Length < 2)
            {
                return null;
            }

            int width;
            // TryParse failures are not checked, so an unparseable part becomes 0. For example,
            // "abcx480" gives 0 by 480.
            int.TryParse(parts[0], out width);

            int height;
            int.TryParse(parts[1], out height);

            return new Resolution(width, height);
        }
    }
}
