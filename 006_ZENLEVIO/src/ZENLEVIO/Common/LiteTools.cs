using System;
using System.Text;
using System.Security.Cryptography;

namespace ZENLEVIO.Common
{
  /// <summary>
  /// Lite tools class contains method witch add encryption of Lite version strings.
  /// </summary>
  public static class LiteTools
  {
      /// <summary>
      /// Normalize array.
      /// </summary>
      /// <param name="bytes">Array to pad with zeros to a multiple of 8 bytes.</param>
      /// <returns>Padded array.</returns>
      private static byte[] NormalizeByteArrayForEncryption(byte[] bytes)
      {
          // DES with PaddingMode.None needs a length that is a multiple of the 8-byte block. An
          // empty array stays empty.
          if (bytes.Length%8 != 0)
          {
              var oldLength = bytes.Length;
              // For example, 13 bytes become 13 + (8 - 5) = 16 bytes, with three zero bytes added.
              var length = bytes.Length + (8 - bytes.Length%8);
              Array.Resize(ref bytes, length);

              for (var i = oldLength; i < length; i++)
                  bytes[i] = 0;
          }
          return bytes;
      }

    /// <summary>
    /// Encode arrays of bytes.
    /// </summary>
    /// <param name="bytes">Array of bytes to encrypt.</param>
    /// <returns>Encrypted array of bytes.</returns>
    public static byte[] EncodeBytes(byte[] bytes)
    {
      var csm = new CryptoMemoryStream2(key1, key2);
        // Padding is None, so the input must already be a multiple of 8 bytes. That is why it is
        // normalized first.
        var des = new DESCryptoServiceProvider {Padding = PaddingMode.None};

        var res = csm.Encrypt(NormalizeByteArrayForEncryption(bytes), des);
        des.Dispose();
        return res;
    }

    /// <summary>
    /// Encode strings.
    /// </summary>
    /// <param name="text">String to encrypt.</param>
    /// <returns>Encrypted string.</returns>
    public static byte[] EncodeText(string text)
    {
        // The second normalization inside EncodeBytes changes nothing, because the length is
        // already a multiple of 8.
        return EncodeBytes(NormalizeByteArrayForEncryption(new UTF8Encoding().GetBytes(text)));
    }

      /// <summary>
    /// Decode arrays of bytes.
    /// </summary>
    /// <param name="bytes">Array of bytes to decrypt.</param>
    /// <returns>Decrypted array of bytes.</returns>
    public static byte[] DecodeBytes(byte[] bytes)
    {
      var csm = new CryptoMemoryStream2(key1, key2);
        var des = new DESCryptoServiceProvider {Padding = PaddingMode.None};

        var res = csm.DecryptBinary(bytes, des);
      des.Dispose();
      return res;
    }


    /// <summary>
    /// Decode strings.
    /// </summary>
    /// <param name="text">String to decrypt.</param>
    /// <returns>Decrypted string.</returns>
    public static string DecodeText(byte[] text)
    {
      var iso = new UTF8Encoding();
      // If DecryptBinary returns null, GetString throws ArgumentNullException.
      var bytes = DecodeBytes(NormalizeByteArrayForEncryption(text));
      // Trimming removes the zero padding, along with any NUL characters that were really at
      // either end of the text.
      return iso.GetString(bytes).Trim(new []{'\0'});
    }

    /// <summary>
    /// Gets encoding used for lite encryption.
    /// </summary>
    public static Encoding LiteEncoding
    {
        // This is the same encoding as the UTF8Encoding used by EncodeText and DecodeText.
        get { return Encoding.UTF8; }
    }

		// keys for DES encode/decode
    private static byte[] key1 = new Byte[8] { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };
    private static byte[] key2 = new Byte[8] { 0x12, 0x34, 0x56, 0x78, 0x9A, 0xBC, 0xDE, 0xF0 };
  }
}
