/*
 * Writes a license code into the application's database over SQL Server authentication. Install
 * opens a connection built from the stored server, catalog, login and password, then runs a
 * parameterized UPDATE on KONFIGURACJA. It closes the connection on both the success path and the
 * error path. Errors are written to the console and return 1.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Windows;

namespace testinstall.Installations.CustomActions
{
    public class CustomActionRestoreApplicationCode : CustomAction
    {
        string database;
        string sqlLogin;
        string sqlLoginPassword;
        string databaseName;
        private readonly string licenseCode;

        public CustomActionRestoreApplicationCode(string database, string sqlLogin, string sqlLoginPassword, string databaseName, string licenseCode)
            : base("", "")
        {
            Name = "Kod licencyjny.";
            Description = "Przywraca kod licencyjny.";
            this.database = database;
            this.sqlLogin = sqlLogin;
            this.sqlLoginPassword = sqlLoginPassword;
            this.databaseName = databaseName;
            this.licenseCode = licenseCode;
        }

        public override int Install()
        {
            SqlConnection sqlConnection = null;

            try
            {
                sqlConnection = new SqlConnection(string.Format(@"Data Source={0};Initial Catalog={1};User ID={2};Password={3}", database, databaseName, sqlLogin, sqlLoginPassword));
                sqlConnection.Open();

                // Only rows whose KOD_APLIKACJI is null or empty are changed. An existing code is
                // therefore never overwritten, and a rerun changes nothing once a code is set.
                string query = "UPDATE KONFIGURACJA SET KOD_APLIKACJI=@licenseCode WHERE (KOD_APLIKACJI is null or KOD_APLIKACJI = '')";
                SqlCommand sqlCommand = new SqlCommand(query, sqlConnection);
                // A null licenseCode is stored as an empty string, which the WHERE clause still
                // treats as unset on the next run.
                sqlCommand.Parameters.AddWithValue("@licenseCode", licenseCode ?? string.Empty);
                sqlCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                if (sqlConnection != null && sqlConnection.State == System.Data.ConnectionState.Open)
                    sqlConnection.Close();

                Console.WriteLine(e.ToString());
                return 1;
            }

            if (sqlConnection != null && sqlConnection.State == System.Data.ConnectionState.Open)
                sqlConnection.Close();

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
