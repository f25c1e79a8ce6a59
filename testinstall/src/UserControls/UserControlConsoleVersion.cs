/*
 * A wizard page where the user picks the console edition and types a licence key. Entering the
 * page sets the flow's next page from whether the service feature is selected and points back at
 * the page that led here. Validating writes the chosen edition, the console file name for the
 * demo, and the key text into the shared static ITM_INSTALL settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using testinstall.Usefull;

namespace testinstall.UserControls
{
    /// <summary>
    /// Wersja konsoli i klucz licencyjny.
    /// </summary>
    public class UserControlConsoleVersion : UserControl
    {
        public FlowControl flowControl;
        public readonly RadioButton rdbFull = new RadioButton { Text = "Pełna wersja (klucz sprzętowy)", Checked = true, AutoSize = true };
        public readonly RadioButton rdbDemo = new RadioButton { Text = "Wersja czasowa (demo)", AutoSize = true };
        public readonly RadioButton rdbFullVirt = new RadioButton { Text = "Pełna wersja (klucz wirtualny)", AutoSize = true };
        public readonly TextBox txtCdKey = new TextBox();

        /// <summary>
        /// This must be called before the page is entered, because the Enter handler uses
        /// flowControl without a null check.
        /// </summary>
        public void Ini(FlowControl flowControl)
        {
            this.flowControl = flowControl;
        }

        public UserControlConsoleVersion()
        {
            Controls.Add(new Label { Text = "Wersja konsoli:", Location = new Point(20, 20), AutoSize = true });
            rdbFull.Location = new Point(25, 45);
            rdbDemo.Location = new Point(25, 75);
            rdbFullVirt.Location = new Point(25, 105);
            Controls.Add(new Label { Text = "Klucz licencyjny:", Location = new Point(20, 145), AutoSize = true });
            txtCdKey.SetBounds(25, 170, 300, 24);
            Controls.AddRange(new Control[] { rdbFull, rdbDemo, rdbFullVirt, txtCdKey });
            Enter += UserControlConsoleVersion_Enter;
            Validating += UserControlConsoleVersion_Validating;
        }

        private void UserControlConsoleVersion_Enter(object sender, EventArgs e)
        {
            // With the service selected, the next page is the database choice; otherwise it is the
            // server choice. For example, the console alone goes to ChooseSerwer.
            flowControl.nextTab = ITM_INSTALL.AvalibleFeatures[(int)ITM_INSTALL.FeatureName.InstallService].Selected
                ? FlowControl.Tab.DBExists : FlowControl.Tab.ChooseSerwer;
            flowControl.prevTab = flowControl.prevPage;
            flowControl.prevTabActive = true;
            flowControl.nextTabActive = true;
            flowControl.Update();
        }

        /// <summary>
        /// The three radio buttons share one container, so exactly one is checked, and anything
        /// that is neither demo nor virtual becomes FULL. The key is stored exactly as typed,
        /// including when it is empty.
        /// </summary>
        private void UserControlConsoleVersion_Validating(object sender, CancelEventArgs e)
        {
            if (rdbDemo.Checked)
            {
                ITM_INSTALL.INSTALLATION_VERSION = INSTALLATION_VERSION.DEMO;
                // Plik konsoli czasowej, który CustomActionConsoleDemoReplace kopiuje na miejsce
                // konsoli.
                ITM_INSTALL.DEMO_CONSOLE_NAME = "ITmanager.exe";
            }
            else if (rdbFullVirt.Checked)
                ITM_INSTALL.INSTALLATION_VERSION = INSTALLATION_VERSION.FULL_VIRT;
            else
                ITM_INSTALL.INSTALLATION_VERSION = INSTALLATION_VERSION.FULL;
            ITM_INSTALL.CD_KEY = txtCdKey.Text;
        }
    }
}
