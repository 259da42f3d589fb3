/*
 * Splits a byte count into whole gigabytes, megabytes, kilobytes and bytes using powers of 1024.
 * It keeps both the remainder in each unit and the total in each unit. ToShortString shows only
 * the largest unit that is not zero.
 */
namespace TallaRo
{
    public class FileSize
    {
        public long KiloBytes
        {
            get;
        }
        public long TotalKiloBytes
        {
            get;
        }
        public long MegaBytes
        {
            get;
        }
        public long TotalMegaBytes
        {
            get;
        }
        public long GigaBytes
        {
            get;
        }
        public long TotalGigaBytes
        {
            get;
        }
        public long Bytes
        {
            get;
        }
        public long TotalBytes
        {
            get;
        }

        /// <summary>
        /// For example, 1,572,864 bytes gives GigaBytes 0, MegaBytes 1, KiloBytes 512 and Bytes 0,
        /// with TotalKiloBytes 1536. ToShortString then returns "1 MB", because the lower units are
        /// dropped rather than rounded.
        /// </summary>
        public FileSize(long bytes)
        {
            const int gigaBytesDiv = 1024 * 1024 * 1024;
            const int megaBytesDiv = 1024 * 1024;
            const int kiloBytesDiv = 1024;

            TotalBytes = bytes;
            TotalGigaBytes = bytes / gigaBytesDiv;
            TotalMegaBytes = bytes / megaBytesDiv;
            TotalKiloBytes = bytes / kiloBytesDiv;

            GigaBytes = bytes / gigaBytesDiv;
            bytes -= GigaBytes * gigaBytesDiv;
            MegaBytes = bytes / megaBytesDiv;
            bytes -= MegaBytes * megaBytesDiv;
            KiloBytes = bytes / kiloBytesDiv;
            bytes -= KiloBytes * kiloBytesDiv;
            Bytes = bytes;
        }

        public string ToShortString()
        {
            if (GigaBytes > 0)
            {
                return $"{GigaBytes} GB";
            }

            if (MegaBytes > 0)
            {
                return $"{MegaBytes} MB";
            }

            if (KiloBytes > 0)
            {
                return $"{KiloBytes} KB";
            }

            return $"{Bytes} B";
        }
    }
}
