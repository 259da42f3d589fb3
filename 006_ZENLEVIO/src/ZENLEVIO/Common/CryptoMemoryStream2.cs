using System;
using System.IO;
using System.Security.Cryptography;


namespace ZENLEVIO.Common
{	

	/// <summary>
	/// Message encryption/decryption.
	/// </summary>
	public class CryptoMemoryStream2
	{        

		/// <summary>
		/// The key and IV are handed to CreateEncryptor/CreateDecryptor, so their lengths must suit
		/// the algorithm, for example 8 bytes each for DES.
		/// </summary>
		private byte[] rgbKey;
		private byte[] rgbIV;

		/// <summary>
		/// Encryption/decryption keys' constructor.
		/// </summary>
		/// <param name="keyData">Initialization string 1 (8 chars).</param>
		/// <param name="keyIV">Initialization string 2 (8 chars).</param>
		public CryptoMemoryStream2(string keyData, string keyIV)
		{
            // Both arrays hold 8 bytes. A keyData longer than 8, or a keyIV shorter than keyData,
            // throws IndexOutOfRangeException. A char above 255 makes Convert.ToByte throw
            // OverflowException.
            rgbKey = new Byte[8];
            rgbIV = new Byte[8];

            // Change the bytes.

            for (int i=0; i<keyData.Length; i++) {
                rgbKey[i] = Convert.ToByte(keyData[i]);
                rgbIV[i] = Convert.ToByte(keyIV[i]);
            }
		}

        /// <summary>
        /// Encryption/decryption keys' constructor.
        /// </summary>
        /// <param name="keyData">Initialization data of 8 bytes length..</param>
        /// <param name="keyIV">Initialization data of 8 bytes length.</param>
        public CryptoMemoryStream2(byte[] keyData, byte[] keyIV)
        {
            // The arrays are stored as given, not copied, so later changes by the caller affect
            // this instance.
            rgbKey = keyData;
            rgbIV = keyIV;
        }

		/// <summary>
		/// Encrypts specified text with provided encryption method.
		/// </summary>
		/// <param name="plainText">Text to encrypt.</param>
		/// <param name="key">SymmetricAlgorithm key.</param>
		/// <returns>Encrypted text.</returns>
		public byte[] Encrypt(string plainText, SymmetricAlgorithm key)
		{
			byte[] cypherText;				

			// Create an in-memory for encoding.
			using ( MemoryStream mStreamEnc = new MemoryStream() )
			using ( ICryptoTransform encryptor = key.CreateEncryptor(rgbKey,rgbIV) )
			{
				// Create a write-only encryptor
				using( CryptoStream encStream = 
						  new CryptoStream(mStreamEnc, encryptor, CryptoStreamMode.Write) )
				{
					
					// Write to the encoding stream and fill in-memory with encoded info.
					StreamWriter swEncrypt = new StreamWriter(encStream);
					// WriteLine appends a newline, which Decrypt's ReadLine strips. Text that
					// contains a newline therefore decrypts to its first line only.
					swEncrypt.WriteLine(plainText);
					// Closing the writer closes the CryptoStream, which writes the final block.
					// ToArray must come after this, and MemoryStream.ToArray still works once the
					// stream is closed.
					swEncrypt.Close();
					encStream.Close();
					cypherText = mStreamEnc.ToArray();					
                    
					mStreamEnc.Close();
				}
			}

			return cypherText;
		}

        /// <summary>
        /// Encrypts specified binary data with provided encryption method.
        /// </summary>
        /// <param name="data">Data to encrypt.</param>
        /// <param name="key">SymmetricAlgorithm key.</param>
        /// <returns>Encrypted data</returns>
        public byte[] Encrypt(byte[] data, SymmetricAlgorithm key)
        {
            byte[] cypherText;

            // Create an in-memory for encoding.
            using (MemoryStream mStreamEnc = new MemoryStream())
            using (ICryptoTransform encryptor = key.CreateEncryptor(rgbKey, rgbIV))
            {
                // Create a write-only encryptor
                using (CryptoStream encStream =
                          new CryptoStream(mStreamEnc, encryptor, CryptoStreamMode.Write))
                {
                    // Write to the encoding stream and fill in-memory with encoded info.
                    using (var binaryReader = new BinaryWriter(encStream))
                    {
                        // Write(byte[]) writes the raw bytes with no length prefix. With
                        // PaddingMode.None the ciphertext is the same length as the input.
                        binaryReader.Write(data);
                        binaryReader.Close();
                        encStream.Close();
                        cypherText = mStreamEnc.ToArray();

                        mStreamEnc.Close();
                    }
                }
            }

            return cypherText;
        }        

		/// <summary>
		/// Decrypts text with specified encryption method.
		/// </summary>
		/// <param name="cypherText">Text to decrypt.</param>
		/// <param name="key">SymmetricAlgorithm key.</param>
		/// <returns>Decrypted message.</returns>
		public string Decrypt(byte[] cypherText, SymmetricAlgorithm key)
		{			

			// Create a memory stream to the passed buffer.
			using ( MemoryStream mStreamDec = new MemoryStream( cypherText ) )
			using ( ICryptoTransform decryptor = key.CreateDecryptor(rgbKey,rgbIV) )
			{
				// Create a decrypting stream
				using( CryptoStream decStream = 
						  new CryptoStream(mStreamDec, decryptor, CryptoStreamMode.Read) )
				{					
					// Read the decoded data from the stream.
					using( StreamReader srDecrypt = new StreamReader( decStream ) )
					{
                        string retVal = "";

                        // Attempt to decrypt the string with the key.
                        try {
                            // Any decryption failure, such as a wrong key or bad padding, makes
                            // this return null instead of throwing.
                            retVal = srDecrypt.ReadLine();
                        }
                        catch( Exception ) {
                            return null;
                        }
                        // Close all the resources.
						srDecrypt.Close();
						decStream.Close();
						mStreamDec.Close();

                        return retVal;
					}
				}
			}
		}

        /// <summary>
        /// Decrypts data with specified encryption method.
        /// </summary>
        /// <param name="cypherText">Data to decrypt.</param>
        /// <param name="key">SymmetricAlgorithm key.</param>
        /// <returns>Decrypted data.</returns>
        public byte[] DecryptBinary(byte[] cypherText, SymmetricAlgorithm key)
        {

            // Create a memory stream to the passed buffer.
            using (MemoryStream mStreamDec = new MemoryStream(cypherText))
            using (ICryptoTransform decryptor = key.CreateDecryptor(rgbKey, rgbIV))
            {
                // Create a decrypting stream
                using (CryptoStream decStream =
                          new CryptoStream(mStreamDec, decryptor, CryptoStreamMode.Read))
                {
                    byte[] retVal = null;

                    // Attempt to decrypt the data with the key.
                    try
                    {
                        // As in Decrypt, any failure while reading returns null.
                        retVal = ReadFully(decStream);
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                    // Close all the resources.
                    decStream.Close();
                    mStreamDec.Close();

                    return retVal;
                }
            }
        }

        /// <summary>
        /// Reads provided stream to the end.
        /// </summary>
        /// <param name="input">Stream to read.</param>
        /// <returns>Data readed from stream.</returns>
        public static byte[] ReadFully(Stream input)
        {
            // The stream is read in 16 KB chunks until Read returns 0. An empty stream gives an
            // empty array.
            var buffer = new byte[16 * 1024];
            using (var ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }
	}
}
