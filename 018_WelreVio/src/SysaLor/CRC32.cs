/*
 * Builds a 256-entry lookup table from the polynomial once, then folds each input byte through it
 * to produce a 32-bit checksum.
 */
namespace SysaLor
{
	// Computes CRC-32 checksums.
	class CRC32
	{
		private uint[] crcTable;

		public CRC32() : this(0xedb88320) { }

		public CRC32(uint polynomial)
		{
			crcTable = new uint[256];
			for (int i = 0; i < 256; i++)
			{
				uint crc = (uint)i;
				for (int bit = 8; bit > 0; bit--)
				{
					if ((crc & 1) == 1)
						crc = (crc >> 1) ^ polynomial;
					else
						crc = crc >> 1;
				}
				crcTable[i] = crc;
			}
		}

		public uint Calculate(byte[] data)
		{
			// The register starts at all ones and is inverted at the end, so an empty array yields
			// 0.
			uint crc = uint.MaxValue;
			for (int i = 0; i < data.Length; i++)
			{
				int index = (int)(crc & 0xFF) ^ data[i];
				crc = (crc >> 8) ^ crcTable[index];
			}
			return ~crc;
		}
	}
}
