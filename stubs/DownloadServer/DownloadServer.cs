// Stand-in for the installer's download servers, and for the setup programs it downloads.
//
// Started as DownloadServer.exe [port] (default 8080, or DOWNLOAD_SERVER_PORT), it is a small
// HTTP server on 127.0.0.1 that the installer reaches as its proxy (http_proxy=http://127.0.0.1:PORT),
// so the addresses in the installer stay as they are. It serves, by file name, a stand-in for
// every file the installer downloads: zip archives holding what the custom actions read or edit,
// blank placeholders for the MSI packages, the database backup, system.acd and the demo console,
// and for each setup .exe a copy of this program. Anything else gets 404.
//
// Run under any other file name (as a downloaded setup program), it appends its name and
// arguments to the stand-ins' log (STUBS_LOG, default: the temp folder's stubs.log) and exits 0.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DownloadServer
{
    public class Server
    {
        private readonly TcpListener listener;
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public Server(int port)
        {
            byte[] setup = File.ReadAllBytes(typeof(Server).Assembly.Location);
            foreach (string name in new[] { "vc_redist.x64.exe", "nmap-6.47-setup.exe", "dotNetFx35setup.exe",
                "SQL2005.exe", "SQL2008_32.exe", "SQL2008_64.exe", "SQL2012_32.exe", "SQL2012_64.exe", "SQL2014_32.exe", "SQL2014_64.exe", "SQL2019_64.exe" })
                files[name] = setup;
            foreach (string name in new[] { "itm-agent.msi", "itm-server.msi", "itm-console.msi", "msodbcsql.msi", "itm.bak", "system.acd", "ITmanager.exe" })
                files[name] = new byte[0];
            files["itm.zip"] = Zip(
                "app/config/parameters.ini", "[parameters]\r\ndatabase_driver = pdo_sqlsrv\r\ndatabase_host = \r\ndatabase_name = \r\ndatabase_user = \r\ndatabase_password = \r\n",
                "app/cache/", null, "app/logs/", null, "web/uploads/", null,
                "web/index.php", "<?php\n");
            files["php-7.4.5.zip"] = Zip("php-7.4.5/php-cgi.exe", "", "php-7.4.5/php.ini", "");
            files["NetworkScanner-Console.zip"] = Zip("Bravinex.NetworkScanner.GUI.exe", "");
            files["NetworkScanner-Server.zip"] = Zip("Bravinex.NetworkScanner.Scheduler.exe", "");
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>Entries as name, text pairs; a name ending in / with null text is a folder.</summary>
        private static byte[] Zip(params string[] entries)
        {
            using (var memory = new MemoryStream())
            {
                using (var archive = new ZipArchive(memory, ZipArchiveMode.Create))
                {
                    for (int i = 0; i < entries.Length; i += 2)
                    {
                        ZipArchiveEntry entry = archive.CreateEntry(entries[i]);
                        if (entries[i + 1] != null)
                            using (var writer = new StreamWriter(entry.Open()))
                                writer.Write(entries[i + 1]);
                    }
                }
                return memory.ToArray();
            }
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => Answer(client)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception e) when (e is SocketException || e is InvalidOperationException)
                {
                    // Stopped.
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Answer(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string requestLine = reader.ReadLine() ?? "";
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                // "GET http://host/path/name HTTP/1.1" through a proxy, "GET /path/name" directly.
                string[] parts = requestLine.Split(' ');
                string target = parts.Length > 1 ? parts[1] : "";
                string name = Uri.UnescapeDataString(target.Substring(target.LastIndexOf('/') + 1));
                byte[] body;
                string status = files.TryGetValue(name, out body) ? "200 OK" : "404 Not Found";
                body = body ?? Encoding.ASCII.GetBytes("Not found");
                byte[] head = Encoding.ASCII.GetBytes(string.Format(
                    "HTTP/1.1 {0}\r\nContent-Type: application/octet-stream\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n", status, body.Length));
                stream.Write(head, 0, head.Length);
                if (parts[0] != "HEAD")
                    stream.Write(body, 0, body.Length);
            }
        }

        public static int Main(string[] args)
        {
            string self = Path.GetFileName(typeof(Server).Assembly.Location);
            if (!self.Equals("DownloadServer.exe", StringComparison.OrdinalIgnoreCase))
            {
                string log = Environment.GetEnvironmentVariable("STUBS_LOG");
                File.AppendAllText(string.IsNullOrEmpty(log) ? Path.Combine(Path.GetTempPath(), "stubs.log") : log,
                    self + " " + string.Join(" ", args) + Environment.NewLine);
                return 0;
            }
            string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("DOWNLOAD_SERVER_PORT");
            var server = new Server(string.IsNullOrEmpty(port) ? 8080 : int.Parse(port));
            server.Start();
            Console.WriteLine("Download server on 127.0.0.1:{0}", server.Port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
