namespace GenicamKit
{
    using System;
    using System.Runtime.InteropServices;
    using GenicamLib;
    using GenicamLib.GenApi;

    /// <summary>
    /// Conversions between the native library's strings and errors and their managed forms.
    /// </summary>
    internal static unsafe class NativeHelper
    {
        public static String GetString(SByte* text)
        {
            return text == null ? null : new String(text);
        }

        /// <summary>
        /// Copies the string to a zero-terminated ANSI buffer; free it with FreeString.
        /// </summary>
        public static SByte* ToNative(String text)
        {
            return (SByte*)Marshal.StringToHGlobalAnsi(text);
        }

        public static void FreeString(SByte* text)
        {
            Marshal.FreeHGlobal((IntPtr)text);
        }

        /// <summary>
        /// Throws the error as GenApiException and releases it.
        /// </summary>
        public static void Check(GenApiError* error)
        {
            if (error == null)
                return;
            try
            {
                throw new GenApiException(error);
            }
            finally
            {
                GenError.Free((GenError*)error);
            }
        }

        public static void CheckTL(GenError* error)
        {
            if (error == null)
                return;
            try
            {
                throw new GenTLException(error);
            }
            finally
            {
                GenError.Free(error);
            }
        }

        public static void CheckGev(GenError* error)
        {
            if (error == null)
                return;
            try
            {
                throw new GevException(error);
            }
            finally
            {
                GenError.Free(error);
            }
        }

        /// <summary>
        /// True when the Windows firewall lets UDP traffic in for the application, or when there is
        /// no Windows firewall to ask (off Windows).
        /// </summary>
        public static Boolean CheckUdpIsOpen(String appPath)
        {
            Type policyType = Environment.OSVersion.Platform == PlatformID.Win32NT ? Type.GetTypeFromProgID("HNetCfg.FwPolicy2") : null;
            if (policyType == null)
                return true;
            dynamic policy = Activator.CreateInstance(policyType);
            if (!policy.FirewallEnabled[policy.CurrentProfileTypes])
                return true;
            foreach (dynamic rule in policy.Rules)
            {
                // NET_FW_IP_PROTOCOL_UDP = 17, NET_FW_RULE_DIR_IN = 1, NET_FW_ACTION_ALLOW = 1
                if (rule.Enabled && rule.Protocol == 17 && rule.Direction == 1 && rule.Action == 1
                    && string.Equals((string)rule.ApplicationName, appPath, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }

    public partial class GenException
    {
        unsafe internal GenException(GenError* error)
          : base(error->GetMessage())
        {
        }
    }

    public partial class GenTLException
    {
        unsafe internal GenTLException(GenError* error)
          : base(error)
        {
            m_TLErrorCode = error->Code;
        }
    }

    public partial class GevException
    {
        unsafe internal GevException(GenError* error)
          : base(error)
        {
            m_GevErrorCode = error->Code;
        }
    }
}
