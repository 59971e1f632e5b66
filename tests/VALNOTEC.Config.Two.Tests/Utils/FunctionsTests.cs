/*
 * Calls the static validators and formatters of Functions with inputs around each limit: empty and
 * null, too short or too long, and forbidden characters. Each case asserts the result. Method
 * groups are bound to Func values only to shorten the calls.
 */
using System;
using Application.Core.Utils;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Utils
{
    public class FunctionsTests
    {
        [Fact]
        public void PortValidatorTakesOneTo65535InDigitsOnly()
        {
            Func<string, bool> isValid = Functions.IsValidPort;

            Assert.True(isValid("1"));
            Assert.True(isValid("8080"));
            Assert.True(isValid("65535"));

            // 0 and 65536 lie just outside the range, and "123456" has more than five digits.
            Assert.False(isValid("0"));
            Assert.False(isValid("65536"));
            Assert.False(isValid("123456"));
            // Signs, spaces and letters are refused even when the number would be in range.
            Assert.False(isValid("-1"));
            Assert.False(isValid("+80"));
            Assert.False(isValid(" 80"));
            Assert.False(isValid("80a"));
            Assert.False(isValid(""));
            Assert.False(isValid(null));
        }

        [Fact]
        public void CodeValidatorsTakeFourToSixOrSixToSevenDigitsAndTwoUsersMayNotShareACode()
        {
            Func<string, bool> isCode = Functions.IsCodeText;
            Func<string, bool> isLongCode = Functions.IsLongCodeText;
            Func<string, bool> isDigitsOrEmpty = Functions.IsOnlyDigitsEmptyable;

            // IsCodeText takes 4 to 6 digits; IsLongCodeText takes 6 to 7, so a 6-digit code
            // passes both.
            Assert.True(isCode("1234"));
            Assert.True(isCode("123456"));
            Assert.False(isCode("123"));
            Assert.False(isCode("1234567"));
            Assert.False(isCode("12a4"));
            Assert.False(isCode(""));
            Assert.False(isCode(null));

            Assert.True(isLongCode("123456"));
            Assert.True(isLongCode("1234567"));
            Assert.False(isLongCode("12345"));
            Assert.False(isLongCode("12345678"));

            Assert.True(isDigitsOrEmpty(""));
            Assert.True(isDigitsOrEmpty("0042"));
            Assert.False(isDigitsOrEmpty("4 2"));

            // Two equal codes clash; an empty or null code never does, so "" against "" is
            // allowed.
            Assert.False(Functions.IsAvialableCode("1234", "1234"));
            Assert.True(Functions.IsAvialableCode("1234", "4321"));
            Assert.True(Functions.IsAvialableCode("", ""));
            Assert.True(Functions.IsAvialableCode("1234", null));
        }

        [Fact]
        public void PhoneNumberValidatorTakesAnOptionalPlusThenAtLeastThreeDigitsStarsOrHashes()
        {
            Func<string, bool> isPhone = Functions.IsPhoneNumber;
            Func<string, bool> isPhoneOrEmpty = Functions.IsPhoneNumberEmptyable;

            Assert.True(isPhone("+48123456789"));
            Assert.True(isPhone("123"));
            Assert.True(isPhone("*100#"));
            // 20 digits is the longest number accepted; the 21-digit case fails.
            Assert.True(isPhone(new string('1', 20)));

            Assert.False(isPhone("12"));
            Assert.False(isPhone("+"));
            // A plus is allowed only once and only first; spaces and dashes are refused here even
            // though the formatter below strips them.
            Assert.False(isPhone("++48123"));
            Assert.False(isPhone("48+123"));
            Assert.False(isPhone("123 456"));
            Assert.False(isPhone("12-34-56"));
            Assert.False(isPhone(new string('1', 21)));
            Assert.False(isPhone(""));
            Assert.False(isPhone(null));

            // The emptyable variant takes "" but still refuses null.
            Assert.True(isPhoneOrEmpty(""));
            Assert.True(isPhoneOrEmpty("+48123"));
            Assert.False(isPhoneOrEmpty("12"));
            Assert.False(isPhoneOrEmpty(null));

            // A leading 00 becomes +, and spaces, dashes and brackets are dropped: "0048
            // 601-234-567" gives "+48601234567". Whitespace alone gives "".
            Assert.Equal("+48601234567", Functions.PhoneNumberToEC1Format("0048 601-234-567", 0, 1));
            Assert.Equal("+48601", Functions.PhoneNumberToEC1Format("+48 (601)", 0, 1));
            Assert.Equal("", Functions.PhoneNumberToEC1Format("  ", 0, 1));
        }

        [Fact]
        public void HexValidatorsTakeHexDigitsOnlyAndAnEncryptionKeyNeedsWholeBytesWithinItsLength()
        {
            Func<string, bool> isHexCode = Functions.IsHexCodeText;
            Func<string, bool> isOnlyHex = Functions.IsOnlyHexCharacters;

            // IsHexCodeText needs at least one hex digit and no 0x prefix; IsOnlyHexCharacters
            // also takes "".
            Assert.True(isHexCode("0aF9"));
            Assert.False(isHexCode(""));
            Assert.False(isHexCode("0G"));
            Assert.False(isHexCode("0x1F"));

            Assert.True(isOnlyHex(""));
            Assert.True(isOnlyHex("ABCdef0123456789"));
            Assert.False(isOnlyHex("12 34"));

            // With one length the key must have exactly 32 hex characters: 30 characters fail, and
            // so do 32 that include a G.
            Assert.True(Functions.IsValidEncryptionKey(new string('A', 32), 32));
            Assert.False(Functions.IsValidEncryptionKey(new string('A', 30), 32));
            Assert.False(Functions.IsValidEncryptionKey(new string('A', 31) + "G", 32));

            // With bounds the length must lie between 1 and 32 characters and be even. "0A"
            // passes, "0A1" is odd, 34 characters is over the limit and "" is under it.
            Assert.True(Functions.IsValidEncryptionKey("0A", 1, 32));
            Assert.True(Functions.IsValidEncryptionKey(new string('f', 32), 1, 32));
            Assert.False(Functions.IsValidEncryptionKey("0A1", 1, 32));
            Assert.False(Functions.IsValidEncryptionKey(new string('f', 34), 1, 32));
            Assert.False(Functions.IsValidEncryptionKey("", 1, 32));
        }

        [Fact]
        public void BasicTextValidatorTakesPrintableAsciiOnly()
        {
            Func<string, bool> isBasic = Functions.IsValidBasicText;

            Assert.True(isBasic(""));
            Assert.True(isBasic("Zone 1: front door ~#"));
            // Letters outside ASCII and control characters such as tab and newline are refused;
            // printable ASCII, including punctuation, passes.
            Assert.False(isBasic("Drzwi wejściowe"));
            Assert.False(isBasic("tab\there"));
            Assert.False(isBasic("line\n"));
        }
    }
}
