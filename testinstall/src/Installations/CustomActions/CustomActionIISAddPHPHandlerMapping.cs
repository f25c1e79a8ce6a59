/*
 * Configures IIS to run PHP through Microsoft.Web.Administration. Install passes a fixed
 * php-cgi.exe location to AddHandlerMapping. On failure it shows the exception in a message box
 * and returns 1; on success it returns 0. Remove and IsInstalled do nothing, so the IIS
 * configuration is neither rolled back nor detected by this action.
 */
using System;

using Microsoft.Web.Administration;

namespace testinstall.Installations.CustomActions
{
    class CustomActionIISAddPHPHandlerMapping : CustomAction
    {
        private string installationPath;

        public CustomActionIISAddPHPHandlerMapping(string installationPath)
            : base()
        {
            this.installationPath = installationPath;
            this.Name = "Konfiguracja IIS";
            this.Description = "Handler mapping";
        }

        public override int Install()
        {
            try
            {
                // The path must name an existing php-cgi.exe, because IIS uses this same value
                // both as the FastCGI fullPath and as the handler's scriptProcessor.
                AddHandlerMapping(@"Default Web Site", "IT Manager PHP Fast CGI", @"C:\PHP\php-7.0.26\php-cgi.exe");
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString()); 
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

        /// <summary>
        /// Registers php-cgi.exe as a FastCGI application in applicationHost.config and maps *.php
        /// to it. Nothing is checked first, so a second run adds a second entry for the same path.
        /// A failed edit or commit is thrown to the caller.
        /// </summary>
        public static void AddHandlerMapping(string siteName, string name, string executablePath)
        {
            using (ServerManager serverManager = new ServerManager())
            {
                try
                {
                    Configuration config = serverManager.GetApplicationHostConfiguration();
                    ConfigurationSection fastCgiSection = config.GetSection("system.webServer/fastCgi");
					ConfigurationElementCollection fastCgiCollection = fastCgiSection.GetCollection();
					// CreateElement only builds the element. It joins the collection at Add below
					// and is persisted only by CommitChanges.
					ConfigurationElement add = fastCgiCollection.CreateElement("application");
					add["fullPath"] = executablePath;
					add["arguments"] = "";
					// Pool limits allow at most 4 php-cgi processes, each recycled after 10000
					// requests. The timeouts are in seconds: 300 idle, 30 without activity, and 90
					// per request.
					add["maxInstances"] = 4;
					add["idleTimeout"] = 300;
					add["activityTimeout"] = 30;
					add["requestTimeout"] = 90;
					add["instanceMaxRequests"] = 10000;
					add["protocol"] = "NamedPipe";
					add["flushNamedPipe"] = false;

					ConfigurationElementCollection envCollection = add.GetCollection("environmentVariables");
					ConfigurationElement env = envCollection.CreateElement("environmentVariable");
					// Matches instanceMaxRequests, so the PHP process and IIS use the same recycle
					// count of 10000.
					env["name"] = "PHP_FCGI_MAX_REQUESTS";
					env["value"] = "10000";
					envCollection.Add(env);

					fastCgiCollection.Add(add);

					ConfigurationSection handlersSection  = config.GetSection("system.webServer/handlers");
					ConfigurationElementCollection handlersCollection = handlersSection.GetCollection();
					ConfigurationElement addh = handlersCollection.CreateElement("add");
					addh["name"] = "PHP-FastCGI 70";
					addh["path"] = "*.php";
					addh["verb"] = "*";
					addh["modules"] = "FastCgiModule";
					addh["scriptProcessor"] = executablePath;
					addh["resourceType"] = "Either";
					addh["requireAccess"] = "Script";
					// AddAt(0) puts the mapping first in the handler list. IIS takes the first
					// matching handler, so *.php is matched before broader entries such as the
					// static-file handler.
					handlersCollection.AddAt(0, addh);

                    // Nothing reaches disk until this call. An exception thrown earlier leaves
                    // applicationHost.config unchanged.
                    serverManager.CommitChanges();
                }
                catch (Exception e) { throw; }
            }
        }
    }
}
