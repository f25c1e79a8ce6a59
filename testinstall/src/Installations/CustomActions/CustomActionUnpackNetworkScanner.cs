/*
 * Stops running network scanners, then extracts the bundled scanner archive into a NetworkScanner
 * subfolder of Destination. IsInstalled always reports No and Install does not consult it, so each
 * call stops the scanners and extracts again.
 */
using System;
using System.Windows.Forms;
using System.IO;
using testinstall.Usefull;
using System.ServiceProcess;

namespace testinstall.Installations.CustomActions
{
    public class CustomActionUnpackNetworkScanner : CustomAction
    {
        string Destination;

        public CustomActionUnpackNetworkScanner(string Destination = "")
            : base()
        {
            Name = "Skaner sieci";
            Description = "Skaner sieci";
            this.Destination = Destination;
        }

        public override int Install()
        {
            int exitCode = 0;
			// Runs before extraction, since a scanner that is still running could hold its files
			// open and block overwriting them.
			Others.TryStopScanners();
            try
            {
                string exePath = WorkingDirectory + FileName;
                // For example, C:\ITM gives C:\ITM\NetworkScanner. With an empty Destination the
                // target is a relative NetworkScanner folder.
                ArchiveManager.UnZipFiles(exePath, Path.Combine(Destination, "NetworkScanner"), "", false, false);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString()); return 1; ;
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
            return Item.InstalledStatus.No;
        }
    }
}
