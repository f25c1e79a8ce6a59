/*
 * Extracts the bundled Helpdesk archive from the working directory into Destination, unless that
 * folder already exists. The folder's existence alone counts as installed, so an empty or partial
 * folder also skips extraction. An extraction error is shown in a message box and Install returns
 * 1.
 */
using System;
using System.Windows.Forms;
using System.IO;
using testinstall.Usefull;

namespace testinstall.Installations.CustomActions
{
    public class CustomActionUnpackHelpdesk : CustomAction
    {
        string Destination;

        /// <summary>
        /// With the default empty Destination, Directory.Exists returns false, so extraction always
        /// runs and UnZipFiles receives an empty target.
        /// </summary>
        public CustomActionUnpackHelpdesk(string Destination = "")
            : base()
        {
            Name = "Helpdesk";
            Description = "Helpdesk";
            this.Destination = Destination;
        }

        public override int Install()
        {
            int result = 0;
            if (IsInstalled() == Item.InstalledStatus.No)
            {
                try
                {
                    string exePath = WorkingDirectory + FileName;

                    ArchiveManager.UnZipFiles(exePath, Destination, "", false, false);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString()); return 1; ;
                }
            }
            return result;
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
            if (Directory.Exists(Destination))
                return Item.InstalledStatus.Yes;

            return Item.InstalledStatus.No;
        }
    }
}
