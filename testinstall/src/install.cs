/*
 * Holds the installer's settings as mutable static state: file names, command-line argument
 * strings for SQL Server setup and the MSI packages, database and website defaults, and the
 * selectable feature list. The argument properties are rebuilt on every read from SQL_INSTANCE and
 * DB_NAME, so those fields must be set before the strings are read. The static constructor runs
 * once before first use, fills the feature list and replaces both Helix addresses with the local
 * IP.
 */
using Bravinex.AdSynchro;
using Microsoft.SqlServer.Management.Common;
using Microsoft.Web.Administration;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace testinstall
{
    public static class ITM_INSTALL
    {
        /// <summary>
        /// The match is exact and case-sensitive, so this is false with the default "PL" and also
        /// with "en".
        /// </summary>
        public static bool LANG_IS_EN { get => ITM_INSTALL.LANG == "EN"; }

        /// <summary>
        /// Ids of the AvalibleFeatures entries.
        /// </summary>
        public enum FeatureName
        {
            /// <summary>
            /// Values 0 to 4 equal the Id of the features added at the same positions in the static
            /// constructor; the sixth entry, Id 5, has no member here.
            /// </summary>
            InstallService = 0,
            InstallConsole = 1,
            InstallHelix = 2,
            InstallNAStd = 3,
            InstallHelpdesk = 4
        }

        /// <summary>
        /// Runs the .NET 3.5 setup in quiet mode with no reboot.
        /// </summary>
        public static String NET35_PARAMETERS = "/q /norestart";
     
      
        public static bool INSTALLATION_SUCCESSFUL = false;

    
        public static bool SQL_TOOLS = true;

        /// <summary>
        /// These are bare file names with no folder; CONSOLE_NAME, SERVER_NAME, SQLNCLI_NAME and
        /// NMAP_NAME are also placed into the argument strings below.
        /// </summary>
        public static string AGENT_NAME = "itm-agent.msi", SERVER_NAME = "itm-server.msi", CONSOLE_NAME = "itm-console.msi", VC_REDIST_NAME = "vc_redist.x64.exe", NMAP_NAME = "nmap-6.47-setup.exe", BACKUP_NAME = "itm.bak", NET35_NAME = "dotNetFx35setup.exe", INSTALLER_NAME = "", DEMO_CONSOLE_NAME = "", SQLNCLI_NAME = "msodbcsql.msi", PHP_NAME = "php-7.4.5.zip", HELPDESK_NAME = "itm.zip", SCANNER_FULL_NAME = "NetworkScanner-Console.zip", SCANNER_FULL_SERVER = "NetworkScanner-Server.zip";

        /// <summary>
        /// Uses the newer setup syntax: /qs shows progress only, /FEATURES=SQL installs just the
        /// database engine, and /SECURITYMODE=SQL enables SQL logins. The service runs as NETWORK
        /// SERVICE with TCP and named pipes on. The string differs from the 2012 one only by
        /// /SkipInstallerRunCheck.
        /// </summary>
        public static string SQL2014_PARAMETERS
        {
            get
            {
                return string.Format(
                    // Specifies that a SQL Server should be installed
                    "/qs /ACTION=Install /FEATURES=SQL /SECURITYMODE=SQL /SAPWD=\"<SQL_PASSWORD>\" "
                + "/INSTANCENAME={0} "
                + "/SQLSVCACCOUNT=\"NT AUTHORITY\\NETWORK SERVICE\" "
                + "/ASSYSADMINACCOUNTS=\"BUILTIN\\ADMINISTRATORS\" "
                + "/ADDCURRENTUSERASSQLADMIN "
                + "/BROWSERSVCSTARTUPTYPE=Automatic "
                + "/TCPENABLED=1 /NPENABLED=1 "
                + "/IAcceptSQLServerLicenseTerms "
                + "/SkipInstallerRunCheck", SQL_INSTANCE_NAME);
            }
        }

        public static string SQL2012_PARAMETERS
        {
            get
            {
                return string.Format(
                    // Specifies that a SQL Server should be installed
                    "/qs /ACTION=Install /FEATURES=SQL /SECURITYMODE=SQL /SAPWD=\"<SQL_PASSWORD>\" "
                + "/INSTANCENAME={0} "
                + "/SQLSVCACCOUNT=\"NT AUTHORITY\\NETWORK SERVICE\" "
                + "/ASSYSADMINACCOUNTS=\"BUILTIN\\ADMINISTRATORS\" "
                + "/ADDCURRENTUSERASSQLADMIN "
                + "/BROWSERSVCSTARTUPTYPE=Automatic "
                + "/TCPENABLED=1 /NPENABLED=1 "
                + "/IAcceptSQLServerLicenseTerms", SQL_INSTANCE_NAME);
            }
        }

        public static string SQL2005_PARAMETERS
        {
            get { return String.Format("/qb INSTANCENAME={0} ADDLOCAL=All SAPWD=<SQL_PASSWORD> DISABLENETWORKPROTOCOLS=0 SECURITYMODE=SQL SQLAUTOSTART=1", SQL_INSTANCE_NAME); }
        }

        public static string SQL2008_PARAMETERS
        {
            get
            {
                // Has the same switches as the 2012 form, except that ADDCURRENTUSERASSQLADMIN
                // takes an explicit =True.
                return String.Format(
                    // Specifies that a SQL Server should be installed
                    "/qs /ACTION=Install /FEATURES=SQL /SECURITYMODE=SQL /SAPWD=\"<SQL_PASSWORD>\" "
                + "/INSTANCENAME={0} "
                + "/SQLSVCACCOUNT=\"NT AUTHORITY\\NETWORK SERVICE\" "
                + "/ASSYSADMINACCOUNTS=\"BUILTIN\\ADMINISTRATORS\" "
                + "/ADDCURRENTUSERASSQLADMIN=True "
                + "/BROWSERSVCSTARTUPTYPE=Automatic "
                + "/TCPENABLED=1 /NPENABLED=1 "
                + "/IAcceptSQLServerLicenseTerms", SQL_INSTANCE_NAME
                );
            }
        }

        /// <summary>
        /// Yields the same string as SQL2005_PARAMETERS; ADDLOCAL=All already selects every
        /// component.
        /// </summary>
        public static string SQL2005_WITH_TOOLS_PARAMETERS
        {
            get { return String.Format("/qb INSTANCENAME={0} ADDLOCAL=All SAPWD=<SQL_PASSWORD> DISABLENETWORKPROTOCOLS=0 SECURITYMODE=SQL SQLAUTOSTART=1", SQL_INSTANCE_NAME); }

        }

        /// <summary>
        /// The WITH_TOOLS variants add SSMS to /FEATURES, so Management Studio is installed beside
        /// the engine.
        /// </summary>
        public static string SQL2008_WITH_TOOLS_PARAMETERS
        {
            get
            {
                return String.Format(
                    // Specifies that a SQL Server should be installed
                    "/qs /ACTION=Install /FEATURES=SQL,SSMS /SECURITYMODE=SQL /SAPWD=\"<SQL_PASSWORD>\" "
               + "/INSTANCENAME={0} "
               + "/SQLSVCACCOUNT=\"NT AUTHORITY\\NETWORK SERVICE\" "
               + "/ASSYSADMINACCOUNTS=\"BUILTIN\\ADMINISTRATORS\" /ADDCURRENTUSERASSQLADMIN=True "
               + "/BROWSERSVCSTARTUPTYPE=Automatic /TCPENABLED=1 /NPENABLED=1 "
               + "/IAcceptSQLServerLicenseTerms", SQL_INSTANCE_NAME
               );
            }
        }

        public static string SQL2012_WITH_TOOLS_PARAMETERS
        {
            get
            {
                return String.Format(
                    // Specifies that a SQL Server should be installed
                    "/qs /ACTION=Install /FEATURES=SQL,SSMS /SECURITYMODE=SQL /SAPWD=\"<SQL_PASSWORD>\" "
               + "/INSTANCENAME={0} "
               + "/SQLSVCACCOUNT=\"NT AUTHORITY\\NETWORK SERVICE\" "
               + "/ASSYSADMINACCOUNTS=\"BUILTIN\\ADMINISTRATORS\" "
               + "/ADDCURRENTUSERASSQLADMIN "
               + "/BROWSERSVCSTARTUPTYPE=Automatic "
               + "/TCPENABLED=1 /NPENABLED=1 "
               + "/IAcceptSQLServerLicenseTerms", SQL_INSTANCE_NAME
               );
            }
        }

        public static string SQL2014_WITH_TOOLS_PARAMETERS
        {
            get
            {
                return String.Format(
                    // Specifies that a SQL Server should be installed
                    "/qs /ACTION=INSTALL /FEATURES=SQL,SSMS /SECURITYMODE=SQL /SAPWD=\"<SQL_PASSWORD>\" "
               + "/INSTANCENAME={0} "
               + "/SQLSVCACCOUNT=\"NT AUTHORITY\\NETWORK SERVICE\" "
               + "/ASSYSADMINACCOUNTS=\"BUILTIN\\ADMINISTRATORS\" "
               + "/ADDCURRENTUSERASSQLADMIN "
               + "/BROWSERSVCSTARTUPTYPE=Automatic "
               + "/TCPENABLED=1 /NPENABLED=1 "
               + "/IAcceptSQLServerLicenseTerms "
               + "/SkipInstallerRunCheck", SQL_INSTANCE_NAME
               );
            }
        }
        public static string CONSOLE_PARAMETERS
        {
            get { return string.Format("/i {0} /qb ODBC_INSTANCE={1} ODBC_DATABASE={2}", CONSOLE_NAME, SQL_INSTANCE, DB_NAME); }
        }

        public static string VC_REDIST_PARAMETERS
        {
            // string.Format with no arguments returns the format text unchanged.
            get { return string.Format(
                "/passive /norestart"
                ); }
        }

        public static string SERVER_PARAMETERS
        {
            get { return string.Format("/i {0} /qb ODBC_INSTANCE={1} ODBC_DATABASE={2}", SERVER_NAME, SQL_INSTANCE, DB_NAME); }
        }

        public static string HELPDESK_PARAMETERS
        {
            // Installs the SQLNCLI_NAME package, not HELPDESK_NAME, silently with /qn, and accepts
            // its license terms through two properties.
            get { return string.Format("/i {0} /qn IACCEPTSQLNCLILICENSETERMS=YES IACCEPTMSODBCSQLLICENSETERMS=YES", SQLNCLI_NAME); }
        }

        public static string NMAP_PARAETERS
        {
            // The string starts with the setup file name itself, followed by /S for a silent run.
            get { return string.Format("{0} /S", NMAP_NAME); }
        }

        public static string SQL_INSTANCE_NAME { get { return SQL_INSTANCE.Substring(SQL_INSTANCE.LastIndexOf('\\') + 1); } }

        /// <summary>
        /// HELPDESK_WEBSITE_ADDRESS uses the IIS binding form IP:port:host, so "*:80:" binds all
        /// addresses on port 80 with no host name.
        /// </summary>
        public static string HELPDESK_WEBSITE_NAME = "ITManager Helpdesk Website", HELPDESK_WEBSITE_ADDRESS = "*:80:", HELPDESK_WEBSITE_ADDRESS_FOR_AGENTS = "", HELPDESK_FOLDER = @"C:\inetpub\wwwroot\itm", PHP_FOLDER = @"C:\PHP";

        public static bool RESTORE_TEST_DATA = false;

        public static string HELIX_ADDRESS = "192.168.1.1";
        public static string HELIX_ADDRESS_FOR_SERVER = "";

        public static class Proxy
        {
            public static ProxyMode Mode { get; set; } = ProxyMode.Default;
            public static string Address { get; set; } = "127.0.0.1";
        }

        /// <summary>
        /// Uses server\instance form, the same as SQL_INSTANCE's initial value; the argument
        /// strings read SQL_INSTANCE, not this field.
        /// </summary>
        public static string DATABASE_DEFAULT = "127.0.0.1\\ITM";

        public static string SQL_INSTANCE = "127.0.0.1\\ITM", LANG = "PL", SQL_LOGIN = "SBA_USER", SQL_PASSWD = "<SQL_PASSWORD>", MAIN_DB_NAME = "dbo", DB_NAME = "SBA-IT";

        public static string SYSTEM_ACD_NAME = @"system.acd";

        /// <summary>
        /// Each base location ends with a slash, so a file name can be appended directly.
        /// </summary>
        public static string WEB_DIR = @"http://files.example/download/itm/",
                             WEB_DIR_DEMO = @"http://files.example/download/itm/nk/",
                             WEB_DIR_SQL = @"http://files.example/download/itm/SQL/",
                             SYSTEM_ACD_DIR = @"http://cpm.example/download/";

        /// <summary>
        /// The field shares its type's name, and C# resolves DB_VERSION.SQL2005 in the initializer
        /// to the enum member; the same holds for the next three fields.
        /// </summary>
        public static DB_VERSION DB_VERSION = DB_VERSION.SQL2005;

        public static DB_MODE DB_MODE = DB_MODE.INSTALL;

        public static INSTALLATION_MODE INSTALLATION_MODE = INSTALLATION_MODE.INSTALL;

        public static INSTALLATION_VERSION INSTALLATION_VERSION = INSTALLATION_VERSION.FULL;

        public static bool IS_HASPS_NET = false;
        public static string HASPS_NET_ADDRESS = "";

        public static string CD_KEY = "", VIRTUAL_CD_KEY = "";

        /// <summary>
        /// The field initializer runs before the static constructor body, so the list exists before
        /// any Add.
        /// </summary>
        public static List<ITM_FEATURE> AvalibleFeatures = new List<ITM_FEATURE>();
        /// <summary>
        /// Runs once, before the first access to any ITM_INSTALL member. Features are added with
        /// Ids 0 to 5 in list order, so each Id equals its index; only the Helpdesk server entry,
        /// Id 4, starts unselected.
        /// </summary>
        static ITM_INSTALL()
        {
            AvalibleFeatures.Add(new ITM_FEATURE("Baza danych Microsoft SQL Server", true, 0,
                "Dostępne opcje:\r\n> Wybór istniejącej bazy pozwala na utomatyczną konfigurację serwera oraz konsoli\r\n" +
                "> Instalacja nowej bazy danych lub jej instancji oraz niezbędna konfiguracja.\r\n\r\n" +
                "Microsoft SQL Server (MS SQL) to system zarządzania bazą danych, wspierany i rozpowszechniany przez korporację Microsoft."
                ));
            AvalibleFeatures.Add(new ITM_FEATURE("Konsola administracyjna", true, 1,"Umożliwia zarządzanie ITM przy pomocy interfejsu graficznego."));
            AvalibleFeatures.Add(new ITM_FEATURE("Serwer aplikacji", true, 2,
                "Serwer ITM umożliwia komunikację pomiędzy elementami systemu:\r\n" +
                "> Konsola Administracyjna\r\n" +
                "> Baza danych MSSQL\r\n" +
                "> Instancje agenta"
                ));
            AvalibleFeatures.Add(new ITM_FEATURE("Agent - generowanie paczki", true, 3,
                "Wygenerowana paczka agenta do instalacji na komputerach klientach. Agent umożliwia komunikację pomiędzy serwerem a zarządzanymi przez niego komputerami."
                ));
            AvalibleFeatures.Add(new ITM_FEATURE("Serwer Helpdesk", false, 4, "Serwer pomocy IT Manager."));
            AvalibleFeatures.Add(new ITM_FEATURE("Skaner sieci", true, 5, "Program wykrywający urządzenia i ruch w sieci."));

            // Overwrites the field initializers, so code outside this class sees the local IP for
            // both addresses rather than 192.168.1.1.
            HELIX_ADDRESS_FOR_SERVER = Usefull.LocalIP.Get();
            HELIX_ADDRESS = Usefull.LocalIP.Get();
        }
    }

    /// <summary>
    /// Selected and Installed are public fields that callers change directly; Installed starts
    /// false on every new instance.
    /// </summary>
    public class ITM_FEATURE
    {

        public bool Selected;
        public string Name;
        public string Description;
        public bool Installed;

        /// <summary>
        /// The parameters share the fields' names, so this. is needed to tell them apart; id goes
        /// to the Id property.
        /// </summary>
        public ITM_FEATURE(string Name, bool Selected, int id, string Description = "")
        {
            this.Id = id;
            this.Selected = Selected;
            this.Name = Name;
            this.Description = Description;
            this.Installed = false;
        }

        public int Id
        {
            get;
            set;
        }
    }
}
