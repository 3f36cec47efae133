/*
 * Shows a frame rate of 0 as the text "Max" and passes other rates through unchanged; converting
 * back turns "Max" into 0 and returns any other string as it is.
 */
using System;
using System.Windows.Data;

namespace GUI.Converters
{
    public class FrameRateToStringConverter : IValueConverter
    {
        public static string MaxValue = "Max";

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var frameRate = (int)value;
            if (frameRate == 0)
                return MaxValue;
            return frameRate;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var frameRate = (string)value;
            if (frameRate == MaxValue)
                return 0;
            return frameRate;
        }
    }
}
