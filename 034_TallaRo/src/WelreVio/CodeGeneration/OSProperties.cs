/*
 * Reports process and operating-system bitness, the latter through the Win32 IsWow64Process call,
 * and picks the matching registry root for Microsoft software.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreVio.CodeGeneration
{
  public class OSProperties
  {
    [DllImport("kernel32.dll")]
    private static extern bool IsWow64Process([In] IntPtr hProcess, [Out] out bool wow64Process);

    [DllImport("kernel32.dll")]
    private static extern IntPtr GetCurrentProcess();

    public static PlatformTarget Platform
    {
      get
      {
        if (IntPtr.Size == 8)
          return PlatformTarget.x64;
        else
          return PlatformTarget.x86;
      }
    }

    public static bool Is64BitOperatingSystem()
    {
      // A 64-bit process implies a 64-bit OS; a 32-bit process asks WOW64, and any exception from
      // that call counts as 32-bit.
      if (IntPtr.Size == 8)
        return true;
      try
      {
        return IsWow64Process(GetCurrentProcess(), out var returnValue) && returnValue;
      }
      catch
      {
        return false;
      }
    }
    public static string MicrosoftSoftwareSubtree { get { return Is64BitOperatingSystem() ? @"SOFTWARE\Wow6432Node\Microsoft" : @"SOFTWARE\Microsoft"; } }
  }
}
