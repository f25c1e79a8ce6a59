/*
 * A wizard page that chooses between installing a new SQL server and using an existing one. Route
 * sends the flow to the database version page for a new server and to the server choice otherwise.
 * It runs on entering the page and whenever the new-server option changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using testinstall.Usefull;

namespace testinstall.UserControls
{
    /// <summary>
    /// Nowy serwer SQL albo istniejący.
    /// </summary>
    public class UserControlDBExists : UserControl
    {
        public FlowControl flowControl;
        public readonly RadioButton rdbNew = new RadioButton { Text = "Zainstaluj nowy serwer Microsoft SQL Server", Checked = true, AutoSize = true };
        public readonly RadioButton rdbExisting = new RadioButton { Text = "Użyj istniejącego serwera SQL", AutoSize = true };

        public void Ini(FlowControl flowControl)
        {
            this.flowControl = flowControl;
        }

        public UserControlDBExists()
        {
            Controls.Add(new Label { Text = "Baza danych:", Location = new Point(20, 20), AutoSize = true });
            rdbNew.Location = new Point(25, 45);
            rdbExisting.Location = new Point(25, 75);
            // Only rdbNew is watched: checking either button changes rdbNew's state, so one
            // handler covers both.
            rdbNew.CheckedChanged += (sender, e) => Route();
            Controls.Add(rdbNew);
            Controls.Add(rdbExisting);
            Enter += (sender, e) => Route();
        }

        private void Route()
        {
            // Route can run before Ini has set flowControl, and in that case it does nothing.
            if (flowControl == null)
                return;
            flowControl.nextTab = rdbNew.Checked ? FlowControl.Tab.DBVersion : FlowControl.Tab.ChooseSerwer;
            flowControl.prevTab = flowControl.prevPage;
            flowControl.prevTabActive = true;
            flowControl.nextTabActive = true;
            flowControl.Update();
        }
    }
}
