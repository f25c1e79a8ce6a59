/*
 * Replaces the console executable under the installation path with a bundled time-limited build,
 * then stamps the current key into the console's INI file. The copy must succeed before the key is
 * written. Remove and IsInstalled do nothing, so the swap is neither undone nor detected.
 */
using System;
using System.IO;
using System.Management;
using System.Windows.Forms;
using System.ServiceProcess;

namespace testinstall.Installations.CustomActions
{
    class CustomActionConsoleDemoReplace : CustomAction
    {
        private string fileName;
        private string installationPath;

        public CustomActionConsoleDemoReplace(string fileName, string installationPath)
            : base()
        {
            this.installationPath = installationPath;
            this.fileName = fileName;
            this.Name = "Wersja czasowa konsoli";
            this.Description = "Przygotowywanie wersji czasowej konsoli";
        }

        public override int Install()
        {
            // Paths are built by plain concatenation. For example, C:\ITM gives
            // C:\ITM\Console\config.ini and C:\ITM\Console\ITmanager.exe.
            string iniPath = installationPath + @"\Console\config.ini";
            string newFile = installationPath + @"\Console\ITmanager.exe";
            // Overwrites any existing ITmanager.exe. A copy failure is not caught here, so it
            // propagates to the caller instead of becoming a return code.
            File.Copy(WorkingDirectory + fileName, newFile, true);
            //W PLIKU NALEZY UZUPEŁNIĆ AKTUALNYM KCL
            try
            {
                Bravinex.AdSynchro.IniFile iniFile = new Bravinex.AdSynchro.IniFile(iniPath);
                // Any failure opening or writing the INI is swallowed, so Install returns 0
                // whenever the copy succeeded, even if the key was not written.
                iniFile.Write("Global", "KCL", testinstall.ITM_INSTALL.CD_KEY);
            }
            catch { }

            return 0;
        }

        public override bool Remove()
        {
            return false;
        }

        public override bool FileExist()
        {
            return File.Exists(WorkingDirectory + FileName);
        }

        public override Item.InstalledStatus IsInstalled()
        {
            return Item.InstalledStatus.NotApplicable;
        }
    }
}
