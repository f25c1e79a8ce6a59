/*
 * Checks the wizard's page flow: which page Next and Back show, which buttons are enabled, and
 * which ITM_INSTALL values a page publishes when it is left. Helpers.Select picks features by id
 * before a form or page is built, and the routing depends on that choice. Some tests open the
 * whole form with Helpers.OpenWizard and click its buttons. Others raise OnEnter or OnValidating
 * directly on one page linked to a fresh FlowControl, then read the nextTab and prevTab it set.
 * Two tests attach a handler to Application.ThreadException around a click to prove that no
 * exception reached the message loop.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Xunit;
using testinstall.UserControls;
using testinstall.Usefull;
using Tab = testinstall.Usefull.FlowControl.Tab;

namespace testinstall.Tests
{
    public class WizardTests
    {
        [Fact]
        public void WindowOpensOnPackages()
        {
            Helpers.Select(0, 1, 2, 3, 5);
            using (var form = Helpers.OpenWizard())
            {
                Assert.Equal(Tab.Packages, form.CurrentTab);
                // The Packages page must also be the first TabPage of the tab control, and Back is
                // off on it.
                Assert.Same(form.tabControl.TabPages[0], form.tabControl.SelectedTab);
                Assert.True(form.buttonNext.Enabled);
                Assert.False(form.buttonBack.Enabled);
            }
        }

        [Fact]
        public void NextFollowsTheRoutingAndBackRetracesIt()
        {
            Helpers.Select(0, 1, 2, 3, 5);
            using (var form = Helpers.OpenWizard())
            {
                // way records every page shown, beginning with the one the form opens on.
                var way = new List<Tab> { form.CurrentTab };
                // Entering Installation starts the run, so the walk stops before it.
                while (form.flowControl.nextTab != Tab.Installation && way.Count < 10)
                {
                    form.buttonNext.PerformClick();
                    way.Add(form.CurrentTab);
                }
                // With features 0, 1, 2, 3 and 5 the walk shows five pages.
                Assert.Equal(new[] { Tab.Packages, Tab.ConsoleVersion, Tab.DBExists, Tab.DBVersion, Tab.Helix }, way.ToArray());
                // Starts at the second-to-last entry: with five pages, four Back clicks must show
                // Helix's predecessors in reverse, ending on Packages.
                for (int i = way.Count - 2; i >= 0; i--)
                {
                    form.buttonBack.PerformClick();
                    Assert.Equal(way[i], form.CurrentTab);
                }
            }
        }

        [Fact]
        public void LeavingAPagePublishesItsValues()
        {
            Helpers.Select(0, 1, 2, 3);
            using (var form = Helpers.OpenWizard())
            {
                // Moves from Packages to ConsoleVersion.
                form.buttonNext.PerformClick();
                var console = Helpers.Page<UserControlConsoleVersion>(form, Tab.ConsoleVersion);
                console.rdbDemo.Checked = true;
                console.txtCdKey.Text = "KEY-1";
                // Leaving ConsoleVersion publishes the demo choice and the key.
                form.buttonNext.PerformClick();
                Assert.Equal(INSTALLATION_VERSION.DEMO, ITM_INSTALL.INSTALLATION_VERSION);
                Assert.Equal("KEY-1", ITM_INSTALL.CD_KEY);

                // Choosing an existing database routes Next to ChooseSerwer.
                Helpers.Page<UserControlDBExists>(form, Tab.DBExists).rdbExisting.Checked = true;
                form.buttonNext.PerformClick();
                Assert.Equal(Tab.ChooseSerwer, form.CurrentTab);
                // Pump runs between steps so work queued by entering the page is handled before
                // the checks.
                Helpers.Pump();
                var chooser = Helpers.Page<UserControlDBInstancess>(form, Tab.ChooseSerwer);
                // Next stays off on the chooser until a connection has been chosen.
                Assert.False(form.buttonNext.Enabled);
                Helpers.Field<TextBox>(chooser, "txtNewConnection").Text = "localhost\\ITM";
                Helpers.Field<Button>(chooser, "btnAddConnection").PerformClick();
                // The search finds nothing here (Mono can't enumerate servers); the typed entry stays.
                Helpers.Field<Button>(chooser, "btnRefresh").PerformClick();
                Helpers.Pump();
                // Index 0 is the entry typed above.
                Helpers.Field<ListBox>(chooser, "listBox1").SelectedIndex = 0;
                Helpers.Field<TextBox>(chooser, "txtLogin").Text = "user1";
                Helpers.Field<TextBox>(chooser, "txtPasswd").Text = "secret1";
                Helpers.Field<TextBox>(chooser, "txtDatabaseName").Text = "DB1";
                // Next publishes instance, login, password and database name, and sets DB_MODE to
                // CUSTOM.
                form.buttonNext.PerformClick();
                Assert.Equal(Tab.Helix, form.CurrentTab);
                Assert.Equal("localhost\\ITM", ITM_INSTALL.SQL_INSTANCE);
                Assert.Equal("user1", ITM_INSTALL.SQL_LOGIN);
                Assert.Equal("secret1", ITM_INSTALL.SQL_PASSWD);
                Assert.Equal("DB1", ITM_INSTALL.DB_NAME);
                Assert.Equal(DB_MODE.CUSTOM, ITM_INSTALL.DB_MODE);

                // Back also publishes the Helix page's address, not only Next.
                Helpers.Field<TextBox>(Helpers.Page<UserControlHelix>(form, Tab.Helix), "textBoxLocalIP").Text = "helix-server";
                form.buttonBack.PerformClick();
                Assert.Equal(Tab.ChooseSerwer, form.CurrentTab);
                Assert.Equal("helix-server", ITM_INSTALL.HELIX_ADDRESS);
            }
        }

        [Fact]
        public void NextStaysOffOnPackagesWithNothingChecked()
        {
            Helpers.Select(0);
            using (var form = Helpers.OpenWizard())
            {
                // Unchecking the only selected package disables Next. PerformClick on a disabled
                // button raises no Click, so the page stays.
                Helpers.Page<UserControlPackages>(form, Tab.Packages).checkBoxes[0].Checked = false;
                Assert.False(form.buttonNext.Enabled);
                form.buttonNext.PerformClick();
                Assert.Equal(Tab.Packages, form.CurrentTab);
            }
        }

        [Fact]
        public void FinishDeletesTheSetupFolderOnceWhenClickedWithTheMouse()
        {
            // The folder is created first so the test can see Finish delete it.
            string setupFiles = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ITM Setup Files");
            System.IO.Directory.CreateDirectory(setupFiles);
            Helpers.Select(1);
            var thrown = new List<System.Exception>();
            // Collects exceptions raised on the UI thread during the clicks.
            System.Threading.ThreadExceptionEventHandler record = (sender, e) => thrown.Add(e.Exception);
            Application.ThreadException += record;
            using (var form = Helpers.OpenWizard())
            {
                // Setting nextTab directly makes the next click jump to Final.
                form.flowControl.nextTab = Tab.Final;
                form.buttonNext.PerformClick();
                Assert.Equal(Tab.Final, form.CurrentTab);
                var final = Helpers.Page<UserControlFinal>(form, Tab.Final);
                Helpers.Field<CheckBox>(final, "checkBoxRemoveInstallDir").Checked = true;
                // A mouse click moves the focus to the button before its Click.
                form.buttonNext.Focus();
                form.buttonNext.PerformClick();
                // The handler is detached before the asserts, so a failing assert doesn't leave it
                // attached.
                Application.ThreadException -= record;
                Assert.False(System.IO.Directory.Exists(setupFiles));
                Assert.Empty(thrown);
                // Finish hides the form.
                Assert.False(form.Visible);
                // Validating once more, with the folder gone, doesn't throw.
                Helpers.Raise(final, "OnValidating", new CancelEventArgs());
            }
        }

        [Fact]
        public void RestoreWithNoBackupChosenReportsAndKeepsTheFormOpen()
        {
            // Receives the caption of each message box answered.
            var captions = new List<string>();
            var thrown = new List<System.Exception>();
            System.Threading.ThreadExceptionEventHandler record = (sender, e) => thrown.Add(e.Exception);
            Application.ThreadException += record;
            using (Helpers.AnswerMessageBoxes(DialogResult.OK, captions))
            using (var form = new FormRestoreDB("127.0.0.1,1"))
            {
                form.Show();
                Application.DoEvents();
                // The restore button is found by its text among the form's top-level controls.
                foreach (Control control in form.Controls)
                    if (control.Text == "Przywróć")
                        ((Button)control).PerformClick();
                Application.ThreadException -= record;
                Assert.Empty(thrown);
                // The report must use the caption "Przywracanie bazy danych", and the form must
                // stay visible.
                Assert.Contains("Przywracanie bazy danych", captions);
                Assert.True(form.Visible);
            }
        }

        /// <summary>
        /// Where the database chooser leads, for the features chosen (ids of AvalibleFeatures).
        /// </summary>
        [Theory]
        [InlineData(new[] { 0, 1, 2, 3 }, Tab.Helix, Tab.DBExists)]
        [InlineData(new[] { 2 }, Tab.Helix, Tab.DBExists)]
        [InlineData(new[] { 1 }, Tab.Installation, Tab.ConsoleVersion)]
        [InlineData(new[] { 4 }, Tab.Installation, Tab.Packages)]
        [InlineData(new[] { 2, 3 }, Tab.Installation, Tab.Helix)]
        [InlineData(new[] { 3, 4 }, Tab.Installation, Tab.Helpdesk)]
        [InlineData(new[] { 3 }, Tab.Installation, Tab.Helpdesk)]
        public void DatabaseChooserRouting(int[] features, Tab next, Tab prev)
        {
            // The page is built without a form. Raising OnEnter alone sets nextTab and prevTab
            // from the selected features, keeps Next off and sets DB_MODE to CUSTOM.
            Helpers.Select(features);
            var flow = new FlowControl(null);
            var chooser = new UserControlDBInstancess();
            chooser.Ini(flow);
            Helpers.Raise(chooser, "OnEnter", System.EventArgs.Empty);
            Assert.Equal(next, flow.nextTab);
            Assert.Equal(prev, flow.prevTab);
            Assert.False(flow.nextTabActive);
            Assert.Equal(DB_MODE.CUSTOM, ITM_INSTALL.DB_MODE);
        }

        [Theory]
        [InlineData(new[] { 3, 4 }, Tab.ChooseSerwer, Tab.Helpdesk)]
        [InlineData(new[] { 0, 1, 2, 3 }, Tab.Installation, Tab.ChooseSerwer)]
        public void ApplicationServerPageRouting(int[] features, Tab next, Tab prev)
        {
            Helpers.Select(features);
            // prevPage is set as if the Helix page were reached from the database chooser.
            var flow = new FlowControl(null) { prevPage = Tab.ChooseSerwer };
            var helix = new UserControlHelix();
            helix.Ini(flow);
            Helpers.Raise(helix, "OnEnter", System.EventArgs.Empty);
            Assert.Equal(next, flow.nextTab);
            Assert.Equal(prev, flow.prevTab);
            // Validating the page publishes the typed address to HELIX_ADDRESS.
            Helpers.Field<TextBox>(helix, "textBoxLocalIP").Text = "server-b";
            Helpers.Raise(helix, "OnValidating", new CancelEventArgs());
            Assert.Equal("server-b", ITM_INSTALL.HELIX_ADDRESS);
        }
    }
}
