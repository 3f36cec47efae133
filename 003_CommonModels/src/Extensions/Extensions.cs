using System;
using System.Collections.Generic;
using Common.Concrete;
using Newtonsoft.Json;

namespace Common.Extensions
{
    public static class Extensions
    {
        private static readonly JsonSerializerSettings ArgumentSettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        /// <summary>
        /// A short text of a value for the trace log: a string as it is, anything else as JSON, cut to
        /// <paramref name="maxLength"/> characters.
        /// </summary>
        public static string ToArgument<T>(this T value, int maxLength = 1000)
        {
            if (value == null)
            {
                return "null";
            }
            var text = value as string ?? JsonConvert.SerializeObject(value, ArgumentSettings);
            return text.Length > maxLength ? text.Substring(0, maxLength) + "..." : text;
        }

        public static long ToTimestamp(this DateTime dateTime)
        {
            return TimeHelper.GetTimestamp(dateTime);
        }

        public static DateTime ToDateTime(this long timestamp)
        {
            return TimeHelper.GetFromTimestamp(timestamp);
        }

        /// <summary>
        /// Exchanges the places of two items of the list.
        /// </summary>
        public static void Swap<T>(this IList<T> list, T first, T second)
        {
            var firstIndex = list.IndexOf(first);
            var secondIndex = list.IndexOf(second);
            list[firstIndex] = second;
            list[secondIndex] = first;
        }
    }
}
