/*
 * Compares files by content. Sizes are compared first, then SHA-1 hashes of the full contents,
 * with each file read while allowing other processes to read and write it.
 */
using System.IO;
using System.Security.Cryptography;
using System.Linq;

namespace TallaRo
{
    public static class FileHelpers
    {
        /// <summary>
        /// A single static SHA1 instance is reused by every hash computation.
        /// </summary>
        static readonly SHA1 sha1 = SHA1.Create();

        public static byte[] ComputeFileHash(string fullPath)
        {
            using (FileStream fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 32768))
            {
                return sha1.ComputeHash(fs);
            }
        }

        public static bool CompareHashes(byte[] h1, byte[] h2)
        {
            return h1.SequenceEqual(h2);
        }

        public static bool CompareFilesUsingHash(string file1, string file2)
        {
            // compare sizes
            FileInfo info1 = new FileInfo(file1);
            FileInfo info2 = new FileInfo(file2);
            // Different lengths return false without reading either file.
            if (info2.Length != info1.Length)
                return false;

            byte[] h1 = ComputeFileHash(file1);
            byte[] h2 = ComputeFileHash(file2);

            return CompareHashes(h1, h2);
        }
    }
}
