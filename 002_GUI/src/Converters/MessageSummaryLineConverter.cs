/*
 * Turns a list of message summary lines into one display string per line, giving each line's
 * context class and its new and old message counts.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Ozeki.VoIP;

namespace GUI.Converters
{
    public class MessageSummaryLineConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            var lines = value as List<MessageSummaryLine>;
            // Any value that is not a List<MessageSummaryLine>, including null, is returned
            // unchanged, just as ConvertBack returns every value unchanged.
            if (lines == null)
                return value;
            var list = new List<string>();
            foreach (var line in lines)
            {
                var text = string.Format("Type: {0}; New messages: {1}; Old messages: {2}", line.MessageContextClass, line.NewMessages, line.OldMessages);
                list.Add(text);
            }
            return list;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        #endregion
    }
}
