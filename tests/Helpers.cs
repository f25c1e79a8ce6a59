using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using testinstall;
using testinstall.Usefull;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace testinstall.Tests
{
    static class Helpers
    {
        /// <summary>A private field of a page (the designer's controls are private).</summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>Selects exactly the given features (ids of AvalibleFeatures), install mode.</summary>
        public static void Select(params int[] ids)
        {
            foreach (ITM_FEATURE feature in ITM_INSTALL.AvalibleFeatures)
                feature.Selected = ids.Contains(feature.Id);
            ITM_INSTALL.INSTALLATION_MODE = INSTALLATION_MODE.INSTALL;
        }

        public static Form1 OpenWizard()
        {
            var form = new Form1();
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>Lets queued UI work (background workers' completions) run.</summary>
        public static void Pump(int milliseconds = 300)
        {
            var end = System.DateTime.Now.AddMilliseconds(milliseconds);
            while (System.DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>Raises a control's event the way the window does (OnEnter, OnValidating).</summary>
        public static void Raise(Control control, string method, System.EventArgs args)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { args });
        }

        /// <summary>
        /// Answers every message box (or other dialog of the given type) shown until the returned
        /// object is disposed (Yes/No questions with the given answer, the others are closed),
        /// adding their captions to the given list.
        /// </summary>
        public static System.IDisposable AnswerMessageBoxes(DialogResult answer, System.Collections.Generic.ICollection<string> captions = null, string formType = "MessageBoxForm")
        {
            var stop = new Stopper();
            new System.Threading.Thread(() =>
            {
                while (!stop.Stopped)
                {
                    try
                    {
                        foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == formType).ToList())
                            box.BeginInvoke(new System.Action(() =>
                            {
                                if (captions != null && box.DialogResult == DialogResult.None)
                                    captions.Add(box.Text);
                                box.DialogResult = answer;
                            }));
                    }
                    catch (System.InvalidOperationException)
                    {
                        // The list changed while it was read.
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }) { IsBackground = true }.Start();
            return stop;
        }

        private class Stopper : System.IDisposable
        {
            public volatile bool Stopped;

            public void Dispose()
            {
                Stopped = true;
            }
        }

        public static T Page<T>(Form1 form, FlowControl.Tab tab) where T : Control
        {
            return (T)form.tabControl.TabPages[(int)tab].Controls[0];
        }
    }
}
