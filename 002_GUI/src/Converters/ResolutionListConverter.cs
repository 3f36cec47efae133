/*
 * Turns a list of video capabilities into "WIDTHxHEIGHT" strings for display, and parses one such
 * string back into a Resolution.
 */
using OzFramework2;
using System;
using System.Collections.Generic;
using System.Windows.Data;
using Ozeki.Media;

namespace GUI.Converters
{
    public class ResolutionListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            List<VideoCapabilities> resolutions = value as List<VideoCapabilities>;
            List<string> stringResolutions = new List<string>();

            // A null value, or a value that is not a List<VideoCapabilities>, gives an empty list.
            if (resolutions != null)
            {
                foreach (VideoCapabilities resolution in resolutions)
                {
                    if (resolution == null)
                    {
                        // A single null entry makes the whole result an empty string instead of a
                        // list, and any strings gathered so far are discarded.
                        return string.Empty;
                    }

                    stringResolutions.Add(string.Format("{0}x{1}", resolution.Resolution.Width, resolution.Resolution.Height));
                }
            }

            return stringResolutions;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A part that TryParse cannot read becomes 0 in the Resolution, as in
            // ResolutionConverter.
            string[] parts = ((string)value).Split('x');
            int width;
            int.TryParse(parts[0], out width);

            int height;
            int.TryParse(parts[1], out height);

            return new Resolution(width, height);
        }
    }
}
