/*
 * A wizard page that shows the installation log and progress and starts the run. The first time it
 * is entered, it sets Final as the next page, removes back, marks the run as started and builds
 * the packages from the current choices. It then runs MainInstallator's Install or UnInstall,
 * chosen by INSTALLATION_MODE, on a background thread that reports through the logger bound to the
 * log box and progress bar.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using testinstall.Installations;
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
        public Thread worker;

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

        /// <summary>
        /// Wejście na stronę uruchamia instalację (lub usuwanie) wybranych składników w osobnym
        /// wątku; po jej zakończeniu Dalej prowadzi do strony końcowej.
        /// </summary>
        private void UserControlInstallation_Enter(object sender, EventArgs e)
        {
            // A non-null worker means a run has already started, so entering the page again never
            // starts a second one.
            if (worker != null)
                return;
            flowControl.nextTab = FlowControl.Tab.Final;
            flowControl.prevTab = null;
            flowControl.SetInstallationStarted();
            var installator = new MainInstallator(logger, flowControl) { Packages = InstallationPackages.Create() };
            worker = new Thread(() =>
            {
                if (ITM_INSTALL.INSTALLATION_MODE == INSTALLATION_MODE.REMOVE)
                    installator.UnInstall();
                else
                    installator.Install();
            });
            // A background thread does not keep the process alive once the windows close. The STA
            // apartment suits work on this thread that opens windows, such as the message boxes
            // shown during a run.
            worker.IsBackground = true;
            worker.SetApartmentState(ApartmentState.STA);
            worker.Start();
        }
    }
}
