/*
 * Computes the standard reflected CRC-32 of a byte array, using a 256-entry lookup table built
 * once per instance from the polynomial.
 */
namespace SysaLor {
    internal class CRC32 {

        private uint[] crcTable;

        public CRC32()
            : this(0xEDB88320) {
        }

        public CRC32(uint polynomial) {
            crcTable = new uint[256];
            for (int i = 0; i < 256; ++i) {
                uint value = (uint)i;
                for (int j = 8; j > 0; --j) {
                    if ((value & 1) == 1) {
                        value = (value >> 1) ^ polynomial;
                    }
                    else {
                        value >>= 1;
                    }
                }
                crcTable[i] = value;
            }
        }

        /// <summary>
        /// Starts from 0xFFFFFFFF, folds in each byte through the table entry picked by the running
        /// value's low byte, then inverts the result, so an empty array gives 0.
        /// </summary>
        public uint Calculate(byte[] data) {
            uint crc = 0xFFFFFFFF;
            for (int i = 0; i < data.Length; ++i) {
                int index = ((int)crc & 0xFF) ^ data[i];
                crc = (crc >> 8) ^ crcTable[index];
            }
            return ~crc;
        }
    }
}
