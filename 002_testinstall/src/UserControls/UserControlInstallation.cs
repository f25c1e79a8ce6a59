using System;
using System.Windows.Forms;
using testinstall.Usefull;

namespace testinstall.UserControls
{
    /// <summary>
    /// Log i postęp instalacji.
    /// </summary>
    public class UserControlInstallation : UserControl
    {
        public FlowControl flowControl;
        public readonly RichTextBox txtLog = new RichTextBox { ReadOnly = true, Dock = DockStyle.Fill };
        public readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Bottom, Height = 24 };
        public readonly Logger logger;

        public void Ini(FlowControl flowControl)
        {
            this.flowControl = flowControl;
        }

        public UserControlInstallation()
        {
            logger = new Logger(txtLog, progressBar);
            Controls.Add(txtLog);
            Controls.Add(progressBar);
            Enter += UserControlInstallation_Enter;
        }

        private void UserControlInstallation_Enter(object sender, EventArgs e)
        {
            flowControl.nextTab = FlowControl.Tab.Final;
            flowControl.prevTab = flowControl.prevPage;
            flowControl.prevTabActive = true;
            flowControl.nextTabActive = true;
            flowControl.Update();
        }
    }
}
