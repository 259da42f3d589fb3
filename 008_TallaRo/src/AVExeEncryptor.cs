using System.Security.Cryptography;
using ZENLEVIO.Common;

namespace TallaRo
{
    /// <summary>
    /// Cipher of the payload of .avexe runtime executables (after the "AVEXE" tag and the format
    /// number). The key is this build's own: executables written by other builds do not open.
    /// </summary>
    public static class AVExeEncryptor
    {
        private static readonly byte[] Key = { 0x41, 0x56, 0x45, 0x58, 0x45, 0x02, 0x00, 0x00 };
        private static readonly byte[] IV = { 0x00, 0x00, 0x02, 0x45, 0x58, 0x45, 0x56, 0x41 };

        public static byte[] Encrypt(byte[] data)
        {
            using (var algorithm = DES.Create())
                return new CryptoMemoryStream2(Key, IV).Encrypt(data, algorithm);
        }

        /// <summary>
        /// Returns null when the data was not encrypted with this key.
        /// </summary>
        public static byte[] Decrypt(byte[] data)
        {
            using (var algorithm = DES.Create())
                return new CryptoMemoryStream2(Key, IV).DecryptBinary(data, algorithm);
        }
    }
}
