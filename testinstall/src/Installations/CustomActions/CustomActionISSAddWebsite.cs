/*
 * Points a web application at its database and publishes it in IIS. Install first rewrites the
 * four database_* entries of app\config\parameters.ini under Source. It then stops the site named
 * "Default Web Site" and turns off its auto start. Finally, if no site with the configured name
 * exists, it adds one with the configured binding and Source\web as its root. Each IIS step
 * commits through its own ServerManager. Any exception shows a message box and returns 1, and by
 * then the ini file may already have been rewritten.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Web.Administration;

namespace testinstall.Installations.CustomActions
{
    class CustomActionISSAddWebsite : CustomAction
    {
        private string Source;
        /// <summary>
        /// These initial values never survive, because the only constructor assigns every one of
        /// these fields.
        /// </summary>
        private String Host = @"127.0.0.1\ITM13";
        private String DatabaseName = @"SBA-IT12";
        private string User = @"SBA_USER";
        private string Password = "<DATABASE_PASSWORD>";
        private string WebsiteAddress = "*:80:";
        private string WebsiteName = "ITManager Helpdesk";

        public CustomActionISSAddWebsite(string Source, string Host, string DatabaseName, string User, string Password, string WebsiteAddress, string WebsiteName) : base("", "")
        {
            this.Source = Source;
            this.Host = Host;
            this.DatabaseName = DatabaseName;
            this.User = User;
            this.Password = Password;
            this.WebsiteAddress = WebsiteAddress;
            this.WebsiteName = WebsiteName;
            Name = "Dodawanie strony WWW";
            Description = "Dodawanie strony WWW";
        }

        public override int Install()
        {
            try
            {
                string file = Source + "\\app\\config\\parameters.ini";
                string[] lines = File.ReadAllLines(file);
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i];
                    // Matching is a case-sensitive prefix test on the exact text "key =", so
                    // "database_host=x" without the space is left unchanged. A matched line is
                    // replaced whole by "key = value".
                    if (line.StartsWith("database_host ="))
                    {
                        line = string.Format("database_host = {0}", Host);
                    }
                    else if (line.StartsWith("database_name ="))
                    {
                        line = string.Format("database_name = {0}", DatabaseName);
                    }
                    else if (line.StartsWith("database_user ="))
                    {
                        line = string.Format("database_user = {0}", User);
                    }
                    else if (line.StartsWith("database_password ="))
                    {
                        line = string.Format("database_password = {0}", Password);
                    }

                    lines[i] = line;
                }
                System.IO.File.WriteAllLines(file, lines);

                using (ServerManager iisManager = new ServerManager())
                {
                    Site defaultSite = iisManager.Sites.FirstOrDefault(s => s.Name == "Default Web Site");
                    if (defaultSite != null)
                    {
                        // This runs only when a site with that exact name exists. Stop halts it
                        // now, and ServerAutoStart = false keeps it from starting automatically
                        // when IIS starts.
                        defaultSite.Stop();
                        defaultSite.ServerAutoStart = false;
                        iisManager.CommitChanges();
                    }
                }

                using (ServerManager serverManager = new ServerManager())
                {
                    bool siteExists = serverManager.Sites.Any(s => s.Name == WebsiteName);
                    //Dodanie strony jeżeli nie istnieje
                    if (!siteExists) { 
                        // The binding format is IP:port:host, so "*:80:" listens on all addresses
                        // on port 80 with no host name. A site that already has this name keeps
                        // its old binding and path, because this branch is skipped.
                        var site = serverManager.Sites.Add(WebsiteName, "http", WebsiteAddress, Source + "\\web");
                        site.ServerAutoStart = true;
                        serverManager.CommitChanges();
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                return 1;
            }

            return 0;
        }

        public override bool Remove()
        {
            return false;
        }

        public override Item.InstalledStatus IsInstalled()
        {
            return Item.InstalledStatus.NotApplicable;
        }
    }
}
