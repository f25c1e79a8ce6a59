/*
 * Turns the features selected in ITM_INSTALL into installation packages, one per selected feature,
 * in the order of AvalibleFeatures. AddItems chooses each package's items by feature id from the
 * shared ITM_INSTALL settings; for the SQL service it also writes INSTALLER_NAME back to
 * ITM_INSTALL. In REMOVE mode, AddRemovable builds the same items and then keeps only the
 * Installation ones. File, Setup and Msi fill in the file name and download path that every
 * downloaded item needs.
 */
using System.Collections.Generic;
using testinstall.Installations.CustomActions;
using testinstall.Usefull;

namespace testinstall.Installations
{
    /// <summary>
    /// Pakiety instalacji utworzone z wyborów zapisanych w ITM_INSTALL.
    /// </summary>
    public static class InstallationPackages
    {
        /// <summary>
        /// Folder instalacji, ten sam, który pokazuje strona końcowa.
        /// </summary>
        public static string InstallationPath
        {
            // The folder is the "IT Manager" subfolder of the path that ProgramFilesx86 returns,
            // and the console, server and agent actions below derive their paths from it.
            get { return Others.ProgramFilesx86() + "\\IT Manager"; }
        }

        public static List<Package> Create()
        {
            var packages = new List<Package>();
            // Unselected features are skipped, so with nothing selected the result is an empty
            // list.
            foreach (ITM_FEATURE feature in ITM_INSTALL.AvalibleFeatures)
            {
                if (!feature.Selected)
                    continue;
                var package = new Package(feature.Name, feature.Description, feature.Id);
                if (ITM_INSTALL.INSTALLATION_MODE == INSTALLATION_MODE.REMOVE)
                    AddRemovable(package);
                else
                    AddItems(package);
                packages.Add(package);
            }
            return packages;
        }

        private static void AddItems(Package package)
        {
            string path = InstallationPath;
            // An id that no case matches leaves the package in the list with no items.
            switch (package.Id)
            {
                case (int)ITM_INSTALL.FeatureName.InstallService:
                    // The SQL Server setup, the database restore and the owner restore run only
                    // when a new server is installed. Otherwise only the two actions below run,
                    // against the existing instance.
                    if (ITM_INSTALL.DB_MODE == DB_MODE.INSTALL)
                    {
                        // An enum value concatenates as its name, so DB_VERSION SQL2012_64 gives
                        // "SQL2012_64.exe"; the next Setup call reads that name.
                        ITM_INSTALL.INSTALLER_NAME = ITM_INSTALL.DB_VERSION + ".exe";
                        package.Items.Add(File(new CustomActionNET35(), ITM_INSTALL.NET35_NAME, ITM_INSTALL.WEB_DIR));
                        package.Items.Add(Setup(ITM_INSTALL.INSTALLER_NAME, SqlParameters(), "Microsoft SQL Server", ITM_INSTALL.WEB_DIR_SQL));
                        package.Items.Add(File(new CustomActionRestoreITMDatabase(ITM_INSTALL.SQL_INSTANCE, ITM_INSTALL.DB_NAME, ITM_INSTALL.BACKUP_NAME), ITM_INSTALL.BACKUP_NAME, ITM_INSTALL.WEB_DIR));
                        package.Items.Add(new CustomActionRestoreITMDBOwner(ITM_INSTALL.SQL_INSTANCE, ITM_INSTALL.SQL_LOGIN, ITM_INSTALL.SQL_PASSWD, ITM_INSTALL.MAIN_DB_NAME, ITM_INSTALL.DB_NAME));
                    }
                    package.Items.Add(new CustomActionRestoreITMHelixAdrAndTestData(ITM_INSTALL.HELIX_ADDRESS, ITM_INSTALL.SQL_INSTANCE, ITM_INSTALL.SQL_LOGIN, ITM_INSTALL.SQL_PASSWD, ITM_INSTALL.DB_NAME, ITM_INSTALL.RESTORE_TEST_DATA));
                    package.Items.Add(new CustomActionRestoreApplicationCode(ITM_INSTALL.SQL_INSTANCE, ITM_INSTALL.SQL_LOGIN, ITM_INSTALL.SQL_PASSWD, ITM_INSTALL.DB_NAME, ITM_INSTALL.CD_KEY));
                    break;
                case (int)ITM_INSTALL.FeatureName.InstallConsole:
                    package.Items.Add(Setup(ITM_INSTALL.VC_REDIST_NAME, ITM_INSTALL.VC_REDIST_PARAMETERS, "Microsoft Visual C++ Redistributable"));
                    package.Items.Add(Msi(ITM_INSTALL.SQLNCLI_NAME, ITM_INSTALL.HELPDESK_PARAMETERS, "Sterownik ODBC"));
                    package.Items.Add(Msi(ITM_INSTALL.CONSOLE_NAME, ITM_INSTALL.CONSOLE_PARAMETERS, "Konsola administracyjna"));
                    package.Items.Add(File(new CustomActionConsoleRestoreSystemACD(ITM_INSTALL.SYSTEM_ACD_NAME, path), ITM_INSTALL.SYSTEM_ACD_NAME, ITM_INSTALL.SYSTEM_ACD_DIR));
                    // Only the DEMO version swaps in the demo console, and only FULL_VIRT writes
                    // the virtual key into the console configuration.
                    if (ITM_INSTALL.INSTALLATION_VERSION == INSTALLATION_VERSION.DEMO)
                        package.Items.Add(File(new CustomActionConsoleDemoReplace(ITM_INSTALL.DEMO_CONSOLE_NAME, path), ITM_INSTALL.DEMO_CONSOLE_NAME, ITM_INSTALL.WEB_DIR_DEMO));
                    if (ITM_INSTALL.INSTALLATION_VERSION == INSTALLATION_VERSION.FULL_VIRT)
                        package.Items.Add(new CustomActionWriteVirtualKeyToConsoleConfig(path));
                    break;
                case (int)ITM_INSTALL.FeatureName.InstallHelix:
                    package.Items.Add(Msi(ITM_INSTALL.SERVER_NAME, ITM_INSTALL.SERVER_PARAMETERS, "Serwer aplikacji"));
                    package.Items.Add(File(new CustomActionUnpackNetworkScannerForServer(path + "\\Server"), ITM_INSTALL.SCANNER_FULL_SERVER, ITM_INSTALL.WEB_DIR));
                    package.Items.Add(new CustomActionEnableNetworkScannerOnServer(path + "\\Server"));
                    break;
                case (int)ITM_INSTALL.FeatureName.InstallNAStd:
                    package.Items.Add(File(new CustomActionITMAgentPackage(path, ITM_INSTALL.AGENT_NAME, ITM_INSTALL.HELIX_ADDRESS), ITM_INSTALL.AGENT_NAME, ITM_INSTALL.WEB_DIR));
                    break;
                case (int)ITM_INSTALL.FeatureName.InstallHelpdesk:
                    package.Items.Add(new CustomActionInstallIIS_CGI_ISSMANAGEMENTCONSOLE(path));
                    package.Items.Add(File(new CustomActionUnpackPHP(ITM_INSTALL.PHP_FOLDER), ITM_INSTALL.PHP_NAME, ITM_INSTALL.WEB_DIR));
                    package.Items.Add(File(new CustomActionUnpackHelpdesk(ITM_INSTALL.HELPDESK_FOLDER), ITM_INSTALL.HELPDESK_NAME, ITM_INSTALL.WEB_DIR));
                    package.Items.Add(new CustomActionPHPAddPermisions(ITM_INSTALL.HELPDESK_FOLDER));
                    package.Items.Add(new CustomActionIISAddPHPHandlerMapping(path));
                    package.Items.Add(new CustomActionISSAddWebsite(ITM_INSTALL.HELPDESK_FOLDER, ITM_INSTALL.SQL_INSTANCE, ITM_INSTALL.DB_NAME, ITM_INSTALL.SQL_LOGIN, ITM_INSTALL.SQL_PASSWD, ITM_INSTALL.HELPDESK_WEBSITE_ADDRESS, ITM_INSTALL.HELPDESK_WEBSITE_NAME));
                    package.Items.Add(new CustomActionRestoreHelpdeskAddress(ITM_INSTALL.HELPDESK_WEBSITE_ADDRESS_FOR_AGENTS, ITM_INSTALL.SQL_INSTANCE, ITM_INSTALL.SQL_LOGIN, ITM_INSTALL.SQL_PASSWD, ITM_INSTALL.DB_NAME));
                    break;
                // Matched as a literal id; it adds the Nmap setup and unpacks the network scanner
                // into the Console subfolder.
                case 5:
                    package.Items.Add(Setup(ITM_INSTALL.NMAP_NAME, ITM_INSTALL.NMAP_PARAETERS, "Nmap"));
                    package.Items.Add(File(new CustomActionUnpackNetworkScanner(path + "\\Console"), ITM_INSTALL.SCANNER_FULL_NAME, ITM_INSTALL.WEB_DIR));
                    break;
            }
        }

        /// <summary>
        /// Usunąć można tylko składniki zainstalowane plikami MSI i setup; każdy jest odnajdywany
        /// w kluczach Uninstall rejestru pod nazwą swojego pliku.
        /// </summary>
        private static void AddRemovable(Package package)
        {
            // The items are built exactly as for installing, so AddItems' side effects, including
            // setting INSTALLER_NAME, still happen before the filter.
            AddItems(package);
            package.Items.RemoveAll(item => !(item is Installation));
            foreach (Item item in package.Items)
            {
                // The registry key is looked up by the file name, for example the MSI or setup
                // name that was set by File.
                item.RegistryKeyName = item.FileName;
                item.CheckIfInstalled = true;
            }
        }

        /// <summary>
        /// FtpPatch is a plain concatenation of webDir and fileName, so webDir must already end
        /// with its separator.
        /// </summary>
        private static T File<T>(T item, string fileName, string webDir) where T : Item
        {
            item.FileName = fileName;
            item.FtpPatch = webDir + fileName;
            return item;
        }

        /// <summary>
        /// Plik setup uruchamiany bezpośrednio z przełącznikami.
        /// </summary>
        private static Installation Setup(string fileName, string arguments, string name, string webDir = null)
        {
            var item = new Installation("", arguments, "", name, name, fileName);
            // Source joins the item's WorkingDirectory and the file name without adding a
            // separator.
            item.Source = item.WorkingDirectory + fileName;
            // A null webDir falls back to ITM_INSTALL.WEB_DIR; only the SQL Server setup passes
            // its own folder.
            return File(item, fileName, webDir ?? ITM_INSTALL.WEB_DIR);
        }

        /// <summary>
        /// Pakiet MSI; argumenty zaczynają się od "/i plik.msi".
        /// </summary>
        private static Installation Msi(string fileName, string arguments, string name)
        {
            return File(new Installation("msiexec", arguments, "", name, name, fileName), fileName, ITM_INSTALL.WEB_DIR);
        }

        /// <summary>
        /// The switches depend on the SQL version and on whether tools are wanted; the 32-bit and
        /// 64-bit editions of 2008 and of 2012 share their switches.
        /// </summary>
        private static string SqlParameters()
        {
            bool tools = ITM_INSTALL.SQL_TOOLS;
            switch (ITM_INSTALL.DB_VERSION)
            {
                case DB_VERSION.SQL2005:
                    return tools ? ITM_INSTALL.SQL2005_WITH_TOOLS_PARAMETERS : ITM_INSTALL.SQL2005_PARAMETERS;
                case DB_VERSION.SQL2008_32:
                case DB_VERSION.SQL2008_64:
                    return tools ? ITM_INSTALL.SQL2008_WITH_TOOLS_PARAMETERS : ITM_INSTALL.SQL2008_PARAMETERS;
                case DB_VERSION.SQL2012_32:
                case DB_VERSION.SQL2012_64:
                    return tools ? ITM_INSTALL.SQL2012_WITH_TOOLS_PARAMETERS : ITM_INSTALL.SQL2012_PARAMETERS;
                default:
                    // 2014 i 2019 przyjmują ten sam wiersz poleceń.
                    return tools ? ITM_INSTALL.SQL2014_WITH_TOOLS_PARAMETERS : ITM_INSTALL.SQL2014_PARAMETERS;
            }
        }
    }
}
