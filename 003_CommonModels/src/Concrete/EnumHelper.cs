using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Common.Concrete
{
    /// <summary>
    /// Labels of enum values for the views: the <see cref="DescriptionAttribute"/> of a value, else its name.
    /// </summary>
    public static class EnumHelper
    {
        public static string GetDescription(Enum value)
        {
            // A value may stand under several names; the first name that carries a description gives it.
            return value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static)
                       .Where(x => Equals(x.GetValue(null), value))
                       .Select(x => x.GetCustomAttribute<DescriptionAttribute>()?.Description)
                       .FirstOrDefault(x => x != null) ?? value.ToString();
        }

        /// <summary>
        /// Each distinct value with its label: the description, or the value's name when <paramref name="useDescription"/> is false.
        /// </summary>
        public static List<KeyValuePair<T, string>> GetValuesForComboBox<T>(bool useDescription = true) where T : struct
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct()
                .Select(x => new KeyValuePair<T, string>(x, useDescription ? GetDescription((Enum) (object) x) : x.ToString()))
                .ToList();
        }

        /// <summary>
        /// The values as numbers, after an empty entry (-1) for "none".
        /// </summary>
        public static List<KeyValuePair<int, string>> GetValuesForComboBoxWithEmpty<T>() where T : struct
        {
            var result = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(-1, string.Empty) };
            result.AddRange(GetValuesForComboBox<T>().Select(x => new KeyValuePair<int, string>(Convert.ToInt32(x.Key), x.Value)));
            return result;
        }
    }
}
