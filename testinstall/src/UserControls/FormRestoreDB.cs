/*
 * A dialog that restores a database from a backup file onto the server passed to its constructor.
 * The browse button fills the path box from a file dialog, and the name box starts with
 * ITM_INSTALL.DB_NAME. The restore button calls Restore, which gives the server, name and file to
 * CustomActionRestoreITMDatabase, runs its Install and reports the outcome in a message box.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using testinstall.Installations.CustomActions;

namespace testinstall.UserControls
{
    /// <summary>
    /// Przywracanie bazy danych z pliku kopii na wybranym serwerze.
    /// </summary>
    public class FormRestoreDB : Form
    {
        private readonly string serverName;
        public readonly TextBox txtBackup = new TextBox();
        public readonly TextBox txtDatabaseName = new TextBox();

        public FormRestoreDB(string serverName)
        {
            this.serverName = serverName;
            Text = "Przywracanie bazy danych - " + serverName;
            ClientSize = new Size(460, 170);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Controls.Add(new Label { Text = "Plik kopii zapasowej:", Location = new Point(15, 15), AutoSize = true });
            txtBackup.SetBounds(15, 38, 340, 24);
            var browse = new Button { Text = "Wybierz...", Location = new Point(365, 37) };
            browse.Click += (sender, e) =>
            {
                using (var dialog = new OpenFileDialog { Filter = "Kopia bazy (*.bak)|*.bak|Wszystkie pliki|*.*" })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        txtBackup.Text = dialog.FileName;
                }
            };
            Controls.Add(new Label { Text = "Nazwa bazy danych:", Location = new Point(15, 72), AutoSize = true });
            txtDatabaseName.SetBounds(15, 95, 340, 24);
            txtDatabaseName.Text = ITM_INSTALL.DB_NAME;
            var restore = new Button { Text = "Przywróć", Location = new Point(365, 130) };
            restore.Click += (sender, e) => Restore();
            Controls.AddRange(new Control[] { txtBackup, browse, txtDatabaseName, restore });
        }

        public int Restore()
        {
            // The action gets only the file name; the folder goes separately into WorkingDirectory
            // below, so C:\Backups\itm.bak becomes the file itm.bak in the folder C:\Backups\ with
            // its trailing separator.
            var action = new CustomActionRestoreITMDatabase(serverName, txtDatabaseName.Text, Path.GetFileName(txtBackup.Text));
            // With no file chosen the action keeps its default folder and fails as with any missing file.
            if (!string.IsNullOrWhiteSpace(txtBackup.Text))
                action.WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(txtBackup.Text)) + Path.DirectorySeparatorChar;
            // Install returns 0 on success, and any other value is shown as a failure. The same
            // value is returned to callers that call Restore directly, while the button's handler
            // ignores it.
            int result = action.Install();
            if (result == 0)
                MessageBox.Show("Baza danych została przywrócona.", "Przywracanie bazy danych", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show("Nie udało się przywrócić bazy danych.", "Przywracanie bazy danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return result;
        }
    }
}
