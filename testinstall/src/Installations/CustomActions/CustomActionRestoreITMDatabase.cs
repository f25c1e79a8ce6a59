/*
 * Restores the application database from a bundled backup through SMO, with a script-based
 * fallback. Install makes up to three attempts. Each attempt starts the SQL Server Browser, copies
 * the backup into the server's backup directory, and restores it over any database of the same
 * name. If that throws, RestoreDB creates the database from the embedded create script instead. An
 * attempt succeeds when either path completes; a failed attempt is followed by a 2 second pause.
 */
using System;
using System.IO;
using System.Diagnostics;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using System.Management;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using System.Threading;

namespace testinstall.Installations.CustomActions
{
    public class CustomActionRestoreITMDatabase : CustomAction
    {
        private string serverName;
        private string databaseName;
        private string databaseBackup;

        public CustomActionRestoreITMDatabase(string serverName, string databaseName, string databaseBackup, bool integratedSecurity=false)
            : base()
        {
            Name = "Baza danych ITM";
            Description = "Przywraca bazę danych niezbędnom do działania ITM";
            this.serverName = serverName;
            this.databaseName = databaseName;
            this.databaseBackup = databaseBackup;
        }

        public override int Install()
        {
            // The loop runs at most three times and sleeps after every failure, so three failures
            // add about 6 seconds of waiting.
            int retry = 3;
            int result = 1;
            while (retry > 0)
            {
                // Reset on each pass so a failure from an earlier attempt does not carry over.
                result = 0;
                try
                {
                    Process process = new Process();
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    startInfo.UseShellExecute = false;
                    startInfo.FileName = "cmd.exe";
                    // net start returns once the browser service is running, so the restore waits
                    // for it.
                    startInfo.Arguments = "/C net start sqlbrowser"; /*przywanie bazy danych nie działa, jeżeli zatrzymana jest usługa Sql Server Browser*/
                    process.StartInfo = startInfo;
                    process.Start();
                    // The exit code is not checked, so a service that is already running, or that
                    // cannot start, does not stop the restore.
                    process.WaitForExit();
                    process.Dispose();

                    Server dbServer = new Server(serverName);
                    // BackupDirectory is a path on the server machine, so the copy only lands
                    // there when that path is reachable from this machine, as with a local
                    // instance. The device is then named by file name only, which the server
                    // resolves against that same default backup folder.
                    string backupFolder = dbServer.BackupDirectory;
                    File.Copy(WorkingDirectory + databaseBackup, backupFolder + @"\" + databaseBackup, true);
                    Restore restore = new Restore();
                    restore.Database = databaseName;
                    restore.Action = RestoreActionType.Database;
                    restore.Devices.AddDevice(databaseBackup, DeviceType.File);
                    restore.PercentCompleteNotification = 10;
                    // An existing database with the same name is overwritten.
                    restore.ReplaceDatabase = true;
                    // The backup's logical files are moved into the instance's Data folder. The
                    // physical names stay SBA-IT.mdf and SBA-IT.ldf whatever databaseName is.
                    restore.RelocateFiles.Add(new RelocateFile("SBA-IT2007_Data", dbServer.InstallDataDirectory + "\\Data\\SBA-IT.mdf"));
                    restore.RelocateFiles.Add(new RelocateFile("SBA-IT2007_Log", dbServer.InstallDataDirectory + "\\Data\\SBA-IT.ldf"));
                    restore.SqlRestore(dbServer);
                }
                catch 
                {
                    result = 1;
                    try
                    {
                        // result becomes 0 only if RestoreDB returns without throwing.
                        RestoreDB();
                        result = 0;
                    }
                    catch { }
                }
                if (result == 0)
                {
                    break;
                }
                else
                {
                    Thread.Sleep(2000);
                }
                retry--;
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
            return Item.InstalledStatus.NotApplicable;
        }

        /// <summary>
        /// Fallback that creates the database from the embedded create script using Windows
        /// authentication. The insert script is only written to debug.txt in the temp folder and is
        /// never executed.
        /// </summary>
        public void RestoreDB()
        {
            string connectionString = "";
            string SQL_script = testinstall.Properties.Resources.create;
            string SQL_script2 = testinstall.Properties.Resources.insert;


            // This is a plain text replacement, so it also renames SBA-IT where it appears inside
            // longer identifiers.
            SQL_script = SQL_script.Replace("SBA-IT", databaseName);
            SQL_script2 = SQL_script2.Replace("SBA-IT", databaseName);
            File.WriteAllText(Path.Combine(Path.GetTempPath(), "debug.txt"), SQL_script2);
            // Uses Windows authentication with no catalog named, so the script runs in the login's
            // default database unless it switches database itself.
            connectionString = string.Format(@"Data Source={0};Integrated Security=SSPI;User Instance=False;", serverName);

            SqlConnection SQLConn = null;
            try
            {
                SQLConn = new SqlConnection(connectionString);
                SQLConn.Open();
            }
            catch (Exception ex)
            {
                // The error is shown before it is rethrown, so each failed fallback attempt raises
                // its own message box, up to three in all.
                MessageBox.Show(ex.ToString());
                // Install's catch counts this as a failed attempt.
                throw;
            }

            try
            {
                if (SQLConn.State == ConnectionState.Open)
                {
                    Server GivenServer = null;
                    // SMO gets its own Microsoft.Data.SqlClient connection built from the same
                    // string; the System.Data connection above only confirms that the server is
                    // reachable.
                    ServerConnection SVRCon = new ServerConnection(new Microsoft.Data.SqlClient.SqlConnection(connectionString));
                    GivenServer = new Server(SVRCon);

                    if (GivenServer != null)
                    {
                        // SMO's ExecuteNonQuery splits the script on GO separators, so a
                        // multi-batch script runs in one call.
                        GivenServer.ConnectionContext.ExecuteNonQuery(SQL_script);

                        MessageBox.Show("Proces przywracania bazy danych zakończył się pomyślnie.", "Przwracanie bazy danych", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            finally
            {
                SQLConn.Dispose();
            }
        }
    }
}
