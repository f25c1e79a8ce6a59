/*
 * Runs the installer in two passes over the selected packages. The first pass fetches each item's
 * setup file, either by FTP or by an asynchronous HTTP download. The second pass calls Install on
 * every item and interprets the returned code. A shared exit flag ties the passes together: a
 * failed or declined download skips the whole install pass, and a fatal result or a user's refusal
 * stops it midway. Progress goes to logger as ItemIndex over the total item count, and flow is
 * told when work starts and ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Net;
using testinstall.Usefull;

namespace testinstall.Installations
{
    /// <summary>
    /// Klasa wykoująca instalację
    /// </summary>
    public class MainInstallator
    {
        /// <summary>
        /// Kontrola aktualnego postępu prac instalatora
        /// </summary>
        private int ItemIndex = 0;

        /// <summary>
        /// Lista obiektów instalacyjnych
        /// </summary>
        public List<Package> Packages { get; set; }

        /// <summary>
        /// Okno tekstowe logu instalacji
        /// </summary>
        public TextBox txtLog { get; set; }

        /// <summary>
        /// Pasek postępu
        /// </summary>
        public ProgressBar progrMain { get; set; }

        private Logger logger;

        /// <summary>
        /// A new event is created before each asynchronous download attempt. Completed sets it, so
        /// Install waits until the WebClient has finished.
        /// </summary>
        private AutoResetEvent notifier;

        /// <summary>
        /// flow may be null, and every call on it is guarded.
        /// </summary>
        private FlowControl flow { get; set; }

        public Package CurrentPackage { get; set; }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="flow"></param>
        public MainInstallator(Logger logger, FlowControl flow)
        {
            Packages = new List<Package>();
            this.logger = logger;
            this.txtLog = txtLog;
            this.progrMain = progrMain;
            this.flow = flow;
            this.AllFilesDownloaded = false;
        }

        /// <summary>
        /// Shared between the FTP branch of Install, Completed and the retry loop. An item skipped
        /// because its file already exists leaves the previous item's value in place.
        /// </summary>
        public bool CurrentFileDownloaded = false;

        /// <summary>
        /// Rozpoczęcie instalacji
        /// </summary>
        /// <returns></returns>
        public bool Install()
        {
            if (flow != null)
                flow.SetInstallationStarted();


            // The temp setup folder is created up front, and the result-1000 path later deletes
            // setup files from it.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetTempPath() + "ITM Setup Files");

            Summary();

            logger.Send(ITM_INSTALL.LANG_IS_EN ? "Installation started" : "Rozpoczęcie instalacji", true, false);
            bool exit = false;

            foreach (Package package in Packages)
            {
                this.CurrentPackage = package;

                // Once a download has failed, the remaining packages are passed over without
                // downloading, although CurrentPackage is still updated first.
                if (exit) continue;

                foreach (Item item in package.Items)
                {
                    if (item.FileExist())
                        continue;

                    // Items whose file is already present skip the download. Of the IsInstalled
                    // states, Yes, NotApplicable and No all proceed, and any other status skips
                    // the item. IsInstalled may be called up to three times per check.
                    if (item.IsInstalled() == Item.InstalledStatus.Yes
                                    ||
                                    item.IsInstalled() == Item.InstalledStatus.NotApplicable ||
                                    item.IsInstalled() == Item.InstalledStatus.No)
                    {
                    }
                    else
                    {
                        continue;
                    }

                    logger.Send(string.Format(ITM_INSTALL.LANG_IS_EN ? "Downloading: {0}" : "Pobieranie: {0}", item.Name), false, false);

                    // An FtpPatch starting with "ftp" is fetched synchronously with anonymous
                    // credentials, and anything else goes to the WebClient path.
                    if (item.FtpPatch.StartsWith("ftp"))
                    {
                        try
                        {
                            DownloadFile("anonymous", "", item.FtpPatch, item.WorkingDirectory + item.FileName);
                            CurrentFileDownloaded = true;
                        }
                        catch (Exception e)
                        {
                            logger.Send(e.Message, false, true);
                            CurrentFileDownloaded = false;
                            // An FTP failure gives no retry prompt: exit is set, and the check
                            // below ends this package's downloads.
                            exit = true;
                        }
                    }
                    else
                    {
                        // notifier must exist before DownloadInstaller starts, because Completed
                        // calls Set on it. WaitOne then blocks until that happens.
                        notifier = new AutoResetEvent(false);
                        DownloadInstaller(item);
                        notifier.WaitOne();
                        notifier.Dispose();

                        // The user may retry any number of times. Answering No sets exit, tries to
                        // delete the partial file and leaves CurrentFileDownloaded false.
                        while (CurrentFileDownloaded == false)
                        {
                            DialogResult result = MessageBox.Show(
                                (ITM_INSTALL.LANG_IS_EN ? "File download " : "Pobieranie pliku ") + item.Name +
                                (ITM_INSTALL.LANG_IS_EN ? " failed, do you want to try again? Check if computer has access to internet." : " nie powiodło się, czy spróbować ponownie?. Upewnij się że komputer ma dostęp do internetu."),
                                ITM_INSTALL.LANG_IS_EN ? "Download failed" : "Błąd pobierania", MessageBoxButtons.YesNo);

                            if (result == DialogResult.Yes)
                            {
                                notifier = new AutoResetEvent(false);
                                DownloadInstaller(item);
                                notifier.WaitOne();
                                notifier.Dispose();
                            }
                            else
                            {
                                exit = true;
                                try
                                {
                                    File.Delete(item.WorkingDirectory + item.FileName);
                                }
                                catch
                                {
                                }

                                break;
                            }

                            // A successful retry leaves the loop, and a failed one asks again.
                            if (CurrentFileDownloaded)
                            {
                                break;
                            }
                        }

                    }

                    if (CurrentFileDownloaded)
                        logger.Send(ITM_INSTALL.LANG_IS_EN ? "Download completed." : "Pobrano.", false, false);
                    else
                    {
                        logger.Send(ITM_INSTALL.LANG_IS_EN ? "Downlaod fail" : "Nie pobrano.", false, true);
                        // This branch is reached only with exit already set. Only the inner loop
                        // is broken here; the outer loop then skips later packages, and the
                        // install pass does not run.
                        break;
                    }
                }
            }

            // This is set even when a download failed, so it only marks the end of the download
            // pass.
            this.AllFilesDownloaded = true;

            // The install pass runs only when every needed download succeeded.
            if (!exit)
            {

                foreach (Package package in Packages)
                {
             
                    // flow receives a start notice and an end notice for every package, in
                    // addition to the outer pair at the start and end of Install.
                    if (flow != null)
                        flow.SetInstallationStarted();
             

                    foreach (Item item in package.Items)
                    {

                        int result = 0;

                        // Items in any state other than Yes, NotApplicable or No are not
                        // installed, but they still count toward progress.
                        if (item.IsInstalled() == Item.InstalledStatus.Yes
                            ||
                            item.IsInstalled() == Item.InstalledStatus.NotApplicable ||
                            item.IsInstalled() == Item.InstalledStatus.No)
                        {
                        }
                        else
                        {
                            ItemIndex++;
                            logger.SetProgress(GetProgress());
                            continue;
                        }

                        logger.Send(string.Format(ITM_INSTALL.LANG_IS_EN ? "Installation: {0}" : "Instalacja: {0}", item.Name), false, false);

                        try
                        {
                            // An exception is logged together with its inner exception and turned
                            // into code 1000.
                            result = item.Install();
                        }
                        catch (Exception e)
                        {
                            logger.Send("--- EXCEPTION ---", false, false);
                            logger.Send(e.ToString(), false, false);

                            if (e.InnerException != null)
                            {
                                logger.Send("   --- INNER EXCEPTION ---", false, false);
                                logger.Send(e.InnerException.ToString(), false, false);
                                logger.Send("   --- INNER EXCEPTION ---", false, false);
                            }

                            logger.Send("--- EXCEPTION ---", false, false);

                            // Apart from the NET35_NAME item, code 1000 is handled below like a
                            // damaged setup file and ends the installation.
                            result = 1000;
                        }

                        if (result != 0)
                        {
                            // For the item whose FileName is NET35_NAME, any non-zero code is
                            // ignored and installation continues.
                            if (item.FileName == ITM_INSTALL.NET35_NAME)
                            {
                            }
                            else
                            {
                                logger.Send(string.Format(ITM_INSTALL.LANG_IS_EN ? "FAIL, process returned code: {0}" : "NIEPOWODZENIE, proces zwrócił kod: {0}", result), false, true);

                                // 1638 and 23 are logged as notes after the failure line, and
                                // installation continues.
                                if (result == 1638)
                                {
                                    if (ITM_INSTALL.LANG_IS_EN)
                                        logger.Send("Kod 1638 - Newer version of " + item.Name + " is already installed, installation continues.", false, false);
                                    else
                                        logger.Send("Kod 1638 - Nowsza wersja " + item.Name + " jest już zainstalowana, kontynuacja instalacji.", false, false);
                                }


                                if (result == 23)
                                {
                                    logger.Send("Instalacja powiodła się, jednak poprawka KB2999266 nie mogła zostać zainstalowana.", false, false);
                                }



                                // Codes 3010, 1000, 1638 and 23 have their own handling. Any other
                                // non-zero code asks the user, and answering No sets exit.
                                if (result != 3010 && result != 1000 && result != 1638 && result != 23)
                                {
                                    string error_Msg = "Błąd pliku instalacyjnego: " + item.Name + "(" + item.FileName + ")";
                                    if (item.FileName == ITM_INSTALL.NET35_NAME)
                                    {
                                        error_Msg = string.Format("Nie udało się zainstalować .NET Framework 3.5, składnik jest niezbędny do instalacji serwera SQL.\r\n Jeśli korzystasz z serwera może być konieczna instalacja odpowiednich ról.", ITM_INSTALL.NET35_NAME);
                                    }

                                    if (ITM_INSTALL.LANG_IS_EN)
                                    {
                                        if (MessageBox.Show(error_Msg + "\r\nDo you want to continue?", "Do you want to continue?", MessageBoxButtons.YesNo) == DialogResult.No)
                                        {
                                            exit = true;
                                        }
                                    }
                                    else
                                    {
                                        if (MessageBox.Show(error_Msg + "\r\nCzy kontynuować instalację?", "Kontynuować instalację?", MessageBoxButtons.YesNo) == DialogResult.No)
                                        {
                                            exit = true;
                                        }
                                    }
                                }

                                // 3010 logs the restart warning and continues without asking.
                                if (ITM_INSTALL.LANG_IS_EN)
                                {
                                    if (result == 3010) logger.Send("COMPUTER RESTART IS REQUIRED AFTER INSTALLATION!", true, true);
                                }
                                else
                                {
                                    if (result == 3010) logger.Send("WYMAGANY RESTART KOMPUTERA PO ZAKOŃCZENIU PRACY INSTALATORA", true, true);
                                }

                                if (result == 1000)
                                {
                                    if (ITM_INSTALL.LANG_IS_EN)
                                    {
                                        logger.Send("SOME INSTALLERS MAY BE COMPROMISED. PLEASE RESTART THE INSTALLER.", true, true);

                                        MessageBox.Show("Installator will remove installator file. Please restart the installer.", "Critical error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    }
                                    else
                                    {
                                        logger.Send("USZKODZONY PLIK INSTALACYJNY! URUCHOM PONOWNIE INSTALATOR.", true, true);

                                        MessageBox.Show("Plik instalacyjny został uszkodzony, nastąpi jego próba usunięcia. Uruchom ponownie instalator.", "Błąd krytyczny", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    }

                                    try
                                    {
                                        // Deletes from the temp setup folder, not from
                                        // item.WorkingDirectory, and ignores errors. exit is set
                                        // either way.
                                        File.Delete(Path.Combine(Path.GetTempPath(), @"ITM Setup Files\" + item.FileName));
                                    }
                                    catch
                                    {
                                    }

                                    exit = true;
                                }
                            }
                        }

                        // Leaving before ItemIndex++ means the failed item is not counted in
                        // progress.
                        if (exit)
                        {
                            break;
                        }

                        ItemIndex++;
                        logger.SetProgress(GetProgress());
                    }

                    if (flow != null)
                        flow.SetInstallationEnded();

                    if (exit)
                    {
                        break;
                    }
                }
            }

            logger.Send(ITM_INSTALL.LANG_IS_EN ? "Installation ended" : "Zakończenie instalacji", true, false);
            // Success is reported through this global rather than through the return value, which
            // is always true.
            ITM_INSTALL.INSTALLATION_SUCCESSFUL = !exit;

            if (exit)
            {
                if (ITM_INSTALL.LANG_IS_EN)
                    logger.Send("INSTALLATION FAILED !", false, true);
                else
                    logger.Send("INSTALACJA NIE POWIODŁA SIĘ !", false, true);

                InformServerAboutInstallStatus(false);
            }
            else
            {
                InformServerAboutInstallStatus(true);
            }

            if (flow != null)
                flow.SetInstallationEnded();

            return true;
        }

        private void InformServerAboutInstallStatus(bool success)
        {
            try
            {
                // Only DEMO installations report. The request carries the upper-cased CD_KEY and
                // "1" or "0", and any error, including an HTTP failure, is swallowed.
                if (ITM_INSTALL.INSTALLATION_VERSION == INSTALLATION_VERSION.DEMO)
                {
                    string status = success ? "1" : "0";
                    HttpWebRequest request = HttpHelper.GetDefaultClient("http://demo.product-vendor.example/install/" + ITM_INSTALL.CD_KEY.ToUpper() + "/" + status);
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    if (response != null)
                        response.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Usunięcie programu ( Niedokończone )
        /// </summary>
        /// <returns></returns>
        public bool UnInstall()
        {
            if (flow != null)
                flow.SetInstallationStarted();

            logger.Send("Rozpoczęcie usuwania składników programu", true, false);
            // Any item whose Remove returns false clears this flag, but removal goes on with the
            // remaining items.
            ITM_INSTALL.INSTALLATION_SUCCESSFUL = true;

            foreach (Package package in Packages)
            {
                logger.Send(string.Format("{0}", package.Name), true, false);

                foreach (Item item in package.Items)
                {
                    // ItemIndex is not reset here, so numbering and progress continue from its
                    // current value.
                    logger.Send(string.Format("({0})> {1}", ItemIndex, item.Name), false, false);
                    bool result = item.Remove();

                    if (!result)
                    {
                        logger.Send(string.Format("({0})> NIEPOWODZENIE", ItemIndex), false, true);
                        ITM_INSTALL.INSTALLATION_SUCCESSFUL = false;
                    }

                    // Progress advances for every item, whether Remove succeeded or not.
                    ItemIndex++;
                    logger.SetProgress(GetProgress());
                }
            }

            logger.Send("Zakończenie usuwania składników programu.", true, false);
            if (flow != null)
                flow.SetInstallationEnded();

            return true;
        }

        /// <summary>
        /// Funkcja wyliczająca aktualny postęp
        /// </summary>
        /// <returns></returns>
        private int GetProgress()
        {
            // Counts items across all packages on each call. For example, packages of 2, 3 and 5
            // items give 10, and with ItemIndex 4 the result is (int)(4 / 10.0 * 100) = 40.
            int itemcount = 0;
            Packages.ForEach(p => itemcount += p.Items.Count);

            return (int)((double)ItemIndex / itemcount * 100.0);
        }

        /// <summary>
        /// Logs a header and then one line per package name, before any download starts.
        /// </summary>
        private void Summary()
        {
            logger.Send(ITM_INSTALL.LANG_IS_EN ? "Selected features" : "Wybrane funkcje", true, false);
            foreach (Package p in Packages)
            {
                logger.Send(string.Format("{0}", p.Name), false, false);
            }
        }

        public bool AllFilesDownloaded { get; set; }

        private void DownloadInstaller(Item inst)
        {
            // These ServicePointManager settings are process-wide and stay in effect for later
            // requests.
            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            string destinationFilePath = inst.WorkingDirectory + inst.FileName;

            // Completed disposes this client when the download ends, and the field keeps a
            // reference to the most recent one.
            webClient = HttpHelper.DefaultWebClient();
            webClient.DownloadFileCompleted += Completed;
            webClient.DownloadProgressChanged += ProgressChanged;
            // This fixed User-Agent header is sent with the download request.
            string userAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
            webClient.Headers.Add(HttpRequestHeader.UserAgent, userAgent);
            // Returns at once. Completion, whether success or failure, arrives through Completed,
            // which Install waits for on notifier.
            webClient.DownloadFileAsync(new Uri(inst.FtpPatch), destinationFilePath);

            return;
        }

        public WebClient webClient;

        private void DownloadFile(string userName, string password, string ftpSourceFilePath, string localDestinationFilePath)
        {
            int bytesRead = 0;
            // Data is copied in 2048-byte chunks straight to the destination file, which
            // FileMode.Create creates or truncates.
            byte[] buffer = new byte[2048];
            long total_bytes = 1;
            long totalBytesRead = 1;

            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ftpSourceFilePath);
            request.Method = WebRequestMethods.Ftp.DownloadFile;
            request.Credentials = new NetworkCredential(userName, password);

            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            // The reported ContentLength is the divisor for the percentage.
            total_bytes = response.ContentLength;

            Stream reader = response.GetResponseStream();
            FileStream fileStream = new FileStream(localDestinationFilePath, FileMode.Create);

            while (true)
            {
                // percent is computed before each read from the bytes written so far, and
                // totalBytesRead starts at 1. For a 4096-byte file the loop reports 0% after the
                // first chunk and 50% after the second, then breaks on the empty read.
                totalBytesRead += bytesRead;
                int percent = (int)(((double)totalBytesRead / total_bytes) * 100);

                bytesRead = reader.Read(buffer, 0, buffer.Length);

                if (bytesRead == 0) break;

                fileStream.Write(buffer, 0, bytesRead);
                logger.SetProgress(percent);
            }
            // Progress is reset to 0 once the stream ends, as Completed does for HTTP downloads.
            logger.SetProgress(0);

            fileStream.Close();

            response.Close();
        }

        /// <summary>
        /// Shows WebClient's percentage while an HTTP download runs, replacing the item-based
        /// progress until Completed resets it to 0.
        /// </summary>
        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            logger.SetProgress(e.ProgressPercentage);
        }

        private void Completed(object sender, AsyncCompletedEventArgs e)
        {
            // A failed download shows the error, and the retry decision is left to the loop in
            // Install.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                CurrentFileDownloaded = false;
            }
            else
            {
                CurrentFileDownloaded = true;
            }

            logger.SetProgress(0);
            ((WebClient)sender).Dispose();

            // Set must come last, because once it fires Install reads CurrentFileDownloaded and
            // may create a new notifier for a retry.
            notifier.Set();
        }
    }
}
