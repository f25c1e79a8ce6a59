/*
 * Wizard page for the Helix address, followed by installation or server selection. Enter sets
 * FlowControl's routing and refills the box from ITM_INSTALL.HELIX_ADDRESS, and Validating saves
 * the box back there when validIP passes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace testinstall.UserControls
{
    public partial class UserControlHelix : UserControl
    {
        /// <summary>
        /// Shared wizard navigation; it stays null until Ini runs.
        /// </summary>
        public Usefull.FlowControl flowControl;

        public void Ini(Usefull.FlowControl flowControl)
        {
            this.flowControl = flowControl;
        }

        public UserControlHelix()
        {
            this.InitializeComponent();
            this.textBoxLocalIP.Text = Usefull.LocalIP.Get();
            this.textBoxLocalIP.Text = ITM_INSTALL.HELIX_ADDRESS_FOR_SERVER;
        }

        private void UserControlHelix_Enter(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                // By default Back returns to whichever page came before. With Helpdesk and the agent
                // package only, the route is fixed to Helpdesk and ChooseSerwer instead.
                this.flowControl.nextTab = Usefull.FlowControl.Tab.Installation;
                this.flowControl.prevTab = this.flowControl.prevPage;
                if (ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallHelpdesk].Selected &&
                    ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallNAStd].Selected &&
                    !ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallHelix].Selected &&
                    !ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallConsole].Selected &&
                    !ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallService].Selected)
                {
                    this.flowControl.nextTab = Usefull.FlowControl.Tab.ChooseSerwer;
                    this.flowControl.prevTab = Usefull.FlowControl.Tab.Helpdesk;
                }
                // Back is always enabled on this page, whatever route was chosen.
                this.flowControl.prevTabActive = true;
                this.flowControl.nextTabActive = this.validIP();
                this.flowControl.Update();
                // Runs on every entry, after Update: the address last kept by Validating, at first the
                // local address. The resulting TextChanged re-evaluates Next.
                textBoxLocalIP.Text = ITM_INSTALL.HELIX_ADDRESS;
            }
        }

        /// <summary>
        /// The null check covers changes made in the constructor, which run before Ini has supplied
        /// flowControl.
        /// </summary>
        private void textBoxLocalIP_TextChanged(object sender, EventArgs e)
        {
            if (this.flowControl != null)
            {
                if (this.validIP())
                {
                    this.flowControl.nextTabActive = true;
                }
                else
                {
                    this.flowControl.nextTabActive = false;
                }
                this.flowControl.Update();
            }
        }

        private bool validIP()
        {
            return true;
        }

        /// <summary>
        /// HELIX_ADDRESS is written only here, so the next Enter refills the box with the value
        /// from the last validation.
        /// </summary>
        private void UserControlHelix_Validating(object sender, CancelEventArgs e)
        {
            if (this.validIP()) ITM_INSTALL.HELIX_ADDRESS = this.textBoxLocalIP.Text;
        }
    }
}
