/*
 * Lets the user pick the SQL Server instance for the installer and writes the choice into the
 * static ITM_INSTALL settings. On load, or when either refresh control is clicked, instances are
 * listed on a BackgroundWorker and shown in listBox1; the user can also type a server name in by
 * hand. Picking a row records the instance and database name, looks up the host's IP and turns on
 * the wizard's next tab through flowControl. The test connection action builds a connection string
 * and colours the info panel by the result, and Validating copies the IP, database name and
 * credentials into ITM_INSTALL.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Smo.Agent;
using testinstall.Properties;
using testinstall.Usefull;

namespace testinstall.UserControls
{
    public partial class UserControlDBInstancess : UserControl
    {
        /// <summary>
        /// Wizard navigation object: Enter sets its previous and next tabs, and a list selection
        /// turns on the next tab. Ini has to run before either event fires, because both handlers
        /// use this field without a null check.
        /// </summary>
        public FlowControl flowControl;
        
        public void Ini(FlowControl flowControl)
        {
            this.flowControl = flowControl;
        }
        
        /// <summary>
        /// Kept in step with listBox1.Items: DisplayData and btnAddConnection_Click add one entry
        /// here for every list item they add, so listBox1.SelectedIndex indexes this list directly.
        /// </summary>
        List<FoundInstance> foundInstances = new List<FoundInstance>();
        /// <summary>
        /// Full server\instance name of the current row; it stays empty until a row is picked, and
        /// the test and restore handlers check for that.
        /// </summary>
        string selectedServerName = "";

        /// <summary>
        /// Record behind one list row: DisplayData sets serverName to server\instance and fills in
        /// version, while a hand-added row sets serverName only.
        /// </summary>
        private class FoundInstance
        {
            public string serverName { get; set; }
            public string version { get; set; }
            public string ipAddress { get; set; }
            public bool? Tested { get; set; }
            public FoundInstance()
            {
                serverName = "";
                version = "";
            }
        } 

        /// <summary>
        /// The add button stays disabled until txtNewConnection has text, and the info panel starts
        /// in its no instance chosen state.
        /// </summary>
        public UserControlDBInstancess()
        {
            InitializeComponent();
            btnAddConnection.Enabled = false;
            InfoNotChecked();
        }

        /// <summary>
        /// Metoda zwracająca instancje MS SQL serwera wraz z nazwą i wersją serwera.
        /// </summary>
        /// <returns></returns>
        public DataTable GetInstances()
        {
            // GetDataSources queries the network and can take seconds, so callers run this on a
            // BackgroundWorker. foundInstances is cleared with the list box in DisplayData.
            SqlDataSourceEnumerator instance = SqlDataSourceEnumerator.Instance;
            // The returned table has the columns ServerName, InstanceName, IsClustered and
            // Version, which DisplayData reads by position as 0, 1 and 3.
            return instance.GetDataSources();
        }

        /// <summary>
        /// Reset to false by every selection change and set to true at the start of every
        /// TestConnection call, whether or not the connection opens.
        /// </summary>
        private bool connectionTested = false;

        /// <summary>
        /// Rebuilds the list from the enumerator table. For example, a row with ServerName "SRV1"
        /// and InstanceName "SQLEXPRESS" shows as "SRV1\SQLEXPRESS", while a default instance (its
        /// InstanceName is empty or DBNull, which both give "") adds no row.
        /// </summary>
        void DisplayData(DataTable table)
        {
            listBox1.Items.Clear();
            foundInstances.Clear();

            foreach (DataRow row in table.Rows)
            {
                string istSer = "";
                string serName = "";
                string istName = "";
                string Vers = "";

                if (table.Columns[0] != null)
                    serName = row[table.Columns[0]].ToString();

                if (table.Columns[1] != null)
                    istName = row[table.Columns[1]].ToString();

                if (table.Columns[3] != null)   // < wersja 
                    Vers = row[table.Columns[3]].ToString();

                // Only two placeholders are used, so the list text is server\instance; the version
                // is kept in FoundInstance instead.
                istSer = string.Format("{0}\\{1}", serName, istName, Vers);
                // An empty instance name adds nothing to either collection, which keeps the two in
                // step.
                if (istName == "")
                { }
                else
                {
                    foundInstances.Add(new FoundInstance() { serverName = serName + "\\" + istName, version = Vers });
                    listBox1.Items.Add(istSer);
                }
                
            }
        }

        /// <summary>
        /// The DesignMode guard keeps the network scan out of the designer. Putting DB_NAME into
        /// the text box fires txtDatabaseName_TextChanged, which writes the same value back.
        /// </summary>
        private void UserControlDBInstancess_Load(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                panel1.UseWaitCursor = true;
                listBox1.Items.Clear();
                txtDatabaseName.Text = ITM_INSTALL.DB_NAME;
                
                BackgroundWorker bw = new BackgroundWorker();
                DataTable dt = null;
                // DoWork runs on a pool thread and only sets the captured dt; it touches no
                // controls.
                bw.DoWork += (sender1, args) => 
                {
                    dt = GetInstances();
                    
                };
                // RunWorkerCompleted runs on the UI thread, so it can change controls. If
                // GetInstances threw, dt is still null and the list stays empty.
                bw.RunWorkerCompleted += (sender1, args) =>
                {    
                    panel1.UseWaitCursor = false;
                    // With an index of -1, listBox1_SelectedIndexChanged only clears
                    // connectionTested and leaves the other state as it was.
                    listBox1.SelectedIndex = -1;
                    if (dt != null)
                       DisplayData(dt);
                };
                bw.RunWorkerAsync();
                
            }
        }

        /// <summary>
        /// Runs each time the control gets focus and works out the wizard route from the selected
        /// features. For example, with Helix chosen and NAStd not, next is Helix; with none of the
        /// three tested combinations, next is Installation.
        /// </summary>
        private void UserControlDBInstancess_Enter(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                InfoNotChecked();
                if ((ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallHelix].Selected ||
                     ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallService].Selected) &&
                    !ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallNAStd].Selected)
                {
                    this.flowControl.nextTab = FlowControl.Tab.Helix;
                }
                else if ((ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallConsole].Selected ||
                          ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallHelpdesk].Selected) &&
                         ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallHelix].Selected &&
                         ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallNAStd].Selected)
                    this.flowControl.nextTab = FlowControl.Tab.Helix;
                else
                {
                    this.flowControl.nextTab = FlowControl.Tab.Installation;
                }
                // DBExists is the default previous tab, and Service keeps it. Otherwise the first
                // matching feature in the chain below wins.
                this.flowControl.prevTab = FlowControl.Tab.DBExists;
                if (ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallService].Selected)
                {
                }
                else if (ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallConsole].Selected)
                    this.flowControl.prevTab = FlowControl.Tab.ConsoleVersion;
                else if (ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallHelpdesk].Selected)
                    this.flowControl.prevTab = FlowControl.Tab.Packages;
                else if (ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallHelix].Selected &&
                         ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallNAStd].Selected)
                    this.flowControl.prevTab = FlowControl.Tab.Helix;
                else if (ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallNAStd].Selected)
                    this.flowControl.prevTab = FlowControl.Tab.Packages;
                // Overrides the chain above. For example, with only Helpdesk and NAStd chosen, the
                // chain gives Packages and this changes it to Helpdesk.
                if (ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallHelpdesk].Selected &&
                    ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallNAStd].Selected &&
                    !ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallService].Selected &&
                    !ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallConsole].Selected)
                    this.flowControl.prevTab = FlowControl.Tab.Helpdesk;
                // With NAStd as the only chosen feature, the chain gives Packages and this changes
                // it to Helpdesk.
                if (ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallNAStd].Selected &&
                    !ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallService].Selected &&
                    !ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallConsole].Selected &&
                    !ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallHelpdesk].Selected &&
                    !ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallHelix].Selected)
                    this.flowControl.prevTab = FlowControl.Tab.Helpdesk;
                
                this.flowControl.prevTabActive = true;
                // Next stays disabled on each entry, even if a row is still selected, until a
                // selection change turns it on again.
                this.flowControl.nextTabActive = false;
                this.flowControl.Update();
                ITM_INSTALL.DB_MODE = DB_MODE.CUSTOM;
            }
        }



        /// <summary>
        /// A new row makes the earlier test result stale, so the panel goes back to its untested
        /// state.
        /// </summary>
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            connectionTested = false;
            if (listBox1.SelectedIndex >= 0)
            {
                InfoNotTested();
                selectedServerName = foundInstances[listBox1.SelectedIndex].serverName;

                if (listBox1.SelectedIndex != -1)
                    flowControl.nextTabActive = true;
                else
                    flowControl.nextTabActive = false;

                flowControl.Update();

                // aktualizacja adresu serwera SQL
                lblCurrentDatabase.Text = selectedServerName;
                // Publishes the chosen instance and the current database name to the install
                // settings straight away, without waiting for a connection test.
                ITM_INSTALL.SQL_INSTANCE = selectedServerName;
                ITM_INSTALL.DB_NAME = txtDatabaseName.Text;

                // rozwiąż nazwę komputera do IP
                string serverN = "";
                // Keeps only the host part: "SRV1\SQLEXPRESS" gives "SRV1", and a name without a
                // backslash is used whole.
                if (selectedServerName.IndexOf('\\') != -1)
                    serverN = selectedServerName.Substring(0, selectedServerName.IndexOf('\\'));
                else
                    serverN = selectedServerName;

                try
                {
                    // The DNS lookup runs on the UI thread, and only the first returned address is
                    // shown. On any failure "?" is shown instead, and Validating later copies that
                    // label text into HELIX_ADDRESS_FOR_SERVER.
                    IPHostEntry IPHost = Dns.GetHostEntry(serverN);
                    lblLocalIP.Text = IPHost.AddressList[0].ToString();
                }
                catch
                {
                    lblLocalIP.Text = "?";
                }
            }
        }

        private void buttonCheckConnection_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(selectedServerName))
                TestConnection();
        }

        /// <summary>
        /// Returns true only when Open succeeds, and sets the info panel to match. With Windows
        /// auth, server "SRV1\SQLEXPRESS" and database "ITM", the string is "Data
        /// Source=SRV1\SQLEXPRESS;Initial Catalog=ITM;Integrated Security=SSPI;User
        /// Instance=False;". The catalog part is left out when the text box is empty.
        /// </summary>
        public bool TestConnection()
        {
            connectionTested = true;

            string login = txtLogin.Text;
            string passwd = txtPasswd.Text;
            string serverName = selectedServerName;
            string conn = "";
            string DBinitCatalog = "";

            if (txtDatabaseName.Text != "")
                DBinitCatalog = "Initial Catalog=" + txtDatabaseName.Text + ";";

            if (chkIntegratedSecurity.Checked)
            {
                conn = string.Format(@"Data Source={0};{1}Integrated Security=SSPI;User Instance=False;", serverName, DBinitCatalog);
            }
            else
            {
                // The catalog is ITM_INSTALL.DB_NAME, which txtDatabaseName_TextChanged keeps equal
                // to the text box.
                conn = new SqlConnectionStringBuilder { DataSource = serverName, InitialCatalog = ITM_INSTALL.DB_NAME, UserID = login, Password = passwd }.ConnectionString;
            }

            // The finally block runs on both paths. The success message and Close happen only when
            // the connection actually opened, so on failure the user sees just the exception text.
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(conn);
                myConnection.Open();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                InfoFailed();
                return false;
            }
            finally
            {
                if (myConnection != null && myConnection.State == ConnectionState.Open)
                {
                    MessageBox.Show("Sukces, udane połączenie z bazą danych.");
                    myConnection.Close();
                }
            }
            InfoSuccess();
            return true;
        }

       /// <summary>
       /// The four Info methods always set labelInfo text and panelInfo colour as a pair: blue for
       /// no instance, yellow for picked but untested, orange-red for a failed test and green for a
       /// passed one.
       /// </summary>
       private void InfoNotChecked()
        {
            labelInfo.Text = "Nie wybrano instancji serwera SQL.";
            panelInfo.BackColor = Color.LightBlue;
        }

        private void InfoNotTested()
        {
            labelInfo.Text = "Nie przetestowano połączenia!";
            panelInfo.BackColor = Color.LightYellow;
        }

        private void InfoFailed()
        {
            labelInfo.Text = "Nie można się połączyć z bazą danych.";
            panelInfo.BackColor = Color.OrangeRed;
        }

        private void InfoSuccess()
        {
            labelInfo.Text = "Połączenie z bazą danych jest poprawne.";
            panelInfo.BackColor = Color.LightGreen;
        }

        /// <summary>
        /// Adds the list item and its FoundInstance together so the indexes still match. The new
        /// row is not selected, and a name already in the list is added again as a second row.
        /// </summary>
        private void btnAddConnection_Click(object sender, EventArgs e)
        {
            if (txtNewConnection.Text != null && txtNewConnection.Text != "")
            {
                listBox1.Items.Add(txtNewConnection.Text);
                foundInstances.Add(new FoundInstance() { serverName = txtNewConnection.Text });
            }
        }

        private void txtNewConnection_TextChanged(object sender, EventArgs e)
        {
            if (txtNewConnection.Text != null && txtNewConnection.Text != "")
                btnAddConnection.Enabled = true;
            else
                btnAddConnection.Enabled = false;
        }

        /// <summary>
        /// Same background scan as Load, without resetting the database name text box.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // podswietlenie komponentów które laduja sie w tle
            panel1.UseWaitCursor = true;

            // robienie rzeczy w tle:
            BackgroundWorker bw = new BackgroundWorker();
            DataTable dt = null;
            bw.DoWork += (sender1, args) =>
            {
                dt = GetInstances();

            };
            bw.RunWorkerCompleted += (sender1, args) =>
            {
                panel1.UseWaitCursor = false;
                listBox1.SelectedIndex = -1;
                if (dt != null)
                    DisplayData(dt);
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// The dialog is modal, so Dispose runs only after the user closes it.
        /// </summary>
        private void buttonRestoreDBRemotly_Click(object sender, EventArgs e)
        {
            // okno do przywracania bazy, obsługa xcopa (kopiowanie katalogu z wgraną baza)
            FormRestoreDBRemotly frmDB = new FormRestoreDBRemotly();
            frmDB.ShowDialog();
            frmDB.Dispose();
        }

        /// <summary>
        /// Copies the fields when focus leaves the control. With no row picked, lblLocalIP still
        /// holds whatever text it had before.
        /// </summary>
        private void UserControlDBInstancess_Validating(object sender, CancelEventArgs e)
        {
            // przekazanie do install.cs i zapisanie w rejestrze
            ITM_INSTALL.HELIX_ADDRESS_FOR_SERVER = lblLocalIP.Text;
            ITM_INSTALL.DB_NAME = txtDatabaseName.Text;
            ITM_INSTALL.SQL_LOGIN = txtLogin.Text;
            ITM_INSTALL.SQL_PASSWD = txtPasswd.Text;
        }

        /// <summary>
        /// Keeps DB_NAME in step with every keystroke; the SQL login branch of TestConnection reads
        /// it from here.
        /// </summary>
        private void txtDatabaseName_TextChanged(object sender, EventArgs e)
        {
            ITM_INSTALL.DB_NAME = txtDatabaseName.Text;
        }

        private void labelInfo_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Metoda executeBatchNonQuery służy do wykonania skryptu SQL podzielonego na wsady separatorem GO.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="conn"></param>
        void ExecuteBatchNonQuery(string sql, SqlConnection conn)
        {
            // Runs a script in batches split by GO lines. conn has to be closed on entry because
            // Open is called here, and the finally block closes it again. Lines are split on both
            // \n and \r with empty entries dropped, so CRLF text works; a line that trims and
            // upper-cases to "GO" runs the text gathered since the last GO.
            string cmd = string.Empty;
            SqlCommand StoreProceduresSql = new SqlCommand(string.Empty, conn);
            conn.Open();
            sql += "\nGO"; // make sure last batch is executed.
            try
            {
                foreach (string line in sql.Split(new string[2] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // An exception from one batch is caught here, and the loop goes on with the
                    // lines that follow.
                    try
                    {
                        if (line.ToUpperInvariant().Trim() == "GO")
                        {
                            StoreProceduresSql.CommandText = cmd;

                            StoreProceduresSql.ExecuteNonQuery();
                            cmd = string.Empty;
                        }
                        else
                        {
                            cmd += line + "\n";
                        }
                    }
                    catch
                    {
                        // ignore
                    }
                }
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Checks that the chosen server accepts a Windows-auth connection, then runs the embedded
        /// create script through SMO. The string has no catalog, so the script runs in the login's
        /// default database unless it switches database itself.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            string conn = "";
            string DBinitCatalog = "";

            string serverName = selectedServerName;
            string login = txtLogin.Text;
            string passwd = txtPasswd.Text;

            string INSTALLSRV = Resources.create;

            
            if (txtDatabaseName.Text != "")
                DBinitCatalog = "Initial Catalog=" + txtDatabaseName.Text + ";";

            // The script is also written to debug.txt in the temp folder.
            File.WriteAllText(Path.Combine(Path.GetTempPath(), "debug.txt"), INSTALLSRV);

            conn = string.Format(@"Data Source={0};Integrated Security=SSPI;User Instance=False;", serverName);
            
            
                SqlConnection myConnection = null;
                try
                {
                    // Used only as a reachability check: on failure the message is shown and the
                    // script is not run; on success the connection is disposed at once.
                    myConnection = new SqlConnection(conn);
                    myConnection.Open();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
                finally
                {
                    if (myConnection != null)
                        myConnection.Dispose();
                }
                // SMO takes a Microsoft.Data.SqlClient connection rather than the
                // System.Data.SqlClient type used above. ContinueOnError lets later statements run
                // after one of them fails.
                ServerConnection SC = new ServerConnection(new Microsoft.Data.SqlClient.SqlConnection(conn));
                Server Srv = new Server(SC);
                Srv.ConnectionContext.ExecuteNonQuery(INSTALLSRV, ExecutionTypes.ContinueOnError);
        }

        /// <summary>
        /// The restore dialog gets the chosen instance name; without a row picked, only a warning
        /// is shown and no dialog opens.
        /// </summary>
        private void buttonRestoreDB_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(selectedServerName)){
                
                    FormRestoreDB f = new FormRestoreDB(selectedServerName);
                    // okno będzie wycentrowane względem formy rodzica
                    f.StartPosition = FormStartPosition.CenterParent;
                    f.ShowDialog();
                    f.Dispose();
                
            }
            else
            {
                // uwaga
                MessageBox.Show("Należy wybrać instancje bazy danych, przed uruchomieniem okna przywracania.", "Uwaga", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Same scan as btnRefresh_Click; clearing the selection first means a stale index never
        /// points into the rebuilt list.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // podswietlenie komponentów które laduja sie w tle
            panel1.UseWaitCursor = true;

            // robienie rzeczy w tle:
            BackgroundWorker bw = new BackgroundWorker();
            DataTable dt = null;
            bw.DoWork += (sender1, args) =>
            {
                dt = GetInstances();

            };
            bw.RunWorkerCompleted += (sender1, args) =>
            {
                panel1.UseWaitCursor = false;
                listBox1.SelectedIndex = -1;
                if (dt != null)
                    DisplayData(dt);
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Behaves the same as buttonRestoreDB_Click: it opens the restore dialog for the chosen
        /// instance, or warns when none is picked.
        /// </summary>
        private void linkRestoreDB_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!string.IsNullOrEmpty(selectedServerName))
            {

                FormRestoreDB f = new FormRestoreDB(selectedServerName);
                // okno będzie wycentrowane względem formy rodzica
                f.StartPosition = FormStartPosition.CenterParent;
                f.ShowDialog();
                f.Dispose();

            }
            else
            {
                // uwaga
                MessageBox.Show("Należy wybrać instancje bazy danych, przed uruchomieniem okna przywracania.", "Uwaga", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        
    }
}
