/*
 * Inspects DLL files on disk without loading them. One method reads the machine field from the PE
 * header to tell 64-bit from 32-bit x86 images. The other scans the raw bytes for a version marker
 * string. Each call opens the file again and the class keeps no state. Exceptions from file
 * access, or from a missing PE header, reach the caller.
 */
using System;
using System.IO;
using System.Text;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// Has no access modifier, so it is internal to this assembly. Every member is static, so the
    /// class is used without creating an instance.
    /// </summary>
    class DllBitsAnalyzer
    {
        /// <summary>
        /// Backed by ushort so the 16-bit machine field can be cast straight to it. A value outside
        /// the listed members still casts without error and ends in the default case of
        /// IsUnmanagedDll64Bit.
        /// </summary>
        enum MachineType : ushort
        {
            IMAGE_FILE_MACHINE_UNKNOWN      = 0x0000,
            IMAGE_FILE_MACHINE_AM33	        = 0x01d3,
	        IMAGE_FILE_MACHINE_AMD64	    = 0x8664,
	        IMAGE_FILE_MACHINE_ARM	        = 0x01c0,
	        IMAGE_FILE_MACHINE_EBC	        = 0x0ebc,
	        IMAGE_FILE_MACHINE_I386	        = 0x014c,
	        IMAGE_FILE_MACHINE_IA64	        = 0x0200,
	        IMAGE_FILE_MACHINE_M32R	        = 0x9041,
	        IMAGE_FILE_MACHINE_MIPS16	    = 0x0266,
	        IMAGE_FILE_MACHINE_MIPSFPU	    = 0x0366,
	        IMAGE_FILE_MACHINE_MIPSFPU16	= 0x0466,
	        IMAGE_FILE_MACHINE_POWERPC	    = 0x01f0,
	        IMAGE_FILE_MACHINE_POWERPCFP	= 0x01f1,
	        IMAGE_FILE_MACHINE_R4000	    = 0x0166,
	        IMAGE_FILE_MACHINE_SH3	        = 0x01a2,
	        IMAGE_FILE_MACHINE_SH3DSP	    = 0x01a3,
	        IMAGE_FILE_MACHINE_SH4	        = 0x01a6,
	        IMAGE_FILE_MACHINE_SH5	        = 0x01a8,
	        IMAGE_FILE_MACHINE_THUMB	    = 0x01c2,
	        IMAGE_FILE_MACHINE_WCEMIPSV2	= 0x0169,
        }

        /// <summary>
        /// Follows the standard PE layout. The 32-bit value at offset 0x3C of the DOS header is the
        /// file offset of the PE signature, and the machine field is the 16-bit value right after
        /// that 4-byte signature.
        /// </summary>
        private static MachineType GetDllMachineType(string dllPath)
        {
            using (FileStream fs = new FileStream(dllPath, FileMode.Open, FileAccess.Read))
            using (BinaryReader br = new BinaryReader(fs))
            {
                //DOS stub
                fs.Seek(0x3c, SeekOrigin.Begin);
                int peHeaderPointer = br.ReadInt32();

                //go to PE header
                fs.Seek(peHeaderPointer, SeekOrigin.Begin);
                uint peHeaderSignature = br.ReadUInt32();

                // Any other value means the pointer did not lead to a PE header, for example
                // because the file is not a PE image. In that case a plain Exception is thrown and
                // no machine type is read.
                if (peHeaderSignature != 0x00004550)
                    throw new Exception("Can't find PE header");

                //parse file header
                MachineType machineType = (MachineType)br.ReadUInt16();
                br.Close();
                fs.Close();

                return machineType;
            }
        }

        /// <summary>
        /// AMD64 and IA64 give true, I386 gives false, and every other machine type gives null.
        /// Callers must therefore handle null as well as both bool values.
        /// </summary>
        public static bool? IsUnmanagedDll64Bit(string dllPath)
        {
            MachineType machineType = GetDllMachineType(dllPath);
            switch (machineType)
            {
                case MachineType.IMAGE_FILE_MACHINE_AMD64:
                case MachineType.IMAGE_FILE_MACHINE_IA64:
                    return true;
                case MachineType.IMAGE_FILE_MACHINE_I386:
                    return false;
                default:
                    return null;
            }

        }

        public static String GetAVLRequirement(string dllPath)
        {
            // Every byte outside printable ASCII 32..126 becomes '#', so the marker can be found
            // with an ordinary string search and ends at its first non-printable byte.
            byte[] file=File.ReadAllBytes(dllPath);
            StringBuilder builder=new StringBuilder();
            for (int i=0;i<file.Length;i++)
            {
                if ((file[i]>=32)&&(file[i]<=126))
                {
                    builder.Append((char)file[i]);
                }
                else
                {
                    builder.Append('#');
                }
            }

            string key="avl_dll_required_in_version";
            string text=builder.ToString();
            int pos=text.IndexOf(key);
            if (pos==-1)
                return "";

            // The window is the 27-character key plus 20 more. For example,
            // 'avl_dll_required_in_version_4_3_0' followed by a zero byte becomes '..._4_3_0#'.
            // The '#' split keeps the part before it, and the '_' split gives avl, dll, required,
            // in, version, 4, 3, 0. Items 5 to 7 then give "4.3.0".
            string markerText=text.Substring(pos,key.Length+20);
            string[] values=markerText.Split('#')[0].Split('_');
            return values[5]+"."+values[6]+"."+values[7];
        }
    }
}
