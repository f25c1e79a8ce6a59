/*
 * Works through SMO, opening the server by name only, so it connects with the Windows identity of
 * the running process. The field named database holds the server name, MainDbName and databaseName
 * name databases, and the login name and password come from the constructor. The new user is
 * created in databaseName.
 */
using System;
using System.IO;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using System.Management;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace testinstall.Installations.CustomActions
{
    public class CustomActionRestoreITMDBOwner : CustomAction
    {
        private string database;
        private string sqlLogin;
        private string sqlLoginPassword;
        private string MainDbName;
        private string databaseName;

        public CustomActionRestoreITMDBOwner(string database, string sqlLogin, string sqlLoginPassword, string MainDbName, string databaseName)
            : base()
        {
            Name = "Użytkownika bazy danych.";
            Description = "Przywraca użytkonika do bazy danych";
            this.database = database;
            this.sqlLogin = sqlLogin;
            this.sqlLoginPassword = sqlLoginPassword;
            this.MainDbName = MainDbName;
            this.databaseName = databaseName;
        }

        /// <summary>
        /// Recreates the SQL login and makes it db_owner of databaseName. Install returns 1 when a
        /// step fails.
        /// </summary>
        public override int Install()
        {
            int result = 0;
            try
            {
                Server dbServer = new Server(this.database);
                Login login = dbServer.Logins[this.sqlLogin];
                if (login != null)
                {
                    try
                    {
                        // A failed drop, for example while the login still has sessions, is
                        // ignored. Create below then fails on the existing name and Install
                        // returns 1.
                        login.Drop();
                    }
                    catch (Exception e)  { }
                }
                login = new Login(dbServer, this.sqlLogin);
                // With password policy off, Create accepts the given password regardless of the
                // server's complexity rules.
                login.PasswordPolicyEnforced = false;
                login.LoginType = LoginType.SqlLogin;
                login.Create(this.sqlLoginPassword);

                DatabaseMapping databaseMapping = new DatabaseMapping(login.Name, MainDbName, login.Name);

                Database database = dbServer.Databases[this.databaseName];
                // If a user of that name already exists in the database, as can happen after
                // restoring a backup, Create throws and Install returns 1.
                User userSBAIT = new User(database, login.Name);
                userSBAIT.Login = this.sqlLogin;
                userSBAIT.Create();
                userSBAIT.AddToRole("db_owner");

            }
            catch (Exception ex)
            {
                result = 1;
            }
            return result;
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
