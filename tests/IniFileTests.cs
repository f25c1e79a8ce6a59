/*
 * Tests of the ini file helper and of the custom actions that edit config.ini files, each working
 * in a fresh random temp folder with Console and config subfolders. The first test checks that the
 * virtual key, demo replacement and network scanner actions change only their own keys. The second
 * checks the helper's round trip, case handling, defaults and length limit.
 */
using System.IO;
using Bravinex.AdSynchro;
using Xunit;
using testinstall.Installations.CustomActions;

namespace testinstall.Tests
{
    public class IniFileTests
    {
        /// <summary>
        /// Two sections whose keys the actions must leave alone; the same text seeds both files.
        /// </summary>
        private const string Existing = "[Global]\r\nLanguage=PL\r\nHaspMode=Hardware\r\n\r\n[Database]\r\nServer=db1\r\n";

        private static string Folder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "Console"));
            Directory.CreateDirectory(Path.Combine(folder, "config"));
            return folder;
        }

        [Fact]
        public void CustomActionsWriteTheirKeysAndKeepTheOtherLines()
        {
            string folder = Folder();
            string consoleIni = Path.Combine(folder, "Console", "config.ini");
            string serverIni = Path.Combine(folder, "config", "config.ini");
            File.WriteAllText(consoleIni, Existing);
            File.WriteAllText(serverIni, Existing);
            File.WriteAllText(Path.Combine(folder, "demo.exe"), "demo");
            ITM_INSTALL.CD_KEY = "ABC-123";

            Assert.Equal(0, new CustomActionWriteVirtualKeyToConsoleConfig(folder).Install());
            // demo.exe is taken from WorkingDirectory and must end up as Console/ITmanager.exe, as
            // checked below.
            Assert.Equal(0, new CustomActionConsoleDemoReplace("demo.exe", folder) { WorkingDirectory = folder + "/" }.Install());
            Assert.Equal(0, new CustomActionEnableNetworkScannerOnServer(folder).Install());

            var console = new IniFile(consoleIni);
            Assert.Equal("virtual", console.Read("Global", "HaspMode"));
            // The key ABC-123 set above comes back as abc-123.
            Assert.Equal("abc-123", console.Read("Global", "KCL"));
            Assert.Equal("PL", console.Read("Global", "Language"));
            Assert.Equal("db1", console.Read("Database", "Server"));
            Assert.Equal("demo", File.ReadAllText(Path.Combine(folder, "Console", "ITmanager.exe")));
            var server = new IniFile(serverIni);
            Assert.Equal("1", server.Read("NetworkScanner", "Enabled"));
            Assert.Equal("Hardware", server.Read("Global", "HaspMode"));
            Assert.Equal("db1", server.Read("Database", "Server"));
        }

        [Fact]
        public void ReadGivesBackWhatWriteWroteTheDefaultForAMissingKeyAndAtMostTheBuffer()
        {
            string ini = Path.Combine(Folder(), "new.ini");
            var file = new IniFile(ini);
            file.Write("A", "Key", "One");
            file.Write("B", "Key", "Two");
            file.Write("a", "KEY", "Three");
            // Sections and keys match regardless of case, so the third write replaces the first
            // value and renames its key to KEY. Values come back in lower case: three and two.
            Assert.Equal(new[] { "[A]", "KEY=three", "[B]", "Key=two" }, File.ReadAllLines(ini));
            Assert.Equal("three", file.Read("A", "key"));
            Assert.Equal("", file.Read("A", "Missing"));
            Assert.Equal("", file.Read("C", "Key"));
            Assert.Equal("", new IniFile(ini + ".none").Read("A", "Key"));
            file.Write("B", "Long", new string('x', 300));
            // 300 characters are written, but only 254 are read back.
            Assert.Equal(254, file.Read("B", "Long").Length);
        }
    }
}
