/*
 * An empty form type with no controls or behaviour of its own.
 */
using System.Windows.Forms;

namespace testinstall.UserControls
{
    public class FormRestoreDBRemotly : Form
    {
    }
}
