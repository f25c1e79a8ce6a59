using System.Diagnostics;

namespace RunCheckFrameworks
{
    class Program
    {
        static void Main(string[] args)
        {
            var check = new Process();
            check.StartInfo.FileName = "ITManager.exe";
            // The runas verb asks Windows to start the program elevated, which may show a consent
            // prompt.
            check.StartInfo.Verb = "runas";
            check.StartInfo.CreateNoWindow = true;
            check.Start();
            // Main returns only after the launched program exits.
            check.WaitForExit();
        }
    }
}
