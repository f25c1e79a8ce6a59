/*
 * Enables IIS with CGI and the IIS Management Console by running DISM once through cmd.exe.
 * Install delegates to SetupIIS and returns DISM's exit code, turning any exception into a message
 * box and 1. Install does not check whether the features are already enabled, so DISM runs on
 * every call.
 */
using System;
using System.IO;
using System.Management;
using System.Diagnostics;
using System.Windows.Forms;

namespace testinstall.Installations.CustomActions
{
    class CustomActionInstallIIS_CGI_ISSMANAGEMENTCONSOLE : CustomAction
    {
        private string installationPath;

        public CustomActionInstallIIS_CGI_ISSMANAGEMENTCONSOLE(string installationPath)
            : base()
        {
            this.installationPath = installationPath;
            this.Name = "IIS, CGI, IIS Management Console";
            this.Description = "Instalacja IIS, CGI i IIS Management Console";
        }

        public override int Install()
        {
            int exitCode;
            try
            {
                exitCode = SetupIIS();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString()); 
                return 1; 
            }
            // A nonzero DISM code is passed straight through, so callers can see values other than
            // 0 and 1. For example, DISM returns 3010 when a restart is pending.
            return exitCode;
        }

        public override bool Remove()
        {
            return false;
        }

        public override Item.InstalledStatus IsInstalled()
        {
            return Item.InstalledStatus.NotApplicable; 
        }

        /// <summary>
        /// Enables the listed Windows features with DISM in one call, blocks until DISM exits and
        /// returns its exit code.
        /// </summary>
        public static int SetupIIS()
        {
            string[] features = new string[] {
                "IIS-ApplicationDevelopment",
                "IIS-CommonHttpFeatures",
                "IIS-DefaultDocument",
                "IIS-ISAPIExtensions",
                "IIS-ISAPIFilter",
                "IIS-ManagementConsole",
                "IIS-NetFxExtensibility",
                "IIS-RequestFiltering",
                "IIS-Security",
                "IIS-StaticContent",
                "IIS-WebServer",
                "IIS-WebServerRole",
                "IIS-CGI"
            };

            // /Online targets the running Windows and /norestart keeps DISM from rebooting. Each
            // feature is appended as its own switch, giving for example ...
            // /FeatureName:IIS-ApplicationDevelopment /FeatureName:IIS-CommonHttpFeatures.
            string arguments = "/norestart /Online /Enable-Feature";
            foreach (string feature in features)
            {
                arguments += string.Format(" /FeatureName:{0}", feature);
            }

            Console.WriteLine("Please wait...");
            Process process = new Process();
            // With UseShellExecute on, output is not captured; DISM shows its progress in a
            // visible console window instead.
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                UseShellExecute = true,
                RedirectStandardOutput = false,
                RedirectStandardError = false
            };
            startInfo.Arguments = " " + arguments;
            startInfo.WindowStyle = ProcessWindowStyle.Normal;
            startInfo.ErrorDialog = true;
            startInfo.FileName = "cmd.exe";

            // System32 is tried first. For a 32-bit process on 64-bit Windows, that path is
            // redirected to SysWOW64 by the file system.
            if (File.Exists(@"C:\Windows\System32\dism.exe"))
            {
                startInfo.Arguments = "/C \"" + @"C:\Windows\System32\dism.exe " + startInfo.Arguments;
                startInfo.WorkingDirectory = @"C:\Windows\System32\";
            }
            else if (File.Exists(@"C:\Windows\SysWOW64\dism.exe"))
            {
                startInfo.Arguments = "/C \"" + @"C:\Windows\SysWOW64\dism.exe " + startInfo.Arguments;
                startInfo.WorkingDirectory = @"C:\Windows\SysWOW64\";
            }

            process.StartInfo = startInfo;
            process.Start();
            // Blocks the calling thread until DISM finishes, which can take minutes while the
            // features are installed.
            process.WaitForExit();
            // ExitCode is read before Dispose, because it can no longer be read once the process
            // object is released.
            int exitCode = process.ExitCode;
            process.Dispose();

            return exitCode;
        }
    }
}
