/*
 * Turns the network scanner on by setting Enabled=1 in the NetworkScanner section of
 * config\config.ini under the installation path. Install returns 1 if opening or writing the INI
 * throws, otherwise 0.
 */
using System.Windows.Forms;
using System.IO;
using System.ServiceProcess;

namespace testinstall.Installations.CustomActions
{
    class CustomActionEnableNetworkScannerOnServer : CustomAction
    {
        private string installationPath;
        
        public CustomActionEnableNetworkScannerOnServer(string installationPath)
            : base()
        {
            this.installationPath = installationPath;
            this.Name = "Konfiguracja skanera sieci.";
            this.Description = "Konfiguracja skanera sieci.";
        }

        public override int Install()
        {
            try
            {
                // Path.Combine adds the separator, so installationPath works with or without a
                // trailing backslash. For example, C:\App gives C:\App\config\config.ini.
                string iniPath = Path.Combine(installationPath, @"config\config.ini");
                Bravinex.AdSynchro.IniFile iniFile = new Bravinex.AdSynchro.IniFile(iniPath);
                iniFile.Write("NetworkScanner", "Enabled", "1");
            }
            catch
            {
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
