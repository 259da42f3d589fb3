using System;
using System.Runtime.InteropServices;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// Mail message sent through Simple MAPI (mapi32.dll).
    /// </summary>
    public class MapiMailMessage
    {
        /// <summary>
        /// MAPI recipient classes (MAPI_TO, MAPI_CC, MAPI_BCC).
        /// </summary>
        public enum RecipientType
        {
            To = 1,
            CC = 2,
            BCC = 3
        }

        internal class MAPIHelperInterop
        {
            /// <summary>
            /// Simple MAPI MapiRecipDesc.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
            public struct MapiRecipDesc
            {
                public int Reserved;
                public int RecipientClass;
                public string Name;
                public string Address;
                public int eIDSize;
                public IntPtr EntryID;
            }
        }
    }
}
