using System;
using System.Windows.Forms;

namespace testinstall
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // The IIS library is not shipped beside the .exe: it is embedded and handed out here.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) => EmbeddedAssembly.Get(args.Name);
            EmbeddedAssembly.Load("testinstall.Microsoft.Web.Administration.dll", "Microsoft.Web.Administration.dll");

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
