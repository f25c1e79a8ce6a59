using System.Diagnostics;
using System.IO;
using Xunit;

namespace testinstall.Tests
{
    public class LauncherTests
    {
        [Fact]
        public void LauncherStartsTheInstallerBesideItAndEndsAfterIt()
        {
            string bin = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(LauncherTests).Assembly.Location), "../../../../bin"));
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // The setup stand-in, run under another name, logs that name and exits.
            File.Copy(Path.Combine(bin, "DownloadServer.exe"), Path.Combine(folder, "ITManager.exe"));
            string log = Path.Combine(folder, "stubs.log");
            // The shell adds a line to the same log as soon as the launcher has ended.
            var start = new ProcessStartInfo("sh", "-c 'mono \"$0\" && echo ended >> \"$STUBS_LOG\"' \"" + Path.Combine(bin, "RunCheckFrameworks.exe") + "\"")
            {
                WorkingDirectory = folder,
                UseShellExecute = false
            };
            start.EnvironmentVariables["STUBS_LOG"] = log;
            using (Process launcher = Process.Start(start))
            {
                Assert.True(launcher.WaitForExit(60000));
                Assert.Equal(0, launcher.ExitCode);
            }
            Assert.Equal(new[] { "ITManager.exe ", "ended" }, File.ReadAllLines(log));
        }
    }
}
