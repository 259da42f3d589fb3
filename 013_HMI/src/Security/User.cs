/*
 * Holds one user's name, access level and salted SHA-256 password hash, and reads and writes that
 * record in a fixed binary layout. Every new password gets a freshly generated 32-byte salt before
 * hashing, and VerifyPassword hashes a candidate again with the stored salt and compares the
 * results byte by byte. Records read by FromStream carry the stored salt and hash, so they can
 * check passwords without the plain text.
 */
using System;
using System.IO;

namespace HMI.Security
{
    internal sealed class User
    {
        /// <summary>
        /// Access levels are stored in one byte, so 0..255 is the accepted range.
        /// </summary>
        public const int MaxAccessLevel = 255;
        private const int SaltLength = 32;
        private const int HashLength = 32;
        private const ushort Magic = 0xAA55;

        /// <summary>
        /// Static salts shared by every user: AuxSalt1 goes into salt generation, and
        /// GlobalPasswordSalt is prefixed to every hash input.
        /// </summary>
        private static readonly byte[] GlobalPasswordSalt = new byte[SaltLength];
        private static readonly byte[] AuxSalt1 = new byte[SaltLength];

        private string name;
        private int accessLevel;
        private byte[] passwordSalt;
        private byte[] passwordHash;

        /// <summary>
        /// Used only by FromStream, which fills every field through Load.
        /// </summary>
        private User()
        {
            this.name = null;
            this.accessLevel = 0;
            this.passwordSalt = null;
            this.passwordHash = null;
        }

        /// <summary>
        /// The name goes through the property, so it is checked and trimmed; SetPassword throws on
        /// a blank password.
        /// </summary>
        public User(string name, string password, int accessLevel)
        {
            if (accessLevel < 0 || accessLevel > MaxAccessLevel)
                throw new ArgumentOutOfRangeException("accessLevel");

            this.Name = name;
            this.accessLevel = accessLevel;
            this.SetPassword(password);
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                // Rejects null, empty and whitespace-only names and stores the trimmed value, so "
                // bob " becomes "bob".
                if (String.IsNullOrWhiteSpace(value))
                    throw new ArgumentException("Empty user name specified.");
                name = value.Trim();
            }
        }

        public int AccessLevel
        {
            get
            {
                return accessLevel;
            }

            set
            {
                if (value < 0 || value > MaxAccessLevel)
                    throw new ArgumentOutOfRangeException("value");
                accessLevel = value;
            }
        }

        /// <summary>
        /// The salt is the SHA-256 of AuxSalt1, the tick count, parts of the current time and 64
        /// random bytes, giving 32 bytes. Only the first mem.Length bytes are hashed, since
        /// GetBuffer may return a larger array.
        /// </summary>
        private void GenerateSalt()
        {
            using (var mem = new MemoryStream())
            using (var stream = new BinaryWriter(mem))
            {
                stream.Write(AuxSalt1, 0, AuxSalt1.Length);

                stream.Write(Environment.TickCount % 3714971);
                stream.Write((short)(DateTime.Now.Millisecond));
                stream.Write((byte)(DateTime.Now.Second));
                stream.Write((byte)(DateTime.Now.Minute));

                using (var random = new System.Security.Cryptography.RNGCryptoServiceProvider())
                {
                    var guid = new byte[64];
                    random.GetBytes(guid);
                    stream.Write(guid, 0, guid.Length);
                }

                stream.Flush();

                using (var alg = new System.Security.Cryptography.SHA256Managed())
                    this.passwordSalt = alg.ComputeHash(mem.GetBuffer(), 0, (int)mem.Length);
            }
        }

        /// <summary>
        /// The hash input is GlobalPasswordSalt, the user's salt, a zero byte, the password length
        /// in UTF-16 code units as a little-endian Int32, another zero byte, then the UTF-16LE
        /// bytes of the password; for "ab" that is 32+32+1+4+1+4 = 74 bytes. A salt must exist, so
        /// SetPassword generates one first.
        /// </summary>
        private byte[] CalcPasswordHash(string password)
        {
            if (String.IsNullOrEmpty(password))
                throw new System.ArgumentException("Invalid string value for hashing.");

            if (passwordSalt == null)
                throw new System.InvalidOperationException("Uninitialized object for hashing.");

            using (var mem = new System.IO.MemoryStream())
            using (var stream = new System.IO.BinaryWriter(mem))
            {
                stream.Write(GlobalPasswordSalt, 0, GlobalPasswordSalt.Length);
                stream.Write(this.passwordSalt, 0, this.passwordSalt.Length);

                // password length enclosed in zero bytes
                stream.Write((byte)0);
                stream.Write(password.Length);
                stream.Write((byte)0);

                var passwordBytes = System.Text.Encoding.Unicode.GetBytes(password);

                stream.Write(passwordBytes, 0, Math.Min(0x7FFFFF7F, passwordBytes.Length));

                // Erase password data from heap
                Array.Clear(passwordBytes, 0, passwordBytes.Length);

                stream.Flush();

                // The whole backing buffer, which holds a copy of the password bytes, is cleared
                // after hashing.
                var buff = mem.GetBuffer();
                byte[] hash;
                using (var alg = new System.Security.Cryptography.SHA256Managed())
                    hash = alg.ComputeHash(buff, 0, (int)mem.Length);

                // Erase heap data of all buffers
                Array.Clear(buff, 0, buff.Length);

                return hash;
            }
        }

        /// <summary>
        /// Each call replaces the salt, so setting the same password twice stores different hashes.
        /// </summary>
        public void SetPassword(string password)
        {
            if (String.IsNullOrWhiteSpace(password))
                throw new System.ArgumentException("Empty password specified.");

            GenerateSalt();
            this.passwordHash = CalcPasswordHash(password);
        }

        /// <summary>
        /// Returns false instead of throwing on blank input or on a record without a valid salt and
        /// hash; otherwise all 32 bytes of the recomputed hash must match.
        /// </summary>
        public bool VerifyPassword(string password)
        {
            if (String.IsNullOrWhiteSpace(password))
                return false;

            if (this.passwordSalt == null || this.passwordHash == null || (this.passwordHash.Length != HashLength))
                return false;

            var cmpHash = CalcPasswordHash(password);
            if (cmpHash.Length != HashLength)
                return false;

            for (int i = 0; i < HashLength; i++)
            {
                if (cmpHash[i] != passwordHash[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Layout: UInt16 magic, UInt16 and byte reserved zeros, access level byte, 32 salt bytes,
        /// 32 hash bytes, then the name as a BinaryWriter length-prefixed string, which makes 70
        /// fixed bytes before the name. Load reads the same fields in the same order.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            if (String.IsNullOrEmpty(name) || passwordSalt == null || passwordSalt.Length != SaltLength || passwordHash == null || passwordHash.Length != HashLength)
                throw new InvalidOperationException("Invalid state of an object for serialization.");

            writer.Write(Magic);
            writer.Write((ushort)0);            // Reserved field
            writer.Write((byte)0);              // Reserved field
            // The cast loses nothing, because AccessLevel stays within 0..255.
            writer.Write((byte)accessLevel);
            writer.Write(passwordSalt, 0, SaltLength);
            writer.Write(passwordHash, 0, HashLength);
            writer.Write(name);
        }

        /// <summary>
        /// A wrong magic value is rejected before anything else is read. ReadBytes returns fewer
        /// bytes at the end of the stream, so the length checks catch a cut-off record.
        /// </summary>
        private void Load(BinaryReader reader)
        {
            if (reader.ReadUInt16() != Magic)
                throw new InvalidFileFormatException();

            reader.ReadUInt16();                // Read reserved field
            reader.ReadByte();                  // Read reserved field

            accessLevel = reader.ReadByte();
            passwordSalt = reader.ReadBytes(SaltLength);
            passwordHash = reader.ReadBytes(HashLength);
            name = reader.ReadString();
            if (passwordSalt == null || passwordSalt.Length != SaltLength ||
                passwordHash == null || passwordHash.Length != HashLength ||
                String.IsNullOrEmpty(name))
            {
                throw new InvalidFileFormatException();
            }
        }

        /// <summary>
        /// Creates an empty record and fills it from the reader; exceptions from Load reach the
        /// caller.
        /// </summary>
        public static User FromStream(BinaryReader reader)
        {
            var u = new User();
            u.Load(reader);
            return u;
        }
    }
}
