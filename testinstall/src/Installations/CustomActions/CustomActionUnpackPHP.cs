/*
 * Extracts the bundled PHP zip into Destination only when a folder named after the archive,
 * without .zip, is not already there. An extraction error is shown in a message box and Install
 * returns 1.
 */
using System;
using System.Windows.Forms;
using System.IO;
using testinstall.Usefull;

namespace testinstall.Installations.CustomActions
{
    public class CustomActionUnpackPHP : CustomAction
    {
        string Destination;

        public CustomActionUnpackPHP(string Destination = "")
            : base()
        {
            Name = "PHP";
            Description = "PHP";
            this.Destination = Destination;
        }

        public override int Install()
        {
            int exitCode = 0;
            if (IsInstalled() == Item.InstalledStatus.No)
            {
                try
                {
                    string exePath = WorkingDirectory + FileName;

                    // Extraction goes to Destination itself, so the check below only matches if
                    // the archive holds a top-level folder of that name.
                    ArchiveManager.UnZipFiles(exePath, Destination, "", false, false);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString()); return 1; ;
                }
            }
            return exitCode;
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
            // Example: FileName php-7.0.26.zip with Destination C:\PHP checks C:\PHP\php-7.0.26.
            // Replace removes every .zip occurrence, not only a trailing one.
            string extractFolderName = FileName.Replace(".zip", "");
            if (Directory.Exists(Destination + @"\" + extractFolderName))
                return Item.InstalledStatus.Yes;

            return Item.InstalledStatus.No;
        }
    }
}
