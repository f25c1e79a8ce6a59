/*
 * Static helpers that report this assembly's version, find the 32-bit Program Files folder, and
 * stop or start an external service and processes. The Helix helpers run net stop or net start
 * HelixSvr in a hidden cmd window without waiting for it. All three Try methods swallow every
 * exception, so callers get no signal of success or failure.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace testinstall.Usefull
{
    class Others {
        public static string ShowAssemblyVersion()
        {
            //get assembly version from this current assembly 
            var assembly = typeof(Form1).Assembly;

            //get the assembly name object from this assembly object 
            var name = assembly.GetName();

            //get the version object from the assembly name object 
            var version = name.Version;

            //return the value 
            return version.ToString();
        }

        public static string ProgramFilesx86()
        {
            string programFiles = "";
            // A 64-bit process (8-byte pointers) or a 32-bit process on 64-bit Windows
            // (PROCESSOR_ARCHITEW6432 set) needs ProgramFiles(x86); otherwise plain ProgramFiles
            // is already the 32-bit folder.
            if (8 == System.IntPtr.Size || (!string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                programFiles = System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }
            else
            {
                programFiles = System.Environment.GetEnvironmentVariable("ProgramFiles");
            }

            // Falls back to the special-folder path when the variable came back empty or unset.
            if (string.IsNullOrEmpty(programFiles))
            {
                programFiles = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }
            return programFiles;
        }

        public static void TryStopHelix()
        {
            try
            {
                System.Diagnostics.Process startHelix = new System.Diagnostics.Process();
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                startInfo.FileName = "cmd.exe";
                startInfo.Arguments = "/C net stop HelixSvr";
                startHelix.StartInfo = startInfo;
                // Start does not wait, so the service may still be stopping when this returns.
                startHelix.Start();
            }
            catch
            {

            }
        }

        public static void TryStopScanners()
        {
            try
            {
                string schedulerName = "Bravinex.NetworkScanner.Scheduler";
                string guiName = "Bravinex.NetworkScanner.GUI";

                // FirstOrDefault yields null when no process has that name, and the ?. calls then
                // skip Kill; only the first match of each name is killed.
                Process schedulerProc = Process.GetProcessesByName(schedulerName).FirstOrDefault();
                Process guiProc = Process.GetProcessesByName(guiName).FirstOrDefault();

                schedulerProc?.Kill();
                guiProc?.Kill();


            }
            catch
            {

            }
        }

        public static void TryStartHelix()
        {
            try
            {
                System.Diagnostics.Process startHelix = new System.Diagnostics.Process();
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                startInfo.FileName = "cmd.exe";
                startInfo.Arguments = "/C net start HelixSvr";
                startHelix.StartInfo = startInfo;
                // As in TryStopHelix, this returns without waiting, so the service may not be
                // running yet.
                startHelix.Start();
            }
            catch
            {

            }
        }
    }
}
