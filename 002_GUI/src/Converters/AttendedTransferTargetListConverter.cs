/*
 * Produces the list of calls an attended transfer can target: every call in the supplied
 * collection except the currently selected one, returned as a new list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Timers;
using System.Windows.Data;
using Ozeki.VoIP;

namespace GUI.Converters
{
    public class AttendedTransferTargetListConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] must be the call collection and values[1] the selected call; a value of
            // another type becomes null, and a null collection yields an empty list.
            IEnumerable<IPhoneCall> calls = values[0] as IEnumerable<IPhoneCall>;
            IPhoneCall selectedCall = values[1] as IPhoneCall;
            List<IPhoneCall> transferTargets = new List<IPhoneCall>();
            if (calls != null)
            {
                foreach (IPhoneCall call in calls)
                {
                    if (!call.Equals(selectedCall))
                    {
                        transferTargets.Add(call);
                    }
                }
            }
            return transferTargets;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
