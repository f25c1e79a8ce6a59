/*
 * A wizard page for the Helpdesk IIS binding and the address that agents use. Its boxes start with
 * the current ITM_INSTALL values, and validating writes them back. Entering the page picks the
 * next page from the selected features, enables both directions and refreshes the flow.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using testinstall.Usefull;

namespace testinstall.UserControls
{
    /// <summary>
    /// Adresy serwera Helpdesk.
    /// </summary>
    public class UserControlHelpdesk : UserControl
    {
        public FlowControl flowControl;
        public readonly TextBox txtWebsiteAddress = new TextBox();
        public readonly TextBox txtAddressForAgents = new TextBox();

        public void Ini(FlowControl flowControl)
        {
            this.flowControl = flowControl;
        }

        public UserControlHelpdesk()
        {
            Controls.Add(new Label { Text = "Powiązanie strony Helpdesk w IIS (adres:port:host):", Location = new Point(20, 20), AutoSize = true });
            txtWebsiteAddress.SetBounds(25, 45, 300, 24);
            Controls.Add(new Label { Text = "Adres Helpdesk dla agentów:", Location = new Point(20, 85), AutoSize = true });
            txtAddressForAgents.SetBounds(25, 110, 300, 24);
            Controls.Add(txtWebsiteAddress);
            Controls.Add(txtAddressForAgents);
            // These values are read once at construction, so later changes to the settings do not
            // show in the boxes; validating then overwrites them with the box contents.
            txtWebsiteAddress.Text = ITM_INSTALL.HELPDESK_WEBSITE_ADDRESS;
            txtAddressForAgents.Text = ITM_INSTALL.HELPDESK_WEBSITE_ADDRESS_FOR_AGENTS;
            Enter += UserControlHelpdesk_Enter;
            Validating += UserControlHelpdesk_Validating;
        }

        private void UserControlHelpdesk_Enter(object sender, EventArgs e)
        {
            // After the helpdesk-and-agent case, the console wins over the service. Helpdesk with
            // console and service goes to ConsoleVersion, helpdesk with only the service goes to
            // DBExists, and helpdesk alone or with Helix goes to ChooseSerwer.
            bool service = ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallService].Selected,
                 console = ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallConsole].Selected,
                 helix = ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallHelix].Selected,
                 agent = ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallNAStd].Selected,
                 helpdesk = ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallHelpdesk].Selected;
            // Helpdesk z agentem bez innych składników: dalej strona serwera aplikacji, jak ustala
            // UserControlHelix.
            if (helpdesk && agent && !helix && !console && !service)
                flowControl.nextTab = FlowControl.Tab.Helix;
            else if (console)
                flowControl.nextTab = FlowControl.Tab.ConsoleVersion;
            else if (service)
                flowControl.nextTab = FlowControl.Tab.DBExists;
            else
                flowControl.nextTab = FlowControl.Tab.ChooseSerwer;
            // Back returns to whichever page led here, as the flow records it in prevPage.
            flowControl.prevTab = flowControl.prevPage;
            flowControl.prevTabActive = true;
            flowControl.nextTabActive = true;
            flowControl.Update();
        }

        private void UserControlHelpdesk_Validating(object sender, CancelEventArgs e)
        {
            // The text is stored as typed, with no check of the address:port:host form.
            ITM_INSTALL.HELPDESK_WEBSITE_ADDRESS = txtWebsiteAddress.Text;
            ITM_INSTALL.HELPDESK_WEBSITE_ADDRESS_FOR_AGENTS = txtAddressForAgents.Text;
        }
    }
}
