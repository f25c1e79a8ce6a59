/*
 * A fixed-size dialog that tells the user, in Polish, that the SQL server needs .NET Framework 3.5
 * and that on Windows Server it has to be added through Server Manager's Add Roles and Features
 * rather than by an installer. Its single OK button closes it with DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace testinstall.UserControls
{
    /// <summary>
    /// Instrukcja dodania funkcji .NET Framework 3.5 w Windows Server.
    /// </summary>
    public class FormFrameworkHelpInstall : Form
    {
        public FormFrameworkHelpInstall()
        {
            Text = ".NET Framework 3.5";
            ClientSize = new Size(480, 220);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            var label = new Label
            {
                Text = "Serwer SQL wymaga .NET Framework 3.5, którego w Windows Server nie można zainstalować instalatorem.\r\n\r\n" +
                       "Otwórz Menedżer serwera, wybierz Zarządzaj > Dodaj role i funkcje, a na liście funkcji zaznacz " +
                       "„Funkcje programu .NET Framework 3.5”. Po zakończeniu instalacji funkcji kliknij OK.",
                Location = new Point(15, 15),
                Size = new Size(450, 150)
            };
            // Setting DialogResult on the button makes a click close the modal dialog with OK, and
            // AcceptButton below lets the Enter key do the same.
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(385, 180) };
            Controls.Add(label);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
