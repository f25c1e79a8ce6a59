/*
 * Closing wizard page that reports the outcome, links to the agent deployment folder and the
 * unpacked setup files, and can delete those setup files. Enter reads the static ITM_INSTALL
 * result and mode flags and clears FlowControl's routing so only Next stays active; Validating
 * performs the optional deletion.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace testinstall.UserControls
{
    public partial class UserControlFinal : UserControl
    {
        public Usefull.FlowControl flowControl;

        public void Ini(Usefull.FlowControl flowControl)
        {
            this.flowControl = flowControl;
        }

        public UserControlFinal()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Texts start from resources. REMOVE mode swaps in the removal message, and a failed run
        /// then overwrites it with a mode-specific failure message and replaces the phrase, so a
        /// failure always replaces the removal text.
        /// </summary>
        private void UserControlFinal_Enter(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                // Both tabs are cleared and Back is disabled, so there is no route back from the
                // result.
                this.flowControl.nextTab = null;
                this.flowControl.prevTab = null;
                this.flowControl.prevTabActive = false;
                this.flowControl.nextTabActive = true;
                this.flowControl.Update();
                // Hidden first on each entry, so the link appears only when the condition below
                // holds on this visit.
                this.lblAgentLink.Visible = false;
                this.label3.Visible = false;
                if (ITM_INSTALL.INSTALLATION_MODE == INSTALLATION_MODE.REMOVE) this.labelInstallationResult.Text = "Składniki zostały odinstalowane";

                // The agent folder link is shown only after a successful run with the agent package
                // selected.
                if (ITM_INSTALL.INSTALLATION_SUCCESSFUL && ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallNAStd].Selected)
                {
                    this.lblAgentLink.Visible = true;
                    this.label3.Visible = true;
                    this.lblAgentLink.Text = Usefull.Others.ProgramFilesx86() + "\\IT Manager\\Agent\\Deployment";
                }
                if (!ITM_INSTALL.INSTALLATION_SUCCESSFUL)
                {
                    if (ITM_INSTALL.INSTALLATION_MODE == INSTALLATION_MODE.REMOVE)
                        this.labelInstallationResult.Text = "Nie udało się odinstalować wszyskich składników.";
                    else
                        this.labelInstallationResult.Text = "Nie udało się zainstalować wszyskich składników.";
                    this.labelPhrase.Text = "Przepraszamy";
                }
            }
        }

        private void lblAgentLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens through the shell the same path that Enter put in the link text.
            System.Diagnostics.Process.Start(Usefull.Others.ProgramFilesx86() + "\\IT Manager\\Agent\\Deployment");
        }

        /// <summary>
        /// Deletes the setup folder recursively when the page validates. A folder that is missing or
        /// has a file in use is left as it is.
        /// </summary>
        private void UserControlFinal_Validating(object sender, CancelEventArgs e)
        {
            if (this.checkBoxRemoveInstallDir.Checked)
            {
                // GetTempPath ends with a separator, so appending the folder name directly gives a
                // full path.
                string strTempPath = System.IO.Path.GetTempPath();
                String setupFilesDir = strTempPath + "ITM Setup Files\\";
                try
                {
                    System.IO.Directory.Delete(setupFilesDir, true);
                }
                catch
                {
                }
            }
        }

        private void linkLabelInstallFilesLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ITM Setup Files\\"));
        }
    }
}
