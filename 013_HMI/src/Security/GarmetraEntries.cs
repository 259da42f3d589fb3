using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.IO;

namespace HMI.Security {
	/// <summary>
	/// HMI users data container.
	/// </summary>
	internal sealed class UsersContainer {
		/// <summary>
		/// Max number of users.
		/// </summary>
		const int MaxUsers = 20000;
		/// <summary>
		/// Max pickle data block size.
		/// </summary>
		const int MaxDataBlockSize = 7000000;
		/// <summary>
		/// Hash size.
		/// </summary>
		const int HashSize = 32;
		/// <summary>
		/// Magic string 1.
		/// </summary>
		const string Magic1String = @"AVUC";
		/// <summary>
		/// Magic 2.
		/// </summary>
		const uint Magic2 = 0x5AC8E617;
		/// <summary>
		/// Aux salt 1.
		/// </summary>
		static readonly byte[] AuxSalt1 = new byte[32];
		/// <summary>
		/// Aux salt 2.
		/// </summary>
		static readonly byte[] AuxSalt2 = new byte[16];
		/// <summary>
		/// Aux salt 3.
		/// </summary>
		static readonly byte[] AuxSalt3 = new byte[64];
		/// <summary>
		/// Magic string 1 bytes.
		/// </summary>
		private readonly byte[] Magic1Bytes = global::System.Text.Encoding.ASCII.GetBytes(Magic1String);
		/// <summary>
		/// Format version marker.
		/// </summary>
		const uint FormatVersion = 0x00000001;
		/// <summary>
		/// Users.
		/// </summary>
		readonly List<User> users;
		/// <summary>
		/// Users wrapper.
		/// </summary>
		readonly IList<User> usersWrapper;
		/// <summary>
		/// Constructs this object.
		/// </summary>
		public UsersContainer() {
			this.users = new List<User>();
			// The read-only wrapper shows later changes to users but blocks edits from outside.
			// Additions go through AddUser, which checks for duplicates.
			this.usersWrapper = this.users.AsReadOnly();
		}
		/// <summary>
		/// Users.
		/// </summary>
		public IList<User> Users { get { return this.usersWrapper; } }

		/// <summary>
		/// Funds user.
		/// </summary>
		/// <param name="userName">User name.</param>
		/// <returns></returns>
		public User FindUser(string userName) {
			if (string.IsNullOrWhiteSpace(userName))
				throw new ArgumentException("Empty user name specified.");
			foreach (User user in this.users) {
				// Names match case-insensitively, so AddUser treats "Admin" and "admin" as the
				// same user.
				if (string.Equals(user.Name, userName, StringComparison.InvariantCultureIgnoreCase))
					return user;
			}
			return null;
		}
		/// <summary>
		/// Add user.
		/// </summary>
		/// <param name="user">User.</param>
		public void AddUser(User user) {
			if (user == null)
				throw new ArgumentNullException(nameof(user));
			if (FindUser(user.Name) != null)
				throw new InvalidOperationException("User with specified name already exists.");
			this.users.Add(user);
		}
		/// <summary>
		/// Remove user.
		/// </summary>
		/// <param name="user">User.</param>
		/// <returns>True if user was removed.</returns>
		public bool RemoveUser(User user) {
			if (user == null)
				return false;
			return this.users.Remove(user);
		}

		/// <summary>
		/// Get cipher.
		/// </summary>
		/// <returns></returns>
		static SymmetricAlgorithm GetCipher() {
			RijndaelManaged cipher = new RijndaelManaged();
			cipher.BlockSize = 128;
			cipher.KeySize = 256;
			// Zero padding rounds the encrypted length up to a multiple of 16; for example, 37
			// plaintext bytes become 48. The reader stops after the counted users, so the trailing
			// zeros are not read.
			cipher.Padding = PaddingMode.Zeros;
			// The IV is 16 bytes, as the 128-bit block needs. The key is the SHA-256 of AuxSalt3,
			// 32 bytes as KeySize 256 needs.
			cipher.IV = AuxSalt2;
			using (SHA256Managed hash = new SHA256Managed())
				cipher.Key = hash.ComputeHash(AuxSalt3);
			return cipher;
		}
		/// <summary>
		/// Save users list to specified stream.
		/// </summary>
		/// <param name="stream">Destination stream.</param>
		void SaveUsersList(Stream stream) {
			// create cipher
			using (SymmetricAlgorithm cipher = GetCipher()) {
				// create output crypto stream
				using (ICryptoTransform transform = cipher.CreateEncryptor()) {
					using (CryptoStream cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Write)) {
						using (BinaryWriter writer = new BinaryWriter(cryptoStream)) {
							// write number of users
							int numberOfUsers = this.users.Count;
							writer.Write(numberOfUsers);
							// write users
							for (int i = 0; i < numberOfUsers; ++i)
								this.users[i].Save(writer);
							// flush
							writer.Flush();
						}
					}
				}
			}
		}
		/// <summary>
		/// Read users list.
		/// </summary>
		/// <param name="stream">Source stream.</param>
		void LoadUsersList(Stream stream) {
			// clear
			this.users.Clear();
			// The list is cleared before decrypting, so an exception part way leaves only the
			// users read so far.
			try {
				// create input crypto stream
				using (SymmetricAlgorithm cipher = GetCipher()) {
					using (ICryptoTransform transform = cipher.CreateDecryptor()) {
						using (CryptoStream cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Read)) {
							using (BinaryReader reader = new BinaryReader(cryptoStream)) {
								// read number of users
								int numberOfUsers = reader.ReadInt32();
								// Rejects a negative or oversized count before the read loop
								// starts.
								if ((numberOfUsers < 0) || (numberOfUsers > MaxUsers))
									throw new InvalidFileFormatException();
								// read users
								for (int i = 0; i < numberOfUsers; ++i)
									this.users.Add(User.FromStream(reader));
							}
						}
						// clear cipher stuff
						cipher.Clear();
					}
				}
			}
			catch (CryptographicException) {
				// Decryption errors are mapped so callers see one exception type for any bad file.
				throw new InvalidFileFormatException();
			}
		}
		/// <summary>
		/// Save.
		/// </summary>
		/// <param name="writer">Writer.</param>
		void Save(BinaryWriter writer) {
			// build data block so that we could calculate its hash
			byte[] dataBlock;
			byte[] dataBlockHash;
			// The hash takes AuxSalt1 first, then the encrypted bytes as they reach the
			// MemoryStream, so it covers ciphertext, not plaintext.
			using (MemoryStream s = new MemoryStream()) {
				using (SHA256Managed hash = new SHA256Managed()) {
					hash.TransformBlock(AuxSalt1, 0, AuxSalt1.Length, null, 0);
					// Disposing this CryptoStream finalises the hash, which is why Hash is read
					// only afterwards. MemoryStream.ToArray still works after the stream is
					// closed.
					using (CryptoStream cs = new CryptoStream(s, hash, CryptoStreamMode.Write))
						SaveUsersList(cs);
					dataBlockHash = hash.Hash;
				}
				// get serialized data
				dataBlock = s.ToArray();
			}
			// check created data
			if (dataBlock.Length > MaxDataBlockSize)
				throw new InvalidOperationException("Too many data entries to serialize.");
			// SHA-256 always gives 32 bytes, matching HashSize.
			if (dataBlockHash.Length != HashSize)
				throw new InvalidOperationException("Invalid data hash length.");
			// write magic strings
			writer.Write(this.Magic1Bytes);
			// Layout: 4 magic bytes, uint magic, uint version, uint flags, int block size, 32-byte
			// hash, then the block. That is a 52-byte header. Load reads fields in exactly this
			// order, so both must change together.
			writer.Write(Magic2);
			// write file format version
			writer.Write(FormatVersion);
			// write data flags (nothing for now)
			writer.Write((uint)0);
			// write the block size
			writer.Write(dataBlock.Length);
			// write the block hash
			writer.Write(dataBlockHash, 0, HashSize);
			// write the block
			writer.Write(dataBlock, 0, dataBlock.Length);
			// done
			writer.Flush();
		}
		/// <summary>
		/// Loads data from reader.
		/// </summary>
		/// <param name="reader">Binary reader.</param>
		void Load(BinaryReader reader) {
			// read magics
			byte[] magic1 = reader.ReadBytes(4);
			uint magic2 = reader.ReadUInt32();
			// check magics
			if ((!magic1.SequenceEqual(this.Magic1Bytes)) || (magic2 != Magic2))
				throw new InvalidFileFormatException();
			// read format version
			uint formatVersion = reader.ReadUInt32();
			if (formatVersion != FormatVersion)
				throw new InvalidFileFormatException("File is in invalid or unsupported format version.");
			// read flags (not used for now)
			reader.ReadUInt32();
			// read block size and check it
			int dataBlockSize = reader.ReadInt32();
			// The upper bound matches the limit Save enforces.
			if ((dataBlockSize < Magic1Bytes.Length) || (dataBlockSize > MaxDataBlockSize))
				throw new InvalidFileFormatException("Invalid or unsupported file format.");
			// attempt to read data hash
			byte[] dataBlockHash = reader.ReadBytes(HashSize);
			// ReadBytes returns fewer bytes at end of stream instead of throwing, so the length is
			// checked here.
			if ((dataBlockHash == null) || (dataBlockHash.Length != HashSize))
				throw new InvalidFileFormatException();
			// read data
			byte[] dataBlock = reader.ReadBytes(dataBlockSize);
			if ((dataBlock == null) || (dataBlock.Length != dataBlockSize))
				throw new InvalidFileFormatException();
			// validate data block
			byte[] calculatedHash = null;
			// Same salt-then-block sequence as Save, so the hashes match only for an identical
			// block.
			using (SHA256Managed hash = new SHA256Managed()) {
				// start with aux salt
				hash.TransformBlock(AuxSalt1, 0, AuxSalt1.Length, null, 0);
				// process data
				hash.TransformBlock(dataBlock, 0, dataBlockSize, null, 0);
				// done
				hash.TransformFinalBlock(dataBlock, dataBlockSize, 0);
				calculatedHash = hash.Hash;
			}
			bool hashesEqual = (dataBlockHash.Length == HashSize) && (calculatedHash.Length == HashSize);
			if (hashesEqual) {
				for (int i = 0; i < HashSize; ++i) {
					if (dataBlockHash[i] != calculatedHash[i]) {
						hashesEqual = false;
						break;
					}
				}
			}
			// The block is decrypted only after its hash matches.
			if (!hashesEqual)
				throw new InvalidFileFormatException();
			// construct memory stream over the data block
			using (MemoryStream s = new MemoryStream(dataBlock)) {
				// decrypt users list
				this.LoadUsersList(s);
			}
		}
		/// <summary>
		/// Save this container to a file.
		/// </summary>
		/// <param name="fileName">Name of file to create.</param>
		public void SaveToFile(string fileName) {
			// File.Create overwrites an existing file.
			using (FileStream fileStream = File.Create(fileName)) {
				using (BinaryWriter writer = new BinaryWriter(fileStream))
					Save(writer);
			}
		}
		/// <summary>
		/// Load users container from a file.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <returns>Loaded user's container.</returns>
		public static UsersContainer LoadFromFile(string fileName) {
			UsersContainer result = new UsersContainer();
			using (FileStream fileStream = File.OpenRead(fileName)) {
				using (BinaryReader reader = new BinaryReader(fileStream)) {
					// The fixed-size reads in Load throw EndOfStreamException on a short file.
					// This maps that to the same exception as a corrupted one.
					try {
						// load
						result.Load(reader);
					}
					catch (EndOfStreamException) {
						// file is incorrect
						throw new InvalidFileFormatException();
					}
				}
			}
			return result;
		}
	}
	/// <summary>
	/// Invalid file format exception.
	/// </summary>
	class InvalidFileFormatException : global::System.IO.IOException {
		/// <summary>
		/// Constructs this exception class.
		/// </summary>
		public InvalidFileFormatException() : base("File is corrupted or in invalid format.") { }

		/// <summary>
		/// Constructs this exception class.
		/// </summary>
		/// <param name="message">Exception message.</param>
		public InvalidFileFormatException(string message) : base(message) { }
	}
}
