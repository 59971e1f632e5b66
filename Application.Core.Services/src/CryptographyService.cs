using System;
using System.Security.Cryptography;
using System.Text;

namespace Application.Core.Services
{
    /// <summary>
    /// AES-256 (CBC, PKCS7) for the files the application exports. The result is the random IV
    /// followed by the cipher text, so the same data never encrypts twice the same way.
    /// </summary>
    public class CryptographyService : ICryptographyService
    {
        private const int IvLength = 16;

        private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("Application.Core.Services.CryptographyService"));

        public byte[] AES256Encode(byte[] data)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                var cipher = aes.EncryptCbc(data, aes.IV, PaddingMode.PKCS7);

                var result = new byte[IvLength + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, result, 0, IvLength);
                Buffer.BlockCopy(cipher, 0, result, IvLength, cipher.Length);
                return result;
            }
        }

        /// <summary>
        /// Throws CryptographicException when the data was not made by AES256Encode.
        /// </summary>
        public byte[] AES256Decode(byte[] data)
        {
            if (data == null || data.Length < IvLength)
            {
                throw new CryptographicException();
            }

            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                var iv = new byte[IvLength];
                Buffer.BlockCopy(data, 0, iv, 0, IvLength);
                return aes.DecryptCbc(new ReadOnlySpan<byte>(data, IvLength, data.Length - IvLength), iv, PaddingMode.PKCS7);
            }
        }
    }
}
