/*
 * Runs script text by writing it to a temporary .vbs or .bat file, launching that file, waiting
 * for it to exit and returning its exit code. Both the renamed script and the original temp file
 * are deleted afterwards. Any failure is printed and reported as exit code 1.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace testinstall.Usefull
{
    class EmbeddedScript
    {

        public static int Run(string content, string arguments = "", bool isBat = false)
        {

            string filename = "";
            string tempFile = Path.GetTempFileName();

            if (!isBat)
            {
                // GetTempFileName has already created an empty .tmp file; the script goes to a
                // matching name with the new extension, e.g. tmpA1.tmp becomes tmpA1.vbs.
                filename = tempFile.Replace(".tmp", ".vbs");
            }
            else
            {
                filename = tempFile.Replace(".tmp", ".bat");
            }

            var process = new Process();
            try
            {
                File.WriteAllText(filename, content);

                var info = new ProcessStartInfo(filename);
                info.Arguments = arguments;
                process.StartInfo = info;
                process.Start();

                process.WaitForExit();


                while (!process.HasExited)
                {
                }

                return process.ExitCode;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // A script that itself exits with 1 looks the same as a failure here.
                return 1;
            }
            finally
            {
                File.Delete(filename);
                File.Delete(tempFile);
                process.Dispose();
            }
        }
    }
}
