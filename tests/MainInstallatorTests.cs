/*
 * Drives MainInstallator through packages of test items and judges each outcome from three things:
 * the text logged, whether the item after it ran, and ITM_INSTALL.INSTALLATION_SUCCESSFUL. Run
 * does the install on a separate STA thread while the test thread keeps pumping Windows Forms
 * messages. Every message box shown meanwhile gets one fixed DialogResult through
 * Helpers.AnswerMessageBoxes. The FTP test serves a file from a python3 FTP server on a free
 * loopback port. The last test writes a registry value around the .NET 3.5 custom action and
 * deletes it in finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using testinstall.Installations;
using testinstall.Installations.CustomActions;
using testinstall.Usefull;

namespace testinstall.Tests
{
    /// <summary>
    /// How a run treats the result of an item: the codes it lets pass, the ones that end it, and
    /// the .NET 3.5 setup whose failure is passed over; an item served over FTP.
    /// </summary>
    public class MainInstallatorTests
    {
        /// <summary>
        /// Item whose Install returns Code as the process result, or throws when Code is -1. Ran
        /// records whether the run reached this item, which is how a following item shows that the
        /// run went on.
        /// </summary>
        private class ItemWithResult : Item
        {
            public int Code;
            public bool Ran;

            public override int Install()
            {
                Ran = true;
                if (Code == -1)
                    throw new InvalidOperationException("broken setup");
                return Code;
            }

            /// <summary>
            /// Remove and FileExist always report success, so only the value or exception from
            /// Install affects the run.
            /// </summary>
            public override bool Remove()
            {
                return true;
            }

            public override bool FileExist()
            {
                return true;
            }
        }

        /// <summary>
        /// Each row gives the code Install returns, the item's FileName, the answer to every
        /// message box, the text expected in the log, and whether the run goes on. With code 5 the
        /// answer decides: Yes continues the run and No ends it. The last row returns 1, yet the
        /// run still goes on.
        /// </summary>
        [Theory]
        [InlineData(1638, "", DialogResult.No, "Kod 1638 - Nowsza wersja", true)]
        [InlineData(3010, "", DialogResult.No, "WYMAGANY RESTART KOMPUTERA", true)]
        [InlineData(23, "", DialogResult.No, "KB2999266", true)]
        [InlineData(5, "", DialogResult.Yes, "NIEPOWODZENIE, proces zwrócił kod: 5", true)]
        [InlineData(5, "", DialogResult.No, "NIEPOWODZENIE, proces zwrócił kod: 5", false)]
        [InlineData(-1, "", DialogResult.No, "USZKODZONY PLIK INSTALACYJNY", false)]
        [InlineData(1, "dotNetFx35setup.exe", DialogResult.No, "Instalacja: ", true)]
        public void ResultOfAnItemDecidesWhetherTheRunGoesOn(int code, string fileName, DialogResult answer, string logged, bool goesOn)
        {
            var item = new ItemWithResult { Code = code, FileName = fileName };
            // Added after item, so its Ran flag shows whether the run continued past item's
            // result.
            var next = new ItemWithResult();
            var package = new Package("Pakiet", "", 0);
            package.Items.Add(item);
            package.Items.Add(next);
            string log = Run(package, answer);

            Assert.Contains(logged, log);
            Assert.Equal(goesOn, next.Ran);
            // The overall success flag must agree with whether the second item ran.
            Assert.Equal(goesOn, ITM_INSTALL.INSTALLATION_SUCCESSFUL);
            // Only the row whose FileName equals ITM_INSTALL.NET35_NAME checks this, since its
            // item returned 1 but must leave no failure text in the log.
            if (fileName == ITM_INSTALL.NET35_NAME)
                Assert.DoesNotContain("NIEPOWODZENIE", log);
        }

        /// <summary>Runs the package as the Installation page does; returns the log.</summary>
        private static string Run(Package package, DialogResult answer)
        {
            // Given to the Logger; Run returns this box's Text as the log.
            var log = new RichTextBox();
            var installator = new MainInstallator(new Logger(log, new ProgressBar()), null);
            installator.Packages.Add(package);
            // The using block spans the whole run, so boxes raised from the worker thread get the
            // answer as well.
            using (Helpers.AnswerMessageBoxes(answer))
            {
                // Install runs on its own STA thread. This thread waits for it in 20 ms steps and
                // calls DoEvents between them, so its message queue keeps being processed.
                var worker = new Thread(() => installator.Install());
                worker.SetApartmentState(ApartmentState.STA);
                worker.Start();
                while (!worker.Join(20))
                    Application.DoEvents();
            }
            return log.Text;
        }

        /// <summary>
        /// Installation whose Install only returns 0, so the test checks just the download. The
        /// base constructor gets the working directory and the name setup.msi, the same name the
        /// FTP URL ends with.
        /// </summary>
        private class ServedSetup : Installation
        {
            public ServedSetup(string workingDirectory) : base("", "", workingDirectory, "Pakiet FTP", "", "setup.msi")
            {
            }

            public override int Install()
            {
                return 0;
            }
        }

        [Fact]
        public void FtpItemIsDownloadedIntoItsWorkingDirectory()
        {
            string served = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The trailing separator lets target + "setup.msi" form the path the download is
            // expected at.
            string target = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(served);
            Directory.CreateDirectory(target);
            File.WriteAllText(Path.Combine(served, "setup.msi"), "msi");
            // Port 0 makes the system pick a free port. The listener is stopped at once and only
            // the number is kept, so the FTP server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Debian's python3-pyftpdlib: an anonymous, read-only FTP server for the folder.
            using (Process ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + port + " -d " + served) { UseShellExecute = false }))
            {
                try
                {
                    // Waits at most 50 × 100 ms = 5 s for the server to accept connections; if it
                    // never does, the test goes on and fails at the download.
                    for (int i = 0; i < 50 && !Connects(port); i++)
                        Thread.Sleep(100);
                    var package = new Package("Pakiet", "", 0);
                    package.Items.Add(new ServedSetup(target) { FtpPatch = "ftp://127.0.0.1:" + port + "/setup.msi" });

                    // The run is expected to log "Pobrano." and to leave the served file's
                    // content, "msi", in target.
                    Assert.Contains("Pobrano.", Run(package, DialogResult.No));
                    Assert.Equal("msi", File.ReadAllText(target + "setup.msi"));
                    Assert.True(ITM_INSTALL.INSTALLATION_SUCCESSFUL);
                }
                finally
                {
                    // Kill sits in finally, so the server is stopped even when an assertion fails.
                    ftp.Kill();
                }
            }
        }

        /// <summary>
        /// Opening a connection and disposing it at once is the readiness check; a refused
        /// connection shows up as SocketException.
        /// </summary>
        private static bool Connects(int port)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        [Fact]
        public void Net35OnAServerFailsWhileTheFeatureIsStillMissing()
        {
            // Sets InstallationType to "Server" under HKLM, which this test uses to mark the
            // machine as a server.
            const string version = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(version))
                key.SetValue("InstallationType", "Server");
            try
            {
                // With message boxes answered OK, Install must return 1 while the feature is still
                // missing.
                using (Helpers.AnswerMessageBoxes(DialogResult.OK, null, "FormFrameworkHelpInstall"))
                    Assert.Equal(1, new CustomActionNET35().Install());
            }
            finally
            {
                // The value is removed in finally so later tests don't see a server; the key
                // itself stays.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(version, true))
                    key.DeleteValue("InstallationType");
            }
        }
    }
}
