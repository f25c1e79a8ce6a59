/*
 * Runs an external installer or uninstaller as a child process and reports whether the product is
 * installed. Install starts Source with Arguments from WorkingDirectory using the runas verb,
 * waits for it and returns its exit code. Remove gets an uninstall string from
 * RegistryHelper.GetUnintallString using RegistryKeyName and runs it under cmd with /qb appended.
 * IsInstalled asks RegistryHelper only when CheckIfInstalled is set, which the constructor clears.
 * FileExist looks for FileName directly under WorkingDirectory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Contexts;
using testinstall.Usefull;

namespace testinstall.Installations
{
    class Installation : Item
    {
        public string Source { get; set; }
        public string Arguments { get; set; }


        public Installation(string Source, string Arguments,string WorkingDirectory = "", string Name = "", string Description = "", string FileName = "")
        {
            this.Source = Source;
            this.Arguments = Arguments;
            // An empty argument keeps Item's default folder.
            if (WorkingDirectory != "")
                this.WorkingDirectory = WorkingDirectory;
            this.Name = Name;
            this.Description = Description;
            this.FileName = FileName;
            CheckIfInstalled = false;

        }
        public override int Install()
        {
            Process process = new Process();
            // -1 is only a placeholder: once the process exits, ExitCode always overwrites it, and
            // a failed Start throws before it is returned.
            int result = -1;

            process.StartInfo.WorkingDirectory = WorkingDirectory;

            process.StartInfo.FileName = Source;
            // An empty Arguments leaves StartInfo.Arguments at its default.
            if (Arguments != String.Empty)
            {
                process.StartInfo.Arguments = Arguments;
            }
            // runas asks Windows for elevation; it only applies when UseShellExecute is true,
            // which is the .NET Framework default.
            process.StartInfo.Verb = "runas";

            process.Start();
            process.WaitForExit();
            result = process.ExitCode;

            Console.WriteLine("PROCES ZWROCIL KOD " + result);
            process.Dispose();
            // Both branches return the exit code unchanged: 0 means success, and any other code
            // goes to the caller as the error.
            if (result != 0)
                return result; //ERROR
            else
                return result; // OK
        }

        public override bool FileExist()
        {
            // Plain concatenation relies on WorkingDirectory ending with a separator, e.g. the
            // default temp folder plus "setup.exe".
            if (File.Exists(WorkingDirectory + FileName))
                return true;
            else return false;
        }

        public override bool Remove()
        {
            try
            {
                var unstString = RegistryHelper.GetUnintallString("", RegistryKeyName);

                // A null or empty uninstall string means there is nothing to remove, so it returns
                // false without starting a process.
                if (String.IsNullOrEmpty(unstString))
                    return false;

                Process process = new Process();

                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                int result = -1;
                process.StartInfo.FileName = "cmd";
                // /C makes cmd exit after running the uninstall command.
                process.StartInfo.Arguments = "/C " + unstString + " /qb";
                process.StartInfo.Verb = "runas";

                process.Start();
                process.WaitForExit();
                result = process.ExitCode;

                Console.WriteLine("PROCES ZWROCIL KOD " + result);
                process.Dispose();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
            // true means the command ran; its exit code is only printed.
            return true;
        }

        public bool DownloadOrUpdate()
        {

            return true;
        }

        public override InstalledStatus IsInstalled()
        {

            // With CheckIfInstalled false, as the constructor sets it, the registry is never
            // consulted.
            if (!CheckIfInstalled)
            {
                return InstalledStatus.NotApplicable;
            }
            else
            {
                if (RegistryHelper.IsAppInstalled("", RegistryKeyName))
                {
                    return InstalledStatus.Yes;
                }               
                else
                    return InstalledStatus.No;
            }           
        }

    }
}
