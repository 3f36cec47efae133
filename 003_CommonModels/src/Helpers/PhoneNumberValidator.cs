using System.Text.RegularExpressions;

namespace Common.Helpers
{
    /// <summary>
    /// Checks what a user types as a number to dial.
    /// </summary>
    public static class PhoneNumberValidator
    {
        private static readonly Regex PhoneNumber = new Regex(@"^\+?[0-9*#.]+$");

        /// <summary>
        /// Digits, * and #, after an optional leading +; dots too, for the IP address the softphone
        /// dials directly from the same number box.
        /// </summary>
        public static bool Validate(string value)
        {
            return value != null && PhoneNumber.IsMatch(value);
        }

        /// <summary>
        /// A whole number of seconds above zero.
        /// </summary>
        public static bool ValidateKeepAliveInterval(string value, out int interval)
        {
            return int.TryParse(value, out interval) && interval > 0;
        }
    }
}
