/*
 * Adds the Helix server address to the semicolon-separated HELIX_ADDRESS value in CONFIG_AGENT
 * and, if requested, runs the embedded insert script against the same database. Both steps use the
 * same SQL-authenticated connection string. A failure in the address step returns 1 at once. In
 * the test-data step, connection and script errors only show message boxes and Install still
 * returns 0; only an error outside those inner handlers gives 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using System.Management;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;

namespace testinstall.Installations.CustomActions
{
    public class CustomActionRestoreITMHelixAdrAndTestData : CustomAction
    {
        private string adress;
        private string database;
        private string sqlLogin;
        private string sqlLoginPassword;
        private string databaseName;
        private bool restoreTestData;

        public CustomActionRestoreITMHelixAdrAndTestData(string adress, string database, string sqlLogin, string sqlLoginPassword, string databaseName, bool restoreTestData = false)
        {
            Name = "Adres serwera Helix.";
            Description = "Przywraca adres serwera Helix do konsoli.";
            this.adress = adress;
            this.database = database;
            this.sqlLogin = sqlLogin;
            this.sqlLoginPassword = sqlLoginPassword;
            this.databaseName = databaseName;
            this.restoreTestData = restoreTestData;
        }

        public override int Install()
        {
            SqlConnection SQLConn = null;
            string connStr = "";
            try
            {
                connStr = string.Format(@"Data Source={0};Initial Catalog={1};User ID={2};Password={3}", this.database, this.databaseName, this.sqlLogin, this.sqlLoginPassword);

                SQLConn = new SqlConnection(connStr);
                SQLConn.Open();

                string SQL = @"SELECT PVALUE FROM CONFIG_AGENT WHERE PNAME='HELIX_ADDRESS'";
                SqlCommand CommQuery = new SqlCommand(SQL, SQLConn);
                // ExecuteScalar yields the first column of the first row. A missing row and a NULL
                // value both become null here, since DBNull fails the as-string cast.
                string result = CommQuery.ExecuteScalar() as string;
                if (result != null)
                {
                    List<string> addrList = result.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    if (!addrList.Contains(this.adress))
                    {
                        addrList.Add(this.adress);
                    }
                    string SQL2 = @"UPDATE CONFIG_AGENT SET PVALUE=@value WHERE PNAME='HELIX_ADDRESS'";
                    SqlCommand CommQuery2 = new SqlCommand(SQL2, SQLConn);
                    CommQuery2.Parameters.AddWithValue("@value", string.Join(";", addrList.ToArray()));
                    CommQuery2.ExecuteNonQuery();
                }
                else
                {
                    // Reached when there is no HELIX_ADDRESS row or its value is NULL. In the NULL
                    // case a second row is inserted beside the existing one.
                    string SQL_2 = @"INSERT INTO config_agent(pname, pvalue) VALUES('HELIX_ADDRESS',@value)";
                    SqlCommand CommQuery_2 = new SqlCommand(SQL_2, SQLConn);
                    CommQuery_2.Parameters.AddWithValue("@value", this.adress ?? "");
                    CommQuery_2.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                if (SQLConn != null && SQLConn.State == System.Data.ConnectionState.Open)
                    SQLConn.Close();
                Console.WriteLine(ex.ToString());

                return 1;
            }

            if (restoreTestData)
            {
                try
                {
                    Server GivenServer = null;
                    try
                    {
                        // The address connection stays open while SMO runs the script over this
                        // separate connection.
                        ServerConnection SVRCon = new ServerConnection(new Microsoft.Data.SqlClient.SqlConnection(connStr));
                        GivenServer = new Server(SVRCon);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }

                    string SQL_script = testinstall.Properties.Resources.insert;
                    // Plain text replacement of SBA-IT by databaseName, so the inserts target the
                    // chosen database.
                    SQL_script = SQL_script.Replace("SBA-IT", databaseName);

                    if (GivenServer != null)
                    {
                        try
                        {
                            // A failure here only shows a message, and Install still returns 0.
                            GivenServer.ConnectionContext.ExecuteNonQuery(SQL_script);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Nie udało się zapidać danych testowych!" + Environment.NewLine + ex.ToString());
                        }
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                    return 1;
                }
            }

            if (SQLConn != null && SQLConn.State == System.Data.ConnectionState.Open)
                SQLConn.Close();
            return 0;
        }

        public override bool Remove()
        {
            return false;
        }

        public override Item.InstalledStatus IsInstalled()
        {
            return Item.InstalledStatus.NotApplicable;
        }
    }
}
