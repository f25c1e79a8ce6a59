/*
 * Reports the operating system: server detection reads InstallationType under CurrentVersion in
 * HKLM, and a missing key gives false.
 */
using System;
using Microsoft.Win32;

namespace testinstall.Usefull
{
    public static class OSVersionInfo
    {
        public static bool IsWindowsServer()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
            {
                return key != null && "Server".Equals(key.GetValue("InstallationType") as string, StringComparison.OrdinalIgnoreCase);
            }
        }

        public static bool Is64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }
    }
}
