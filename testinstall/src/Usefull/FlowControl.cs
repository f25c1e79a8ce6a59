namespace testinstall.Usefull
{
    /// <summary>
    /// Routing of the wizard: each page sets where Next and Back lead when it is entered, and
    /// Update applies that to Form1's buttons.
    /// </summary>
    public class FlowControl
    {
        public enum Tab
        {
            Packages,
            ConsoleVersion,
            DBExists,
            DBVersion,
            ChooseSerwer,
            Helpdesk,
            Helix,
            Installation,
            Final
        }

        /// <summary>
        /// Null means there is no page in that direction.
        /// </summary>
        public Tab? nextTab, prevTab;
        public bool nextTabActive, prevTabActive;

        /// <summary>
        /// The page the current one was entered from.
        /// </summary>
        public Tab? prevPage;

        private readonly Form1 form;

        public FlowControl(Form1 form)
        {
            this.form = form;
        }

        public void Update()
        {
            if (form != null)
                form.UpdateNavigation();
        }

        public void SetInstallationStarted()
        {
            nextTabActive = false;
            prevTabActive = false;
            Update();
        }

        public void SetInstallationEnded()
        {
            nextTabActive = true;
            Update();
        }
    }
}
