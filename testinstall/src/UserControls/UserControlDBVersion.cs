/*
 * Wizard page where the user picks the SQL Server edition to install, the instance and database
 * names, and whether to add tools and restore test data. Each choice is written straight into
 * static ITM_INSTALL fields as it changes, so later pages read the latest value without asking
 * this control. Load preselects an edition from the Windows version and bitness, Enter sets the
 * shared FlowControl's routing, and the TextChanged handlers keep Next enabled only while both
 * names are filled. Ini must run before the control loads, because Load sets the name boxes and
 * their handlers call flowControl.Update.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace testinstall.UserControls
{
    public partial class UserControlDBVersion : UserControl
    {
        /// <summary>
        /// Navigation state shared with the hosting wizard; this page sets its tabs and button
        /// flags and calls Update to apply them.
        /// </summary>
        public Usefull.FlowControl flowControl;

        public void Ini(Usefull.FlowControl flowControl)
        {
            this.flowControl = flowControl;
        }

        public UserControlDBVersion()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs on each entry, so routing is recomputed from the current feature selection instead
        /// of being kept from an earlier visit.
        /// </summary>
        private void UserControlDBVersion_Enter(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                // FeatureName values are positions in ITM_INSTALL.AvalibleFeatures. Reordering that
                // list changes where Next leads.
                if (ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallNAStd].Selected || ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallService].Selected)
                {
                    this.flowControl.nextTab = Usefull.FlowControl.Tab.Helix;
                }
                else
                {
                    this.flowControl.nextTab = Usefull.FlowControl.Tab.Installation;
                }
                this.flowControl.prevTab = Usefull.FlowControl.Tab.DBExists;
                this.flowControl.prevTabActive = true;
                // As in the TextChanged handlers, Next needs both boxes filled.
                this.flowControl.nextTabActive = this.txtInstanceName.Text != "" && this.txtDBName.Text != "";
                this.flowControl.Update();
                // Every entry sets DB_MODE to INSTALL, replacing whatever mode was set before.
                ITM_INSTALL.DB_MODE = DB_MODE.INSTALL;
            }
        }

        /// <summary>
        /// Each edition handler writes its edition into DB_VERSION, and Load's preselection reaches
        /// these handlers the same way, by checking a button.
        /// </summary>
        private void rdbSQL2005_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.DesignMode) ITM_INSTALL.DB_VERSION = DB_VERSION.SQL2005;
        }

        private void rdbSQL2014_32_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.DesignMode) ITM_INSTALL.DB_VERSION = DB_VERSION.SQL2014_32;
        }

        private void rdbSQL2014_64_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.DesignMode) ITM_INSTALL.DB_VERSION = DB_VERSION.SQL2014_64;
        }

        private void rdbSQL2008_32_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.DesignMode) ITM_INSTALL.DB_VERSION = DB_VERSION.SQL2008_32;
        }

        private void rdbSQL2008_64_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.DesignMode) ITM_INSTALL.DB_VERSION = DB_VERSION.SQL2008_64;
        }

        /// <summary>
        /// Checking a button here raises its CheckedChanged handler, which sets the initial
        /// DB_VERSION. Setting txtDBName.Text raises txtDBName_TextChanged, which writes the same
        /// name back to DB_NAME and refreshes Next.
        /// </summary>
        private void UserControlDBVersion_Load(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                // Default instance name; Validating later turns it into SQL_INSTANCE.
                this.txtInstanceName.Text = "ITM";
                this.txtDBName.Text = ITM_INSTALL.DB_NAME;
                // Windows 10 or later defaults to 2019 on 64-bit and 2014 on 32-bit, and disables
                // both 2008 and 2012 buttons.
                if (Environment.OSVersion.Version >= new Version("10.0"))
                {
                    if (Usefull.OSVersionInfo.Is64Bit())
                    {
                        this.rdbSQL2019_64.Checked = true;
                    }
                    else
                    {
                        this.rdbSQL2014_32.Checked = true;
                    }
                    this.rdbSQL2008_32.Enabled = false;
                    this.rdbSQL2008_64.Enabled = false;
                    this.rdbSQL2012_32.Enabled = false;
                    this.rdbSQL2012_64.Enabled = false;
                }
                else if (Environment.OSVersion.Version >= new Version("6.2") ||
                         (Environment.OSVersion.Version.Major == 6 &&
                          Environment.OSVersion.Version.Minor == 1 &&
                          Environment.OSVersion.ServicePack.ToLower().Contains("service pack 1"))
                         )
                {
                    // Reached for 6.2 up to below 10.0, or for 6.1 whose service pack string
                    // contains "service pack 1" in any case; 6.1 with an empty service pack string
                    // falls through to the 2008 branch instead.
                    if (Usefull.OSVersionInfo.Is64Bit())
                    {
                        this.rdbSQL2012_64.Checked = true;
                    }
                    else
                    {
                        this.rdbSQL2012_32.Checked = true;
                    }
                    this.rdbSQL2008_32.Enabled = false;
                    this.rdbSQL2008_64.Enabled = false;
                    this.rdbSQL2019_64.Enabled = false;
                }
                else
                {
                    // Older systems default to 2008 and lose the 2012 and 2019 buttons.
                    if (Usefull.OSVersionInfo.Is64Bit())
                    {
                        this.rdbSQL2008_64.Checked = true;
                    }
                    else
                    {
                        this.rdbSQL2008_32.Checked = true;
                    }
                    this.rdbSQL2012_32.Enabled = false;
                    this.rdbSQL2012_64.Enabled = false;
                    this.rdbSQL2019_64.Enabled = false;
                }
                // Runs after whichever branch was taken and disables the 64-bit 2008, 2012 and
                // 2019 buttons on a 32-bit OS; Load leaves the 2005 and both 2014 buttons enabled.
                if (!Usefull.OSVersionInfo.Is64Bit())
                {
                    this.rdbSQL2008_64.Enabled = false;
                    this.rdbSQL2012_64.Enabled = false;
                    this.rdbSQL2019_64.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Next is enabled only while both names are non-empty; text of spaces alone counts as
        /// filled.
        /// </summary>
        private void txtInstanceName_TextChanged(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                if (this.txtInstanceName.Text != "" && this.txtDBName.Text != "")
                {
                    this.flowControl.nextTabActive = true;
                    this.flowControl.Update();
                }
                else
                {
                    this.flowControl.nextTabActive = false;
                    this.flowControl.Update();
                }
            }
        }

        private void UserControlDBVersion_Validating(object sender, CancelEventArgs e)
        {
            if (!this.DesignMode) ITM_INSTALL.SQL_INSTANCE = "127.0.0.1\\" + this.txtInstanceName.Text;
        }

        private void rdbSQL2012_32_CheckedChanged(object sender, EventArgs e)
        {
            ITM_INSTALL.DB_VERSION = DB_VERSION.SQL2012_32;
        }

        private void rdbSQL2012_64_CheckedChanged(object sender, EventArgs e)
        {
            ITM_INSTALL.DB_VERSION = DB_VERSION.SQL2012_64;
        }

        /// <summary>
        /// The designer checks this box before the handler is attached, so SQL_TOOLS changes only
        /// once the user toggles it.
        /// </summary>
        private void chkTools_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkTools.Checked) ITM_INSTALL.SQL_TOOLS = true;
            else ITM_INSTALL.SQL_TOOLS = false;
        }

        /// <summary>
        /// The database name goes to DB_NAME on every change, including an empty string, while the
        /// instance name is stored only on Validating.
        /// </summary>
        private void txtDBName_TextChanged(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                ITM_INSTALL.DB_NAME = this.txtDBName.Text;
                if (this.txtDBName.Text != "" && this.txtInstanceName.Text != "")
                {
                    this.flowControl.nextTabActive = true;
                    this.flowControl.Update();
                }
                else
                {
                    this.flowControl.nextTabActive = false;
                    this.flowControl.Update();
                }
            }
        }

        /// <summary>
        /// Starts unchecked and, like SQL_TOOLS, RESTORE_TEST_DATA is written only when the user
        /// toggles the box.
        /// </summary>
        private void chkTestDataRestore_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkTestDataRestore.Checked) ITM_INSTALL.RESTORE_TEST_DATA = true;
            else ITM_INSTALL.RESTORE_TEST_DATA = false;
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Ctrl+U in the instance box shows and enables the 2005, 2008 and 2012 buttons, overriding
        /// what Load disabled, including the 64-bit ones on a 32-bit OS; the 2014 and 2019 buttons
        /// are left as they are.
        /// </summary>
        private void txtInstanceName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.U)
            {
                this.rdbSQL2005.Visible = true;
                this.rdbSQL2008_32.Visible = true;
                this.rdbSQL2008_64.Visible = true;
                this.rdbSQL2012_32.Visible = true;
                this.rdbSQL2012_64.Visible = true;
                this.rdbSQL2005.Enabled = true;
                this.rdbSQL2008_32.Enabled = true;
                this.rdbSQL2008_64.Enabled = true;
                this.rdbSQL2012_32.Enabled = true;
                this.rdbSQL2012_64.Enabled = true;
            }
        }

        private void label15_Click(object sender, EventArgs e)
        {
        }

        private void rdbSQL2019_64_CheckedChanged(object sender, EventArgs e)
        {
            ITM_INSTALL.DB_VERSION = DB_VERSION.SQL2019_64;
        }
    }
}
