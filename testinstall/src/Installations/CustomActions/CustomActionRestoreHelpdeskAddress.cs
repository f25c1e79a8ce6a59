/*
 * Stores the Helpdesk server address in the CONFIG_AGENT table and sets HELPDESK_CREATEICON to 1,
 * connecting with SQL authentication. Each setting is an update-then-insert: the UPDATE runs
 * first, and an INSERT follows only when no row matched. On any exception the connection is
 * closed, the error is written to the console, and Install returns 1; otherwise it returns 0.
 */
using System;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using System.Management;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;

namespace testinstall.Installations.CustomActions
{
    public class CustomActionRestoreHelpdeskAddress : CustomAction
     {
        private string adress;
        /// <summary>
        /// Used as the SQL Server Data Source. The catalog comes from databaseName.
        /// </summary>
        private string database;
        private string sqlLogin;
        private string sqlLoginPassword;
        private string databaseName;
        private bool restoreTestData;

         public CustomActionRestoreHelpdeskAddress(string adress, string database, string sqlLogin, string sqlLoginPassword, string databaseName)
         {
             Name = "Adres serwera Helpdesk.";
             Description = "Przywraca adres serwera Helpdesk do konsoli.";
             this.adress = adress;
             this.database = database;
             this.sqlLogin = sqlLogin;
             this.sqlLoginPassword = sqlLoginPassword;
             this.databaseName = databaseName;
         }

         public override int Install()
         {
             SqlConnection SQLConn = null;
             try
             {
                 // Built from the server, catalog, login and password fields, for example Data
                 // Source=SRV\SQLEXPRESS;Initial Catalog=ITM;User ID=itm;Password=secret.
                 string connStr = string.Format(@"Data Source={0};Initial Catalog={1};User ID={2};Password={3}", this.database, this.databaseName, this.sqlLogin, this.sqlLoginPassword);

                 SQLConn = new SqlConnection(connStr);
                 SQLConn.Open();

                 string SQL = @"UPDATE CONFIG_AGENT SET PVALUE=@value WHERE PNAME='HELPDESK_IP'";
                 SqlCommand CommQuery = new SqlCommand(SQL, SQLConn);
                 CommQuery.Parameters.AddWithValue("@value", this.adress ?? "");
                 // ExecuteNonQuery returns the number of rows changed, and 0 means no HELPDESK_IP
                 // row exists yet. If several rows match, all are updated and no insert follows. A
                 // null address is stored as an empty string.
                 int rowsupdated = CommQuery.ExecuteNonQuery();
                 if (rowsupdated == 0)
                 {
                     string SQL2 = @"INSERT INTO config_agent(pname, pvalue) VALUES('HELPDESK_IP',@value)";
                     SqlCommand CommQuery2 = new SqlCommand(SQL2, SQLConn);
                     CommQuery2.Parameters.AddWithValue("@value", this.adress ?? "");
                     CommQuery2.ExecuteNonQuery();
                 }

                 // The value is the constant 1, so this statement needs no parameter.
                 string SQL_2 = string.Format(@"UPDATE CONFIG_AGENT SET PVALUE='{0}' WHERE PNAME='HELPDESK_CREATEICON'", "1");
                 SqlCommand Comm = new SqlCommand(SQL_2, SQLConn);
                 int rowsupdated_2 = Comm.ExecuteNonQuery();
                 if (rowsupdated_2 == 0)
                 {
                     string SQL2_2 = string.Format(@"INSERT INTO config_agent(pname, pvalue) VALUES('HELPDESK_CREATEICON','{0}')", "1");
                     SqlCommand CommQuery2_2 = new SqlCommand(SQL2_2, SQLConn);
                     CommQuery2_2.ExecuteNonQuery();
                 }



             }
             catch (Exception ex)
             {
                 // The connection is not in a using block, so it is closed explicitly here and
                 // again on the success path. If Open itself failed, the state is not Open and
                 // nothing is closed.
                 if (SQLConn != null && SQLConn.State == System.Data.ConnectionState.Open)
                     SQLConn.Close();
                 Console.WriteLine(ex.ToString());

                 return 1;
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
