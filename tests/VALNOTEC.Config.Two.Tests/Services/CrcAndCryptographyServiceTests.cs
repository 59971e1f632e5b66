/*
 * Checks CrcService and CryptographyService without the IoC container: CRC-32 over a whole array
 * or from an offset with a set or open length, and AES-256 round trips plus inputs that decoding
 * must reject.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Application.Core.Services;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Services
{
    public class CrcAndCryptographyServiceTests
    {
        [Fact]
        public void Crc32GivesTheStandardCheckValueOverTheWholeDataOrAPartOfIt()
        {
            var crcService = new CrcService();
            var check = Encoding.ASCII.GetBytes("123456789");
            var framed = Encoding.ASCII.GetBytes("HDR123456789");

            Assert.Equal(0xCBF43926u, crcService.GetCrc32(check, 0, check.Length));
            // A length of -1 runs to the end of the array: from offset 3, "HDR123456789" leaves
            // the nine check bytes and gives the same 0xCBF43926.
            Assert.Equal(0xCBF43926u, crcService.GetCrc32(framed, 3, -1));
            Assert.Equal(0xCBF43926u, crcService.GetCrc32(framed.ToList(), 3, 9));
            Assert.Equal(0x00000000u, crcService.GetCrc32(check, 0, 0));
            Assert.NotEqual(0xCBF43926u, crcService.GetCrc32(framed, 2, -1));
        }

        [Fact]
        public void Aes256DecodesWhatItEncodedAndRefusesDataItDidNotMake()
        {
            var cryptographyService = new CryptographyService();
            var data = Encoding.UTF8.GetBytes("Service code 2468, installer code 1357");

            var first = cryptographyService.AES256Encode(data);
            var second = cryptographyService.AES256Encode(data);

            // Two encodings of the same data differ, yet each decodes back to the original, so the
            // encoded form itself carries what decoding needs.
            Assert.NotEqual(first, second);
            Assert.Equal(data, cryptographyService.AES256Decode(first));
            Assert.Equal(data, cryptographyService.AES256Decode(second));
            Assert.Empty(cryptographyService.AES256Decode(cryptographyService.AES256Encode(new byte[0])));

            // Plain data, an encoding cut short by one byte, and three zero bytes each throw
            // CryptographicException instead of returning bytes.
            Assert.Throws<CryptographicException>(() => cryptographyService.AES256Decode(data));
            Assert.Throws<CryptographicException>(() => cryptographyService.AES256Decode(first.Take(first.Length - 1).ToArray()));
            Assert.Throws<CryptographicException>(() => cryptographyService.AES256Decode(new byte[3]));
        }
    }
}
