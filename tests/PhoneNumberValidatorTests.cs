/*
 * Checks that PhoneNumberValidator accepts digits with +, * and #, and dotted IP addresses, and
 * rejects letters and the empty string.
 */
using Common.Helpers;
using Xunit;

namespace Tests
{
    public class PhoneNumberValidatorTests
    {
        [Fact]
        public void ANumberOrAnIPAddressToDialPassesAndOtherTextDoesNot()
        {
            Assert.True(PhoneNumberValidator.Validate("+44*12#"));
            Assert.True(PhoneNumberValidator.Validate("192.168.1.20"));
            Assert.False(PhoneNumberValidator.Validate("12a"));
            Assert.False(PhoneNumberValidator.Validate(""));
        }
    }
}
