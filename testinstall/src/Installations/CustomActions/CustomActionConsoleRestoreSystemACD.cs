/*
 * Copies a console configuration file from the item's working directory into the installation's
 * Console folder as system.acd, replacing any copy already there. Install returns 0 when the copy
 * succeeds. A failed copy throws, and MainInstallator catches that and turns it into result code
 * 1000.
 */
using System;
using System.Data.SqlClient;
using System.Windows;

using System.IO;

namespace testinstall.Installations.CustomActions
{
    public class CustomActionConsoleRestoreSystemACD : CustomAction
    {
        private string fileName;
        private string installationPath;

        public CustomActionConsoleRestoreSystemACD(string fileName, string installationPath)
            : base("", "")
        {
            this.installationPath = installationPath;
            this.fileName = fileName;
            Name = "Konfiguracja konsoli";
            Description = "Przywracanie pliku konfiguracji";
        }

        public override int Install()
        {
            string destination = installationPath + @"\Console\system.acd";


            // Overwrite is true, so a rerun replaces the existing destination file instead of
            // throwing.
            System.IO.File.Copy(WorkingDirectory + fileName, destination, true);

            return 0;
        }

        public override bool Remove()
        {
            return false;
        }

        public override bool FileExist()
        {
            if (System.IO.File.Exists(WorkingDirectory + FileName)) return true;
            else return false;
        }

        public override Item.InstalledStatus IsInstalled()
        {
            return Item.InstalledStatus.NotApplicable;
        }
    }
}
