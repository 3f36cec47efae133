/*
 * Maps a set of supported media types to a call type. Audio together with video gives a video
 * call; audio alone gives an audio call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Data;
using Ozeki.Media;
using Ozeki.VoIP;

namespace GUI.Converters
{
    public class SupportedMediaTypesToCallTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            IEnumerable<MediaType> types = value as IEnumerable<MediaType>;

            // Contains uses default equality. Duplicate entries, and the order of entries, do not
            // change the result.
            if (types.Contains(MediaType.Audio) && types.Contains(MediaType.Video))
            {
                return CallType.Video;
            }
            if (types.Contains(MediaType.Audio) && !types.Contains(MediaType.Video))
            {
                return CallType.Audio;
            }
            // Any other set, including video alone or an empty set, gives CallType.None.
            return CallType.None;
        }

        /// <summary>
        /// ConvertBack passes the value through unchanged rather than rebuilding a media-type set.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
