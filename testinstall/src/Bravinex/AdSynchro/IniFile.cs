/*
 * Wraps one INI file path and reads or writes single keys through the kernel32 profile-string
 * functions, passing the stored path on every call.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Bravinex.AdSynchro {
    public class IniFile {
        public string FilePath { get; private set; }

        public IniFile(string filePath)
        {
            FilePath = filePath;
        }

        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        private static extern long WritePrivateProfileString(string section,
          string key, string value, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        private static extern int GetPrivateProfileString(string section,
          string key, string definition,
            StringBuilder result, int size, string filePath);


        public void Write(string section, string key, string value)
        {
            // The value is lowercased before writing, so writing "Server1" and reading it back
            // gives "server1".
            WritePrivateProfileString(section, key, value.ToLower(), FilePath);
        }

        public string Read(string section, string key)
        {
            // initialy set to 255, may change!
            int bufferSize = 255;

            StringBuilder temp = new StringBuilder(bufferSize);
            // A missing section or key returns the empty default given here; a longer value is cut
            // to 254 characters, because the API keeps room for the terminating null in the
            // 255-size buffer.
            GetPrivateProfileString(section, key, "", temp, bufferSize, FilePath);
            return temp.ToString();
        }
    }
}
