/*
 * The first wizard page: one check box for each entry of ITM_INSTALL.AvalibleFeatures, plus an
 * install/remove choice. Each box writes straight into its feature's Selected flag and shows the
 * feature's description, and the mode buttons set INSTALLATION_MODE. Every such change, and
 * entering the page, reruns Route, which picks the next page, turns off back and enables Next only
 * while some feature is selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using testinstall.Usefull;

namespace testinstall.UserControls
{
    /// <summary>
    /// Wybór składników oraz trybu (instalacja lub usuwanie).
    /// </summary>
    public class UserControlPackages : UserControl
    {
        public FlowControl flowControl;
        public readonly List<CheckBox> checkBoxes = new List<CheckBox>();
        public readonly RadioButton rdbInstall = new RadioButton { Text = "Instalacja", Checked = true, AutoSize = true };
        public readonly RadioButton rdbRemove = new RadioButton { Text = "Usuwanie", AutoSize = true };
        private readonly TextBox txtDescription = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };

        public void Ini(FlowControl flowControl)
        {
            this.flowControl = flowControl;
        }

        public UserControlPackages()
        {
            var label = new Label { Text = "Wybierz składniki:", Location = new Point(20, 15), AutoSize = true };
            Controls.Add(label);
            // Boxes are stacked 30 pixels apart from y=40, so with six features they sit at 40 to
            // 190 and the mode buttons land at 220 + 15 = 235.
            int y = 40;
            foreach (ITM_FEATURE feature in ITM_INSTALL.AvalibleFeatures)
            {
                var checkBox = new CheckBox { Text = feature.Name, Checked = feature.Selected, Location = new Point(25, y), Width = 300, Tag = feature };
                // The lambdas capture this iteration's feature and checkBox, since a foreach
                // variable is fresh for each pass, so each box updates only its own feature.
                checkBox.CheckedChanged += (sender, e) =>
                {
                    feature.Selected = checkBox.Checked;
                    txtDescription.Text = feature.Description;
                    Route();
                };
                checkBox.Enter += (sender, e) => txtDescription.Text = feature.Description;
                checkBoxes.Add(checkBox);
                Controls.Add(checkBox);
                y += 30;
            }
            rdbInstall.Location = new Point(25, y + 15);
            rdbRemove.Location = new Point(150, y + 15);
            // Only rdbInstall is watched: checking the remove button unchecks it, so that choice
            // also lands here and sets REMOVE.
            rdbInstall.CheckedChanged += (sender, e) =>
            {
                ITM_INSTALL.INSTALLATION_MODE = rdbInstall.Checked ? INSTALLATION_MODE.INSTALL : INSTALLATION_MODE.REMOVE;
                Route();
            };
            txtDescription.SetBounds(340, 40, 330, 330);
            Controls.AddRange(new Control[] { rdbInstall, rdbRemove, txtDescription });
            Enter += (sender, e) => Route();
        }

        private static bool Selected(ITM_INSTALL.FeatureName feature)
        {
            return ITM_INSTALL.AvalibleFeatures[(int)feature].Selected;
        }

        /// <summary>
        /// Strony odwiedzane po kolei: Helpdesk, konsola, baza danych, serwer SQL; usuwanie
        /// przechodzi od razu do instalacji.
        /// </summary>
        private void Route()
        {
            if (flowControl == null)
                return;
            bool service = Selected(ITM_INSTALL.FeatureName.InstallService), console = Selected(ITM_INSTALL.FeatureName.InstallConsole),
                 helix = Selected(ITM_INSTALL.FeatureName.InstallHelix), agent = Selected(ITM_INSTALL.FeatureName.InstallNAStd),
                 helpdesk = Selected(ITM_INSTALL.FeatureName.InstallHelpdesk);
            // Removal skips every settings page. For example, service plus Helix goes to DBExists,
            // agent plus Helix goes to ChooseSerwer, and an empty selection lands on Installation
            // with Next disabled.
            if (ITM_INSTALL.INSTALLATION_MODE == INSTALLATION_MODE.REMOVE)
                flowControl.nextTab = FlowControl.Tab.Installation;
            else if (helpdesk || (agent && !service && !console && !helix))
                flowControl.nextTab = FlowControl.Tab.Helpdesk;
            else if (console)
                flowControl.nextTab = FlowControl.Tab.ConsoleVersion;
            else if (service)
                flowControl.nextTab = FlowControl.Tab.DBExists;
            else if (helix)
                flowControl.nextTab = FlowControl.Tab.ChooseSerwer;
            else
                flowControl.nextTab = FlowControl.Tab.Installation;
            // Back stays off on this page whatever is chosen.
            flowControl.prevTab = null;
            flowControl.prevTabActive = false;
            // Dalej jest wyłączone, dopóki nic nie jest zaznaczone.
            flowControl.nextTabActive = ITM_INSTALL.AvalibleFeatures.Any(f => f.Selected);
            flowControl.Update();
        }
    }
}
