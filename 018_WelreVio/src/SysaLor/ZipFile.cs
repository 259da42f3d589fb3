/*
 * Reads a ZIP archive's directory on Open and afterwards extracts single files by index. Open
 * releases any earlier archive, opens the file and calls Load. Load checks that the file starts
 * with a local header, scans backward for the end-of-central-directory record, and turns each
 * directory record into a FileEntry, skipping directories. LoadFile passes an entry to
 * LoadFileData, which reads that entry's local header on first use to find where its data begins,
 * then copies stored bytes or inflates deflated ones and checks the CRC. The open stream, its
 * reader and the entry list are shared by all of these and are emptied by Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace SysaLor
{
	// Loads files from ZIP archives. Thread unsafe.
	class ZipFile : IDisposable
	{
		#region Signatures

		/// <summary>
		/// Bits of the external attributes field; Load tests only Subdirectory, to skip directory
		/// records made on DOS hosts.
		/// </summary>
		private enum DOSDirectoryAttributes
		{
			ReadOnlyFile = 0x01,
			HiddenFile = 0x02,
			SystemFile = 0x04,
			VolumeLabel = 0x08,
			Subdirectory = 0x10,
			Archive = 0x20
		}

		/// <summary>
		/// Only these two methods can be extracted; any other method value makes LoadFileData throw
		/// NotSupportedZipFormatException.
		/// </summary>
		private enum ZipCompression
		{
			Store = 0,
			Deflate = 8
		}

		/// <summary>
		/// Bits of the general-purpose flag field; Load rejects any entry carrying one of these
		/// except UTF8Encoding, which only chooses how names are decoded.
		/// </summary>
		private enum ZipFlags : int
		{
			Encrypted = 1 << 0,
			DataDescPresent = 1 << 3,
			StrongEncryption = 1 << 6,
			UTF8Encoding = 1 << 11,
			CentralDirEncypted = 1 << 13
		}

		private const int ZipLocalHeaderSize = 30;
		private const int ZipDirectoryHeaderSize = 46;
		/// <summary>
		/// The shortest possible end-of-central-directory record; files shorter than this are
		/// rejected, and the backward scan starts this far from the end.
		/// </summary>
		private const int ZipEndOfCentralDirectorySize = 22;

		/// <summary>
		/// Compared with little-endian uint32 values read by BinaryReader at the start of each
		/// record type.
		/// </summary>
		private const uint ZipLocalHeaderSignature = 0x04034b50;
		private const uint ZipDirectorySignature = 0x02014b50;
		private const uint ZipEndDirectorySignature = 0x06054b50;

		#endregion // Signatures

		#region Files

		/// <summary>
		/// One archived file as its central directory record describes it; FileDataOffset stays 0
		/// until the local header is read on the first extraction.
		/// </summary>
		public class FileEntry
		{
			/// <summary>
			/// Name of the file.
			/// </summary>
			public string FileName;
			/// <summary>
			/// Time of last modification.
			/// </summary>
			public DateTime FileDate;
			/// <summary>
			/// Compressed size of file.
			/// </summary>
			public long CompressedSize;
			/// <summary>
			/// Uncompressed size of file.
			/// </summary>
			public long UncompressedSize;
			/// <summary>
			/// Data checksum.
			/// </summary>
			public uint Crc32;
			/// <summary>
			/// File flags.
			/// </summary>
			public int Flags;
			/// <summary>
			/// File compression.
			/// </summary>
			public int CompressionMethod;
			/// <summary>
			/// Offset of file local header in archive.
			/// </summary>
			public long LocalHeaderOffset;
			/// <summary>
			/// File data offset in archive.
			/// </summary>
			public long FileDataOffset;
		}

		#endregion // Files

		#region ZIP operations

		/// <summary>
		/// Both are null while no archive is open; the loaders check file for null before seeking.
		/// </summary>
		private FileStream file = null;
		private BinaryReader fileReader = null;

		/// <summary>
		/// Defines time zoneinfo of file.
		/// </summary>
		public TimeZoneInfo DefaultTimeZone { get; set; }

		/// <summary>
		/// Opens ZIP file at specified path.
		/// </summary>
		/// <param name="path">Specifies the archive path.</param>
		public void Open(string path)
		{
			// Releases any previously opened archive and its entry list, so one instance can be
			// reopened on another path.
			Close();

			// DOS timestamps in the directory carry no time zone; Load interprets them in this
			// zone, which defaults to the local zone, and converts them to UTC.
			if (DefaultTimeZone == null)
				DefaultTimeZone = TimeZoneInfo.Local;
			// If opening or parsing throws, Close runs before the exception is rethrown, so the
			// object is left with no stream and no entries.
			try
			{
				file = File.OpenRead(path);
				fileReader = new BinaryReader(file);
				Load();
			}
			catch
			{
				Close();
				throw;
			}
		}

		/// <summary>
		/// Reads an NTFS extra field of the given length and, when a timestamp attribute is
		/// present, replaces the entry's DOS-derived date with the first of its three 64-bit times.
		/// </summary>
		private static void LoadNTFSExtraField(BinaryReader rd, FileEntry item, int length)
		{
			// Advances past the four bytes that precede the attribute list.
			int signature = rd.ReadInt32();
			length -= 4;

			while (length > 4)
			{
				UInt16 tag = rd.ReadUInt16();
				UInt16 size = rd.ReadUInt16();
				length -= 4 + size;
				// An attribute whose declared size exceeds the remaining field length ends
				// parsing, and FileDate keeps its current value.
				if (length < 0)
					return; // prevent overrun

				// Tag 1 with at least 24 bytes holds three 64-bit times, of which only the first
				// is used.
				if (tag == 1 && size >= 24)
				{
					long ntfsRelativeDate = rd.ReadInt64(); // in 100ns ticks
					long accessTime = rd.ReadInt64();
					long createTime = rd.ReadInt64();
					size -= 24;

					if (ntfsRelativeDate > 0)
					{
						// Ticks are cut down to whole seconds before being added to the UTC epoch
						// built below; for example, 132000000012345678 becomes 132000000010000000.
						// A zero or negative value leaves the DOS date in place.
						long truncatedDate = (ntfsRelativeDate / 10000000) * 10000000;
						item.FileDate = (new DateTime(1601, 01, 01, 0, 0, 0, DateTimeKind.Utc)).AddTicks(truncatedDate);
					}
				}

				if (size > 0)
				{
					// Skips whatever part of the attribute was not read, so the next tag is read
					// from its own header.
					rd.BaseStream.Seek(size, SeekOrigin.Current);
					length -= size;
				}
			}
		}

		private void Load()
		{
			// Reusable name buffer, enlarged only when a name is longer than it.
			byte[] filename = new byte[256];

			// Archives shorter than 16 bytes are rejected before any read.
			if (file.Length < 16)
				throw new InvalidZipFormatException();

			// The file must begin with a local file header, so an archive made of only an end
			// record is also rejected.
			UInt32 signature = fileReader.ReadUInt32();
			if (signature != ZipLocalHeaderSignature)
				throw new InvalidZipFormatException();

			// The returned offset is the end record's position, so the reads below start at its
			// signature.
			file.Seek(FindCentralDirectoryOffset(fileReader), SeekOrigin.Begin);

			// Read directory
			signature = fileReader.ReadUInt32();
			UInt16 disk = fileReader.ReadUInt16();
			UInt16 centralDirDisk = fileReader.ReadUInt16();
			UInt16 filesOnDisk = fileReader.ReadUInt16();
			UInt16 filesInArchive = fileReader.ReadUInt16();
			UInt32 dirSize = fileReader.ReadUInt32();
			UInt64 dirOffset = fileReader.ReadUInt32();

			if (signature != ZipEndDirectorySignature)
				throw new InvalidZipFormatException();

			// Only single-disk archives are accepted: both disk numbers must be 0 and the per-disk
			// file count must equal the total.
			if (disk != 0 || centralDirDisk != 0 || (filesOnDisk != filesInArchive))
				throw new NotSupportedZipFormatException();

			// Each record is reached by seeking to curOffset, so the next position comes from the
			// lengths of the variable fields, not from where reading stopped.
			long curOffset = (long)dirOffset;

			// filesInArchive is 16-bit, so at most 65535 records are read, and skipped directory
			// records still count toward it.
			for (int i = 0; i < filesInArchive; i++)
			{
				file.Seek(curOffset, SeekOrigin.Begin);

				signature = fileReader.ReadUInt32();
				if (signature != ZipDirectorySignature)
					throw new InvalidZipFormatException();

				UInt16 versionMadeBy = fileReader.ReadUInt16();
				UInt16 versionToExtract = fileReader.ReadUInt16();
				UInt16 flags = fileReader.ReadUInt16();
				UInt16 compressionMethod = fileReader.ReadUInt16();
				UInt16 time = fileReader.ReadUInt16();
				UInt16 date = fileReader.ReadUInt16();
				UInt32 crc32 = fileReader.ReadUInt32();
				UInt32 compressedSize = fileReader.ReadUInt32();
				UInt32 uncompressedSize = fileReader.ReadUInt32();
				UInt16 fileNameLength = fileReader.ReadUInt16();
				UInt16 extraFieldLength = fileReader.ReadUInt16();
				UInt16 commentLength = fileReader.ReadUInt16();
				UInt16 startDisk = fileReader.ReadUInt16();
				UInt16 internalAttrs = fileReader.ReadUInt16();
				UInt32 externalAttrs = fileReader.ReadUInt32();
				UInt32 localHeaderOffset = fileReader.ReadUInt32();

				// Example: if the fixed record header ends at position 146 with a 10-byte name, 36
				// bytes of extra field and no comment, the next record starts at 192.
				curOffset = file.Position + fileNameLength + extraFieldLength + commentLength;

				// An entry is processed when its high byte of versionMadeBy is non-zero (a non-DOS
				// host) or its DOS Subdirectory bit is clear; directories made on DOS are skipped
				// silently.
				if ((versionMadeBy & 0xFF00) != 0 || (externalAttrs & (UInt32)DOSDirectoryAttributes.Subdirectory) == 0)
				{
					// A non-zero start disk or any encryption or data-descriptor flag fails the
					// whole load, not just this entry.
					if (startDisk != 0 || (flags & (UInt16)(ZipFlags.Encrypted | ZipFlags.DataDescPresent | ZipFlags.StrongEncryption | ZipFlags.CentralDirEncypted)) != 0)
						throw new InvalidZipFormatException();

					if (filename.Length < fileNameLength)
						filename = new byte[fileNameLength];

					// Reading exactly the name leaves the reader at the start of the extra field,
					// which the extra-field walk below relies on.
					fileReader.Read(filename, 0, fileNameLength);

					Encoding encoding;
					// Names are decoded as UTF-8 only when the flag bit is set; otherwise ASCII is
					// used, and non-ASCII bytes come out as '?'.
					if ((flags & (int)ZipFlags.UTF8Encoding) != 0)
						encoding = Encoding.UTF8;
					else
						encoding = Encoding.ASCII;

					// Whitespace is trimmed and '/' becomes the platform separator, so FindFile
					// must be given paths that use that separator.
					string itemName = encoding.GetString(filename, 0, fileNameLength).Trim().Replace('/', Path.DirectorySeparatorChar);
					// Names that are empty or end in a separator count as directories and are not
					// added.
					if (itemName.Length > 0 && itemName[itemName.Length - 1] != Path.DirectorySeparatorChar)
					{
						FileEntry item = new FileEntry();
						item.FileName = itemName;
						item.CompressedSize = compressedSize;
						item.UncompressedSize = uncompressedSize;
						item.Crc32 = crc32;
						item.Flags = flags;
						item.CompressionMethod = compressionMethod;
						item.LocalHeaderOffset = localHeaderOffset;
						// Zero marks the data offset as unresolved until LoadFileLocalHeader reads
						// the local header.
						item.FileDataOffset = 0;

						DateTime origin;
						try
						{
							// Decodes the DOS fields: year is bits 9 to 15 plus 1980, month bits 5
							// to 8, day bits 0 to 4; hour is bits 11 to 15, minute bits 5 to 10,
							// and seconds are stored halved. Example: time 28074 gives 13:45:20.
							origin = new DateTime((date >> 9) + 1980, (date >> 5) & 15, (date & 31), time >> 11 & 31, time >> 5 & 63, (time & 31) << 1, DateTimeKind.Unspecified);
						}
						catch (ArgumentOutOfRangeException)
						{
							// Fields that form an impossible date, such as a zero month or day,
							// fall back to the earliest DOS timestamp instead of failing the load.
							origin = new DateTime(1980, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
						}
						// Stored as UTC after being read in DefaultTimeZone; an NTFS extra field
						// below can overwrite it.
						item.FileDate = TimeZoneInfo.ConvertTimeToUtc(origin, DefaultTimeZone);

						// Walks the extra field as a series of 4-byte tag and size headers; every
						// step seeks to its recorded offset, so a handler can read any amount
						// without upsetting the walk.
						long itemExtraDataOffset = file.Position;
						long itemExtraDataEnd = itemExtraDataOffset + extraFieldLength;
						while (itemExtraDataEnd - itemExtraDataOffset > 4)
						{
							file.Seek(itemExtraDataOffset, SeekOrigin.Begin);

							UInt16 tag = fileReader.ReadUInt16();
							UInt16 size = fileReader.ReadUInt16();
							itemExtraDataOffset += 4 + size;

							// Tag 0x0A is passed to the NTFS parser; all other tags are skipped by
							// size.
							if (tag == 0x0A) // NTFS
								LoadNTFSExtraField(fileReader, item, size);
						}

						// Only files are added, so list positions follow directory order with
						// directories left out.
						items.Add(item);
					}
				}
			}
		}

		private long FindCentralDirectoryOffset(BinaryReader reader)
		{
			if (file.Length < ZipEndOfCentralDirectorySize)
				throw new InvalidZipFormatException();

			// Find central directory
			long maxBack = Math.Min(file.Length, 32789);

			// The end record sits at least 22 bytes from the end. Example: a 100-byte archive with
			// no trailing comment matches on the first try at position 78.
			long back = ZipEndOfCentralDirectorySize;

			// Steps back one byte at a time and returns the match nearest the end; the farthest
			// position tried is maxBack - 1 bytes from the end.
			while (back < maxBack)
			{
				reader.BaseStream.Seek(-back, SeekOrigin.End);
				UInt32 x = reader.ReadUInt32();
				if (x == ZipEndDirectorySignature)
					return file.Length - back;
				back++;
			}

			// Reached when no signature lies within the scanned range.
			throw new InvalidZipFormatException();
		}

		private void LoadFileLocalHeader(FileEntry entry)
		{
			if (entry == null)
				throw new ArgumentException();

			if (file == null)
				throw new InvalidOperationException("File is closed.");

			// LocalHeaderOffset comes from the central directory and is trusted as the seek
			// target; the signature check below rejects a wrong offset.
			file.Seek(entry.LocalHeaderOffset, SeekOrigin.Begin);

			UInt32 signature = fileReader.ReadUInt32();
			if (signature != ZipLocalHeaderSignature)
				throw new InvalidZipFormatException();

			UInt16 versionToExtract = fileReader.ReadUInt16();
			UInt16 flags = fileReader.ReadUInt16();
			UInt16 compressionMethod = fileReader.ReadUInt16();
			UInt16 time = fileReader.ReadUInt16();
			UInt16 date = fileReader.ReadUInt16();
			UInt32 crc32 = fileReader.ReadUInt32();
			UInt32 compressedSize = fileReader.ReadUInt32();
			UInt32 uncompressedSize = fileReader.ReadUInt32();
			UInt16 fileNameLength = fileReader.ReadUInt16();
			UInt16 extraFieldLength = fileReader.ReadUInt16();

			// Data follows the 30-byte fixed header plus the local name and extra fields, whose
			// lengths can differ from the directory's and must be read here. Example: a header at
			// 0 with a 10-byte name and no extra field puts the data at 40.
			long fileDataOffset = file.Position + fileNameLength + extraFieldLength;

			// The local header must match the directory on flags, method, CRC and both sizes, or
			// the file is rejected.
			if (flags != entry.Flags || compressionMethod != entry.CompressionMethod || crc32 != entry.Crc32 || compressedSize != entry.CompressedSize || uncompressedSize != entry.UncompressedSize)
				throw new InvalidZipFormatException();

			// Cached, so later loads of the same entry skip the header read.
			entry.FileDataOffset = fileDataOffset;
		}

		private byte[] LoadFileData(FileEntry entry)
		{
			if (entry == null)
				throw new ArgumentException();

			if (file == null)
				throw new InvalidOperationException("File is closed.");

			// Resolves the data offset lazily on the first extraction of this entry.
			if (entry.FileDataOffset == 0)
				LoadFileLocalHeader(entry);

			// Zero-length entries and sizes equal to UInt32.MaxValue are refused as unsupported,
			// so an empty file cannot be extracted.
			if (entry.CompressedSize == 0 || entry.UncompressedSize == 0 || entry.CompressedSize == UInt32.MaxValue || entry.UncompressedSize == UInt32.MaxValue)
				throw new NotSupportedZipFormatException();

			// Sanity checks
			if (entry.FileDataOffset + entry.CompressedSize > file.Length || entry.CompressedSize > Int32.MaxValue || entry.UncompressedSize > Int32.MaxValue)
				throw new InvalidZipFormatException();

			// After the checks above both sizes fit in Int32, so the int casts below cannot
			// overflow.
			byte[] result;
			if (entry.CompressionMethod == (int)ZipCompression.Store)
			{
				// Stored data must have the same compressed and uncompressed size.
				if (entry.CompressedSize != entry.UncompressedSize)
					throw new InvalidZipFormatException();

				result = new byte[entry.CompressedSize];

				file.Seek(entry.FileDataOffset, SeekOrigin.Begin);
				file.Read(result, 0, (int)entry.CompressedSize);
			}
			else if (entry.CompressionMethod == (int)ZipCompression.Deflate)
			{
				result = new byte[entry.UncompressedSize];

				file.Seek(entry.FileDataOffset, SeekOrigin.Begin);
				// The third argument keeps the archive stream open, so disposing the DeflateStream
				// here does not close file.
				using (DeflateStream decompressionStream = new DeflateStream(file, CompressionMode.Decompress, true))
				{
					// Reads until the whole uncompressed size is delivered; a shorter
					// result is reported as an invalid archive.
					int total = 0, read;
					while (total < (int)entry.UncompressedSize && (read = decompressionStream.Read(result, total, (int)entry.UncompressedSize - total)) > 0)
						total += read;
					if (total != entry.UncompressedSize)
						throw new InvalidZipFormatException();
				}
			}
			else
				throw new NotSupportedZipFormatException("Not supported file compression method.");

			// A stored CRC of zero skips verification.
			if (entry.Crc32 != 0)
			{
				// Recomputed over the extracted bytes with the shared CRC32 instance; a mismatch
				// is reported as NotSupportedZipFormatException.
				if (crc32.Calculate(result) != entry.Crc32)
					throw new NotSupportedZipFormatException("File checksum error.");
			}

			return result;
		}

		#endregion // ZIP operations

		#region Public interface

		/// <summary>
		/// Built once per archive object; its table is reused for every extracted file.
		/// </summary>
		private CRC32 crc32 = new CRC32();

		/// <summary>
		/// Filled by Load in directory order; the indexes taken by the public methods are positions
		/// in this list, and Close or a new Open invalidates them.
		/// </summary>
		private List<FileEntry> items = new List<FileEntry>();

		/// <summary>
		/// Retrieves the number of files in archives.
		/// </summary>
		public int FilesCount { get { return this.items.Count; } }

		/// <summary>
		/// Retrieves the name of files at specified index.
		/// </summary>
		/// <param name="index">Specifies the index.</param>
		/// <returns>Returns the name of specified file.</returns>
		public string GetFileName(int index) { return this.items[index].FileName; }

		/// <summary>
		/// Looks for specified path.
		/// </summary>
		/// <param name="path">Specifies the path of requested file.</param>
		/// <returns>Returns the index of file which matches given path. If such a file does not exist, negative value is returned.</returns>
		public int FindFile(string path)
		{
			// Linear search using invariant-culture, case-insensitive comparison; the first match
			// wins, so "DATA/A.TXT" matches "data/a.txt" when written with the platform separator.
			for (int i = 0; i < this.items.Count; ++i)
			{
				if (String.Equals(path, this.items[i].FileName, StringComparison.InvariantCultureIgnoreCase))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Retrieves the time of last modification of file located at specified index.
		/// </summary>
		/// <param name="index">Specifies the index.</param>
		/// <returns>Returns the time of last modification of file.</returns>
		public DateTime GetFileDate(int index) { return this.items[index].FileDate; }

		/// <summary>
		/// Retrieves the size of file located at given index.
		/// </summary>
		/// <param name="index">Specifies the index.</param>
		/// <returns>Returns the size of file.</returns>
		public long GetFileSize(int index) { return this.items[index].UncompressedSize; }

		/// <summary>
		/// Loads the file data at specified index.
		/// </summary>
		/// <param name="index">Specifies the index.</param>
		/// <returns>Returns the file data.</returns>
		public byte[] LoadFile(int index) { return LoadFileData(this.items[index]); }

		/// <summary>
		/// Closes the archive.
		/// </summary>
		public void Close()
		{
			// Can be called more than once, because each resource is released only while it is
			// still held and is then set to null.
			this.items.Clear();
			if (this.file != null)
			{
				this.file.Close();
				this.file.Dispose();
				this.file = null;
			}
			if (this.fileReader != null)
			{
				this.fileReader.Dispose();
				this.fileReader = null;
			}
		}

		/// <summary>
		/// Disposes archive and releases used resources.
		/// </summary>
		public void Dispose()
		{
			// Delegates to Close, so a disposed instance can still be reopened through Open.
			this.Close();
		}

		#endregion // Public interface
	}

	/// <summary>
	/// Thrown for malformed or inconsistent archive structure; it derives from IOException, so
	/// callers that catch I/O errors also receive it.
	/// </summary>
	class InvalidZipFormatException : System.IO.IOException
	{
		public InvalidZipFormatException() : base("Format of ZIP archive is invalid or corrupted.") { }
	}

	/// <summary>
	/// Thrown for multi-disk layouts, unhandled compression methods, unsupported sizes and checksum
	/// mismatches.
	/// </summary>
	class NotSupportedZipFormatException : NotSupportedException
	{
		public NotSupportedZipFormatException() : base("Not supported ZIP format feature used in archive.") { }
		public NotSupportedZipFormatException(string message) : base(message) { }
	}
}
