/*
 * Integration tests that run the installer through its Installation page. The constructor points
 * ProgramFiles(x86), the command log, the IIS configuration path, and the PHP and Helpdesk folders
 * into a fresh temp folder. It also routes web requests through a local download server and puts
 * the stubs path first on PATH. Run enters a page hosted on a plain form and pumps messages until
 * the worker thread ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using testinstall.Installations;
using testinstall.Installations.CustomActions;
using testinstall.UserControls;
using testinstall.Usefull;

namespace testinstall.Tests
{
    /// <summary>
    /// Runs go through the Installation page as the wizard starts them, with the download server
    /// stand-in as the proxy and the msiexec/cmd stand-ins first on PATH.
    /// </summary>
    public class InstallationTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own random folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string stubsLog;
        /// <summary>
        /// The server is built with port 0, and the port actually used is read from server.Port for
        /// the proxy below.
        /// </summary>
        private readonly DownloadServer.Server server = new DownloadServer.Server(0);

        public InstallationTests()
        {
            Directory.CreateDirectory(folder);
            stubsLog = Path.Combine(folder, "stubs.log");
            // A leftover folder from an earlier run is removed, so each run starts without it.
            string setupFiles = Path.Combine(Path.GetTempPath(), "ITM Setup Files");
            if (Directory.Exists(setupFiles))
                Directory.Delete(setupFiles, true);
            // Environment changes apply to the whole process; Helpers turns parallel test runs
            // off, so tests never see each other's values mid-run.
            Environment.SetEnvironmentVariable("ProgramFiles(x86)", Path.Combine(folder, "pf"));
            // The folders that the console and server packages make (msiexec is a stand-in here).
            Directory.CreateDirectory(Path.Combine(folder, "pf", "IT Manager", "Console"));
            Directory.CreateDirectory(Path.Combine(folder, "pf", "IT Manager", "Server", "config"));
            Environment.SetEnvironmentVariable("STUBS_LOG", stubsLog);
            Environment.SetEnvironmentVariable("APPLICATIONHOST_CONFIG", Path.Combine(folder, "applicationHost.config"));
            string stubs = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(InstallationTests).Assembly.Location), "../../../../stubs/path"));
            // The check stops PATH from growing with every test instance; entries are joined with
            // ':' as on Unix-like hosts.
            if (!Environment.GetEnvironmentVariable("PATH").StartsWith(stubs))
                Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
            ITM_INSTALL.PHP_FOLDER = Path.Combine(folder, "php");
            ITM_INSTALL.HELPDESK_FOLDER = Path.Combine(folder, "www");
            // These reset the static settings that tests change: a database mode other than
            // INSTALL and the full edition.
            ITM_INSTALL.DB_MODE = DB_MODE.CUSTOM;
            ITM_INSTALL.INSTALLATION_VERSION = INSTALLATION_VERSION.FULL;
            ITM_INSTALL.Proxy.Mode = ProxyMode.Default;
            server.Start();
            // Every request that uses the default proxy goes to the local server, which answers
            // the download addresses.
            WebRequest.DefaultWebProxy = new WebProxy("http://localhost:" + server.Port);
        }

        public void Dispose()
        {
            server.Stop();
        }

        /// <summary>
        /// Enters the Installation page and waits for its run, answering its questions; returns
        /// the log.
        /// </summary>
        private static string Run(DialogResult answer = DialogResult.Yes)
        {
            using (Helpers.AnswerMessageBoxes(answer))
            using (var form = new Form())
            {
                var page = new UserControlInstallation();
                // Ini must come before OnEnter, because the page's Enter handler writes to the
                // flow.
                page.Ini(new FlowControl(null));
                form.Controls.Add(page);
                form.Show();
                // Raise calls Control.OnEnter by reflection, which fires Enter and starts the
                // worker, so page.worker is set right after this line.
                Helpers.Raise(page, "OnEnter", EventArgs.Empty);
                // Joining in 20 ms slices while pumping messages lets the worker's UI updates and
                // the answered message boxes be processed; a blocking Join would stop this thread
                // from handling them.
                while (!page.worker.Join(20))
                    Application.DoEvents();
                // One more pump after the thread ends handles the last UI work it queued, so the
                // log text is complete.
                Application.DoEvents();
                return page.txtLog.Text;
            }
        }

        private static string[] Types(Package package)
        {
            return package.Items.Select(i => i.GetType().Name).ToArray();
        }

        [Fact]
        public void PackagesHoldTheItemsOfTheChoice()
        {
            // All ids from 0 to 5 are selected, with a new 64-bit SQL 2012 server, no SQL tools
            // and the demo console.
            Helpers.Select(0, 1, 2, 3, 4, 5);
            ITM_INSTALL.DB_MODE = DB_MODE.INSTALL;
            ITM_INSTALL.DB_VERSION = DB_VERSION.SQL2012_64;
            ITM_INSTALL.SQL_TOOLS = false;
            ITM_INSTALL.INSTALLATION_VERSION = INSTALLATION_VERSION.DEMO;
            ITM_INSTALL.DEMO_CONSOLE_NAME = "ITmanager.exe";
            var packages = InstallationPackages.Create();
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, packages.Select(p => p.Id).ToArray());
            Assert.Equal(new[] { "CustomActionNET35", "Installation", "CustomActionRestoreITMDatabase", "CustomActionRestoreITMDBOwner",
                "CustomActionRestoreITMHelixAdrAndTestData", "CustomActionRestoreApplicationCode" }, Types(packages[0]));
            var sql = (Installation)packages[0].Items[1];
            // The download path, arguments and local file all follow from SQL2012_64, and the
            // local file sits in the item's WorkingDirectory.
            Assert.Equal(ITM_INSTALL.WEB_DIR_SQL + "SQL2012_64.exe", sql.FtpPatch);
            Assert.Equal(ITM_INSTALL.SQL2012_PARAMETERS, sql.Arguments);
            Assert.Equal(sql.WorkingDirectory + "SQL2012_64.exe", sql.Source);
            // With DEMO, the console package ends with the demo replacement, which downloads
            // WEB_DIR_DEMO plus DEMO_CONSOLE_NAME.
            Assert.Equal(new[] { "Installation", "Installation", "Installation", "CustomActionConsoleRestoreSystemACD", "CustomActionConsoleDemoReplace" }, Types(packages[1]));
            var console = (Installation)packages[1].Items[2];
            Assert.Equal("msiexec", console.Source);
            Assert.Equal(ITM_INSTALL.CONSOLE_PARAMETERS, console.Arguments);
            Assert.Equal(ITM_INSTALL.WEB_DIR + "itm-console.msi", console.FtpPatch);
            Assert.Equal(ITM_INSTALL.SYSTEM_ACD_DIR + "system.acd", packages[1].Items[3].FtpPatch);
            Assert.Equal(ITM_INSTALL.WEB_DIR_DEMO + "ITmanager.exe", packages[1].Items[4].FtpPatch);
            Assert.Equal(new[] { "Installation", "CustomActionUnpackNetworkScannerForServer", "CustomActionEnableNetworkScannerOnServer" }, Types(packages[2]));
            Assert.Equal(new[] { "CustomActionITMAgentPackage" }, Types(packages[3]));
            Assert.Equal(7, packages[4].Items.Count);
            Assert.Equal(ITM_INSTALL.WEB_DIR + "php-7.4.5.zip", packages[4].Items[1].FtpPatch);
            Assert.Equal(new[] { "Installation", "CustomActionUnpackNetworkScanner" }, Types(packages[5]));

            // CUSTOM drops the NET35 action, the SQL setup and the two database restore actions
            // from the first package, and with FULL_VIRT the console package ends with the virtual
            // key writer.
            ITM_INSTALL.DB_MODE = DB_MODE.CUSTOM;
            ITM_INSTALL.INSTALLATION_VERSION = INSTALLATION_VERSION.FULL_VIRT;
            packages = InstallationPackages.Create();
            Assert.Equal(new[] { "CustomActionRestoreITMHelixAdrAndTestData", "CustomActionRestoreApplicationCode" }, Types(packages[0]));
            Assert.Equal("CustomActionWriteVirtualKeyToConsoleConfig", Types(packages[1]).Last());

            // In removal, every item is a plain Installation checked against the registry entry
            // named like its file, and the console package keeps only three items.
            ITM_INSTALL.INSTALLATION_MODE = INSTALLATION_MODE.REMOVE;
            packages = InstallationPackages.Create();
            Assert.All(packages.SelectMany(p => p.Items), item =>
            {
                Assert.IsType<Installation>(item);
                Assert.True(item.CheckIfInstalled);
                Assert.Equal(item.FileName, item.RegistryKeyName);
            });
            Assert.Equal(3, packages[1].Items.Count);
        }

        [Fact]
        public void InstallationDownloadsAndRunsEveryItem()
        {
            // Features 1, 2, 3 and 5 with the virtual key edition give nine downloads.
            Helpers.Select(1, 2, 3, 5);
            ITM_INSTALL.INSTALLATION_VERSION = INSTALLATION_VERSION.FULL_VIRT;
            string log = Run();

            Assert.True(ITM_INSTALL.INSTALLATION_SUCCESSFUL, log);
            Assert.Equal(9, log.Split('\n').Count(l => l.StartsWith("Pobrano.")));
            string stubs = File.ReadAllText(stubsLog);
            Assert.Contains("vc_redist.x64.exe /passive /norestart", stubs);
            Assert.Contains("msiexec " + ITM_INSTALL.HELPDESK_PARAMETERS, stubs);
            // Mono hands a started program its arguments with backslashes taken as escapes.
            Assert.Contains("msiexec /i itm-console.msi /qb ODBC_INSTANCE=", stubs);
            Assert.Contains("msiexec /i itm-server.msi /qb ODBC_INSTANCE=", stubs);
            Assert.Contains("nmap-6.47-setup.exe " + ITM_INSTALL.NMAP_PARAETERS, stubs);
            // InstallationPath uses backslashes, which are turned into '/' for the file checks
            // below.
            string installed = InstallationPackages.InstallationPath.Replace('\\', '/');
            Assert.True(File.Exists(installed + "/Agent/Deployment/itm-agent.msi"));
            Assert.True(File.Exists(installed + "/Console/system.acd"));
            Assert.True(File.Exists(installed + "/Console/NetworkScanner/Bravinex.NetworkScanner.GUI.exe"));
            Assert.True(File.Exists(installed + "/Server/NetworkScanner/Bravinex.NetworkScanner.Scheduler.exe"));
            Assert.Contains("Enabled=1", File.ReadAllText(installed + "/Server/config/config.ini"));
            Assert.Contains("HaspMode=virtual", File.ReadAllText(installed + "/Console/config.ini"));
        }

        [Fact]
        public void HelpdeskIsUnpackedAndItsWebsiteConfigured()
        {
            Helpers.Select(4);
            ITM_INSTALL.SQL_INSTANCE = "localhost\\ITM";
            ITM_INSTALL.DB_NAME = "DB7";
            string config = Path.Combine(folder, "applicationHost.config");
            // A minimal IIS configuration with one site, which the run edits and the asserts then
            // read.
            File.WriteAllText(config, "<configuration><system.applicationHost><sites><site name=\"Default Web Site\" id=\"1\" /></sites></system.applicationHost></configuration>");
            string log = Run();

            string parameters = File.ReadAllText(Path.Combine(ITM_INSTALL.HELPDESK_FOLDER, "app", "config", "parameters.ini"));
            Assert.Contains("database_host = localhost\\ITM", parameters);
            Assert.Contains("database_name = DB7", parameters);
            Assert.True(Directory.Exists(Path.Combine(ITM_INSTALL.PHP_FOLDER, "php-7.4.5")));
            string host = File.ReadAllText(config);
            Assert.Contains("PHP-FastCGI 70", host);
            Assert.Contains(ITM_INSTALL.HELPDESK_WEBSITE_NAME, host);
            // The existing site keeps its name and id and gains serverAutoStart="false".
            Assert.Contains("<site name=\"Default Web Site\" id=\"1\" serverAutoStart=\"false\"", host);

            // A configuration that can't be written is reported.
            Environment.SetEnvironmentVariable("APPLICATIONHOST_CONFIG", folder);
            // Pointing the path at a folder makes the write fail; the error message box is closed
            // with OK, and Install returns 1.
            using (Helpers.AnswerMessageBoxes(DialogResult.OK))
                Assert.Equal(1, new CustomActionIISAddPHPHandlerMapping(ITM_INSTALL.PHP_FOLDER).Install());
        }

        [Fact]
        public void RemovalRunsTheUninstallStringOfARegisteredItem()
        {
            Helpers.Select(1);
            ITM_INSTALL.INSTALLATION_MODE = INSTALLATION_MODE.REMOVE;
            // RegistryHelper finds the entry by its key name, itm-console.msi, which in removal
            // mode equals the item's FileName.
            string key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\itm-console.msi";
            using (RegistryKey entry = Registry.LocalMachine.CreateSubKey(key))
                entry.SetValue("UninstallString", "MsiExec.exe /X{TEST-CONSOLE}");
            try
            {
                string log = Run();
                // The stored uninstall string is run through cmd /C with /qb appended.
                Assert.Contains("cmd /C MsiExec.exe /X{TEST-CONSOLE} /qb", File.ReadAllText(stubsLog));
                // Although the command ran, the run is still reported as failed and
                // INSTALLATION_SUCCESSFUL stays false.
                Assert.Contains("NIEPOWODZENIE", log);
                Assert.False(ITM_INSTALL.INSTALLATION_SUCCESSFUL);
            }
            finally
            {
                // This is in finally so the entry is deleted even when an assert fails, leaving no
                // registered console for later tests.
                Registry.LocalMachine.DeleteSubKeyTree(key);
            }
        }

        [Fact]
        public void FailedDownloadIsLoggedAndStopsTheRun()
        {
            Helpers.Select(3, 5);
            // With the server stopped, the downloads through the proxy fail.
            server.Stop();
            // Any question the run asks is answered No; the log must then show that no item was
            // started and that the run failed.
            string log = Run(DialogResult.No);
            Assert.Contains("Nie pobrano.", log);
            Assert.Contains("INSTALACJA NIE POWIODŁA SIĘ", log);
            Assert.DoesNotContain("Instalacja: ", log);
            Assert.False(ITM_INSTALL.INSTALLATION_SUCCESSFUL);
        }
    }
}
