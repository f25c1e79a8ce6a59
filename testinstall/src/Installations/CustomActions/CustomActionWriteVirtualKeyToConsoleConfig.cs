/*
 * Switches the console's key mode to virtual by writing HaspMode=Virtual into the Global section
 * of Console\config.ini under the installation path.
 */
using System;
using System.Data.SqlClient;
using System.Windows;
using Bravinex.AdSynchro;
using System.IO;

namespace testinstall.Installations.CustomActions
{
    public class CustomActionWriteVirtualKeyToConsoleConfig : CustomAction
    {
        string installationPath;

        public CustomActionWriteVirtualKeyToConsoleConfig(string installationPath )
            : base("", "")
        {
            this.installationPath = installationPath;
            Name = "Konfiguracja klucza wirtualnego.";
            Description = "Konfiguracja klucza wirtualnego.";
        }

        public override int Install()
        {
            // change parameter to: HaspMode = Virtual
       
            try
            {
                // Path.Combine inserts the separator, so installationPath may end with or without
                // a backslash.
                string configPath = Path.Combine(installationPath, "Console\\config.ini");

                IniFile iniFile = new IniFile(configPath);
                iniFile.Write("Global", "HaspMode", "Virtual");
               

            }
            catch
            {
                // Any exception returns 1 with no message or log, and MainInstallator then reports
                // the non-zero code.
                return 1;
            }

            return 0;
        }

        public override bool Remove()
        {
            return false;
        }

        public override Item.InstalledStatus IsInstalled()
        {
            return Item.InstalledStatus.NotApplicable;
        }
    }
}
