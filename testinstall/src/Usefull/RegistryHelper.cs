using System;
using System.Linq;
using Microsoft.Win32;

namespace testinstall.Usefull
{
    /// <summary>
    /// Reads the Uninstall keys of HKLM, the 64-bit and the 32-bit (WOW6432Node) ones.
    /// </summary>
    public static class RegistryHelper
    {
        private static readonly string[] UninstallKeys =
        {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
            @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
        };

        /// <summary>
        /// The UninstallString of the entry named keyName, or when keyName is empty of the entry
        /// whose DisplayName is displayName; null when there is none.
        /// </summary>
        public static string GetUnintallString(string displayName, string keyName)
        {
            foreach (string uninstall in UninstallKeys)
            {
                using (RegistryKey parent = Registry.LocalMachine.OpenSubKey(uninstall))
                {
                    if (parent == null)
                        continue;
                    foreach (string name in parent.GetSubKeyNames())
                    {
                        using (RegistryKey entry = parent.OpenSubKey(name))
                        {
                            bool match = string.IsNullOrEmpty(keyName)
                                ? !string.IsNullOrEmpty(displayName) && displayName == entry.GetValue("DisplayName") as string
                                : string.Equals(name, keyName, StringComparison.OrdinalIgnoreCase);
                            if (match)
                                return entry.GetValue("UninstallString") as string;
                        }
                    }
                }
            }
            return null;
        }

        public static bool IsAppInstalled(string displayName, string keyName)
        {
            return GetUnintallString(displayName, keyName) != null;
        }
    }
}
