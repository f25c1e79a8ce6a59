using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using Xunit;
using SqlServerStandIn;
using testinstall.Installations.CustomActions;
using testinstall.UserControls;
using testinstall.Usefull;

namespace testinstall.Tests
{
    /// <summary>
    /// The database custom actions and the connection test against the SQL Server stand-in,
    /// started with the installer's own create script.
    /// </summary>
    public class SqlServerTests : IDisposable
    {
        /// <summary>
        /// The same password is given to the server's login and to every action and connection
        /// string.
        /// </summary>
        private const string Password = "Secret-1";
        private readonly SqlServer server;
        private readonly string instance;

        public SqlServerTests()
        {
            // The dictionary gives the SBA_USER login this password; the data goes to a fresh
            // random folder under the temp path.
            server = new SqlServer(0, "ITM", new Dictionary<string, string> { { "SBA_USER", Password } },
                Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), 0);
            // The create script must return an empty result before Start. After Start, server.Port
            // supplies the port for the instance string.
            Assert.Empty(server.RunScript(Properties.Resources.create));
            server.Start();
            // SQL Server data source form "host,port".
            instance = "localhost," + server.Port;
        }

        public void Dispose()
        {
            server.Stop();
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row, or null when the query returns
        /// no rows.
        /// </summary>
        private object Query(string sql)
        {
            using (var connection = new SqlConnection(string.Format("Data Source={0};Initial Catalog=SBA-IT;User ID=SBA_USER;Password={1}", instance, Password)))
            {
                connection.Open();
                return new SqlCommand(sql, connection).ExecuteScalar();
            }
        }

        private int HelixAddress(string address)
        {
            return new CustomActionRestoreITMHelixAdrAndTestData(address, instance, "SBA_USER", Password, "SBA-IT").Install();
        }

        [Fact]
        public void HelixAddressIsInsertedThenAppendedOnce()
        {
            Assert.Equal(0, HelixAddress("10.0.0.1"));
            Assert.Equal("10.0.0.1", Query("SELECT PVALUE FROM CONFIG_AGENT WHERE PNAME='HELIX_ADDRESS'"));
            Assert.Equal(0, HelixAddress("server-2"));
            Assert.Equal(0, HelixAddress("10.0.0.1"));
            Assert.Equal("10.0.0.1;server-2", Query("SELECT PVALUE FROM CONFIG_AGENT WHERE PNAME='HELIX_ADDRESS'"));
            Assert.Equal(1, new CustomActionRestoreITMHelixAdrAndTestData("x", instance, "SBA_USER", "wrong", "SBA-IT").Install());
        }

        [Fact]
        public void HelpdeskAddressAndIconAreWrittenOnce()
        {
            var action = new CustomActionRestoreHelpdeskAddress("helpdesk:8080", instance, "SBA_USER", Password, "SBA-IT");
            // Install runs twice and both calls must return 0. A COUNT of 2 means one row each for
            // HELPDESK_IP and HELPDESK_CREATEICON, with no duplicates from the second call.
            Assert.Equal(0, action.Install());
            Assert.Equal(0, action.Install());
            Assert.Equal("helpdesk:8080", Query("SELECT PVALUE FROM CONFIG_AGENT WHERE PNAME='HELPDESK_IP'"));
            Assert.Equal("1", Query("SELECT PVALUE FROM CONFIG_AGENT WHERE PNAME='HELPDESK_CREATEICON'"));
            // Convert.ToInt64 accepts whatever integer type COUNT(*) comes back as.
            Assert.Equal(2L, Convert.ToInt64(Query("SELECT COUNT(*) FROM CONFIG_AGENT")));
        }

        [Fact]
        public void ApplicationCodeFillsOnlyAnEmptyCode()
        {
            Assert.Equal(0, new CustomActionRestoreApplicationCode(instance, "SBA_USER", Password, "SBA-IT", "CODE-1").Install());
            // The second call succeeds but must not replace CODE-1 once a code is stored.
            Assert.Equal(0, new CustomActionRestoreApplicationCode(instance, "SBA_USER", Password, "SBA-IT", "CODE-2").Install());
            Assert.Equal("CODE-1", Query("SELECT KOD_APLIKACJI FROM KONFIGURACJA"));
        }

        [Fact]
        public void RestoreAndOwnerReportAServerTheyCannotReach()
        {
            using (Helpers.AnswerMessageBoxes(DialogResult.OK))
            {
                // Port 1 on loopback serves as a server that can't be reached; both actions must
                // return 1 while message boxes are answered OK.
                Assert.Equal(1, new CustomActionRestoreITMDatabase("127.0.0.1,1", "SBA-IT", "SBA-IT.bak").Install());
                Assert.Equal(1, new CustomActionRestoreITMDBOwner("127.0.0.1,1", "SBA_USER", Password, "dbo", "SBA-IT").Install());
            }
        }

        [Fact]
        public void ConnectionTestSucceedsAndFailsOnAWrongPassword()
        {
            // The control is used without a form, linked to a FlowControl with no owner.
            var chooser = new UserControlDBInstancess();
            chooser.Ini(new FlowControl(null));
            // The choice below publishes this box to DB_NAME, which the wizard tests read.
            Helpers.Field<TextBox>(chooser, "txtDatabaseName").Text = "SBA-IT";
            // Adding the instance as a connection puts it in listBox1, and selecting index 0
            // chooses it for the test.
            Helpers.Field<TextBox>(chooser, "txtNewConnection").Text = instance;
            Helpers.Field<Button>(chooser, "btnAddConnection").PerformClick();
            Helpers.Field<ListBox>(chooser, "listBox1").SelectedIndex = 0;
            Helpers.Field<TextBox>(chooser, "txtLogin").Text = "SBA_USER";
            var password = Helpers.Field<TextBox>(chooser, "txtPasswd");
            var info = Helpers.Field<Label>(chooser, "labelInfo");
            using (Helpers.AnswerMessageBoxes(DialogResult.OK))
            {
                // The same chooser is tested twice; only the password changes, and labelInfo must
                // show the matching message each time.
                password.Text = Password;
                Assert.True(chooser.TestConnection());
                Assert.Equal("Połączenie z bazą danych jest poprawne.", info.Text);
                password.Text = "wrong";
                Assert.False(chooser.TestConnection());
                Assert.Equal("Nie można się połączyć z bazą danych.", info.Text);
            }
        }
    }
}
