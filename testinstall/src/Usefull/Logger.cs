using System;
using System.Drawing;
using System.Windows.Forms;

namespace testinstall.Usefull
{
    /// <summary>
    /// Writes the installation log and progress to the Installation page; safe to call from a
    /// worker thread.
    /// </summary>
    public class Logger
    {
        private readonly RichTextBox log;
        private readonly ProgressBar progress;

        public Logger(RichTextBox log, ProgressBar progress)
        {
            this.log = log;
            this.progress = progress;
        }

        /// <summary>
        /// Headings are bold, errors red.
        /// </summary>
        public void Send(string text, bool heading, bool error)
        {
            OnUiThread(() =>
            {
                log.SelectionStart = log.TextLength;
                log.SelectionFont = new Font(log.Font, heading ? FontStyle.Bold : FontStyle.Regular);
                log.SelectionColor = error ? Color.Red : log.ForeColor;
                log.AppendText(text + Environment.NewLine);
                log.ScrollToCaret();
            });
        }

        public void SetProgress(int percent)
        {
            OnUiThread(() => progress.Value = Math.Max(progress.Minimum, Math.Min(progress.Maximum, percent)));
        }

        private void OnUiThread(Action action)
        {
            if (log.InvokeRequired)
                log.Invoke(action);
            else
                action();
        }
    }
}
