/*
 * Builds the installer wizard window, one tab page per FlowControl.Tab, and drives every page
 * change from the Back and Next buttons. Each page's user control gets the shared FlowControl
 * through Ini and writes where Next and Back lead into it. The history list records the path
 * taken; its last entry is the current page. Leaving a page raises its Validating so it publishes
 * its values, and entering a page raises its Enter so it sets the routing. UpdateNavigation then
 * applies that routing to the buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using testinstall.UserControls;
using testinstall.Usefull;

namespace testinstall
{
    /// <summary>
    /// Okno kreatora: jedna zakładka na stronę, przejścia przyciskami Wstecz i Dalej według
    /// FlowControl.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// Created in the constructor before any page's Ini, because each page keeps this instance
        /// and writes its routing into it.
        /// </summary>
        public readonly FlowControl flowControl;
        public readonly TabControl tabControl = new TabControl();
        public readonly Button buttonBack = new Button();
        public readonly Button buttonNext = new Button();
        private readonly Dictionary<FlowControl.Tab, TabPage> pages = new Dictionary<FlowControl.Tab, TabPage>();
        /// <summary>
        /// Never empty: it starts with Packages, Next only appends, and Back either truncates after
        /// an existing entry or overwrites the last one, so CurrentTab always has an entry to read.
        /// </summary>
        private readonly List<FlowControl.Tab> history = new List<FlowControl.Tab>();
        private readonly NativeTabControl nativeTabControl = new NativeTabControl();
        /// <summary>
        /// True only while EnterPage sets SelectedTab, which lets the Selecting handler accept that
        /// one change.
        /// </summary>
        private bool navigating;

        public Form1()
        {
            flowControl = new FlowControl(this);
            Text = "Instalator " + Others.ShowAssemblyVersion();
            ClientSize = new Size(720, 540);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;

            var packages = new UserControlPackages();
            var consoleVersion = new UserControlConsoleVersion();
            var dbExists = new UserControlDBExists();
            var dbVersion = new UserControlDBVersion();
            var chooseSerwer = new UserControlDBInstancess();
            var helpdesk = new UserControlHelpdesk();
            var helix = new UserControlHelix();
            var installation = new UserControlInstallation();
            var final = new UserControlFinal();
            packages.Ini(flowControl);
            consoleVersion.Ini(flowControl);
            dbExists.Ini(flowControl);
            dbVersion.Ini(flowControl);
            chooseSerwer.Ini(flowControl);
            helpdesk.Ini(flowControl);
            helix.Ini(flowControl);
            installation.Ini(flowControl);
            final.Ini(flowControl);
            AddPage(FlowControl.Tab.Packages, "Składniki", packages);
            AddPage(FlowControl.Tab.ConsoleVersion, "Konsola", consoleVersion);
            AddPage(FlowControl.Tab.DBExists, "Baza danych", dbExists);
            AddPage(FlowControl.Tab.DBVersion, "Nowy serwer SQL", dbVersion);
            AddPage(FlowControl.Tab.ChooseSerwer, "Serwer SQL", chooseSerwer);
            AddPage(FlowControl.Tab.Helpdesk, "Helpdesk", helpdesk);
            AddPage(FlowControl.Tab.Helix, "Serwer aplikacji", helix);
            AddPage(FlowControl.Tab.Installation, "Instalacja", installation);
            AddPage(FlowControl.Tab.Final, "Zakończenie", final);

            tabControl.Dock = DockStyle.Fill;
            // Pages change only through Back and Next, never by clicking a tab.
            tabControl.Selecting += (sender, e) => e.Cancel = !navigating;
            tabControl.HandleCreated += (sender, e) => nativeTabControl.AssignHandle(tabControl.Handle);

            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 44 };
            buttonBack.Text = "< Wstecz";
            buttonNext.Text = "Dalej >";
            // Both buttons are placed from the right edge: with a client width of 720, Back spans
            // x 520 to 610 and Next spans 620 to 710, leaving 10 pixels between them and at the
            // edge.
            buttonBack.SetBounds(ClientSize.Width - 200, 10, 90, 26);
            buttonNext.SetBounds(ClientSize.Width - 100, 10, 90, 26);
            buttonBack.Click += (sender, e) => Back();
            buttonNext.Click += (sender, e) => Next();
            bottom.Controls.Add(buttonBack);
            bottom.Controls.Add(buttonNext);
            // Docking is laid out from the last control in the collection, so the bottom panel
            // takes its strip first and the filled tab control gets only the space above it.
            Controls.Add(tabControl);
            Controls.Add(bottom);

            history.Add(FlowControl.Tab.Packages);
            // Waits for Shown so the window can take focus and the first page's Enter is raised
            // through focus.
            Shown += (sender, e) => EnterPage(FlowControl.Tab.Packages);
        }

        public FlowControl.Tab CurrentTab
        {
            get { return history[history.Count - 1]; }
        }

        private void AddPage(FlowControl.Tab tab, string title, UserControl control)
        {
            var page = new TabPage(title);
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            tabControl.TabPages.Add(page);
            pages[tab] = page;
        }

        /// <summary>
        /// Leaves the current page, pushes the page the current page chose onto the history and
        /// enters it; on the Final page it closes the form instead.
        /// </summary>
        public void Next()
        {
            // The same flag enables buttonNext, so this guard also stops calls that do not come
            // from the button.
            if (!flowControl.nextTabActive)
                return;
            if (CurrentTab == FlowControl.Tab.Final)
            {
                LeavePage();
                // Mono validates every control on Close; the page was just left.
                pages[CurrentTab].Controls[0].CausesValidation = false;
                Close();
                return;
            }
            if (flowControl.nextTab == null)
                return;
            LeavePage();
            // The history is extended before EnterPage, so that CurrentTab already names the new
            // page when its Enter runs.
            history.Add(flowControl.nextTab.Value);
            EnterPage(flowControl.nextTab.Value);
        }

        public void Back()
        {
            if (!flowControl.prevTabActive || flowControl.prevTab == null)
                return;
            FlowControl.Tab target = flowControl.prevTab.Value;
            LeavePage();
            // Back goes down the way taken; a page that was not on it takes the current one's place.
            int index = history.LastIndexOf(target);
            if (index >= 0)
                history.RemoveRange(index + 1, history.Count - index - 1);
            else
                history[history.Count - 1] = target;
            EnterPage(target);
        }

        /// <summary>
        /// The page's Validating handler publishes its values.
        /// </summary>
        private void LeavePage()
        {
            // Focus moving to the clicked button already raised Validating; raise it only when the page keeps the focus.
            if (pages[CurrentTab].Controls[0].ContainsFocus)
                RaisePageEvent("OnValidating", new CancelEventArgs());
        }

        /// <summary>
        /// The page's Enter handler sets the routing.
        /// </summary>
        private void EnterPage(FlowControl.Tab tab)
        {
            // The entry before the current one, or null on the first page, so a page can see where
            // it was entered from.
            flowControl.prevPage = history.Count > 1 ? history[history.Count - 2] : (FlowControl.Tab?)null;
            navigating = true;
            tabControl.SelectedTab = pages[tab];
            navigating = false;
            // Index 0 is the user control that AddPage put on the page.
            Control page = pages[tab].Controls[0];
            // Focus raises Enter; a window without focus (hidden, not yet active) gets it here.
            page.Focus();
            if (!page.ContainsFocus)
                RaisePageEvent("OnEnter", EventArgs.Empty);
        }

        /// <summary>
        /// Calls Control's protected OnEnter or OnValidating on the current page's user control;
        /// the call dispatches virtually, so an override in that control runs. Every caller updates
        /// history first, so CurrentTab matches the page being entered or left.
        /// </summary>
        private void RaisePageEvent(string method, EventArgs args)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(pages[CurrentTab].Controls[0], new object[] { args });
        }

        /// <summary>
        /// Applies FlowControl to the buttons; called from any thread.
        /// </summary>
        public void UpdateNavigation()
        {
            // Invoke blocks the calling thread until the buttons have been updated on the UI
            // thread.
            if (InvokeRequired)
            {
                Invoke(new Action(UpdateNavigation));
                return;
            }
            buttonNext.Enabled = flowControl.nextTabActive;
            buttonBack.Enabled = flowControl.prevTabActive && flowControl.prevTab != null;
            // On the Final page Next closes the wizard, so its label changes to match.
            buttonNext.Text = CurrentTab == FlowControl.Tab.Final ? "Zakończ" : "Dalej >";
        }
    }
}
