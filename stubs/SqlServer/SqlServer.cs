// Stand-in SQL Server, so the database page and the database custom actions run on a machine
// without one. It speaks TDS to System.Data.SqlClient as Mono runs it:
// - TCP on the loopback address (--port, default 1433), without encryption;
// - the SQL Browser answer on UDP 1434 for its instance name (--instance, default ITM), so
//   "127.0.0.1\ITM" reaches it;
// - SQL logins only: the pairs it is started with (--login USER:PASSWORD, repeatable); any other
//   gets the login-failed error 18456;
// - plain SQL batches and parameterised sp_executesql calls, run for real on SQLite (one file a
//   database in --data, default a new temp folder), returning rows, row counts and errors as SQL
//   Server does. CREATE DATABASE and USE are handled here; [names] become SQLite's "names".
// At start it runs the installer's own create script (ITManager.exe beside it, resource
// "create"), batch by batch, split on GO lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Start runs two background loops: one gives each accepted TCP connection its own Session, and
    /// the other answers SQL Browser queries with this instance's TCP port. A Session reads whole
    /// TDS messages, builds each reply in a Tokens buffer, sends it, and keeps its current database
    /// from one message to the next. RunScript drives Session.Execute with no connection, so the
    /// create script and the clients work on the same SQLite files that DatabaseFile names. Main
    /// reads its arguments in pairs, runs the create script, then starts.
    /// </summary>
    public class SqlServer
    {
        private readonly TcpListener listener;
        private readonly UdpClient browser;
        private readonly string instance;
        private readonly Dictionary<string, string> logins;
        public readonly string DataFolder;

        public SqlServer(int port, string instance, IDictionary<string, string> logins, string dataFolder, int browserPort = 1434)
        {
            this.instance = instance;
            this.logins = new Dictionary<string, string>(logins, StringComparer.OrdinalIgnoreCase);
            DataFolder = dataFolder;
            Directory.CreateDirectory(dataFolder);
            listener = new TcpListener(IPAddress.Loopback, port);
            browser = new UdpClient(new IPEndPoint(IPAddress.Loopback, browserPort));
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            listener.Start();
            Background(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Background(() => new Session(this, client).Run());
                }
            });
            Background(() =>
            {
                while (true)
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] request = browser.Receive(ref from);
                    string asked = request.Length > 1 ? Encoding.ASCII.GetString(request, 1, request.Length - 1).TrimEnd('\0') : "";
                    // 2 and 3: list every instance; 4: only the instance named.
                    if (request.Length == 0 || (request[0] == 4 && !asked.Equals(instance, StringComparison.OrdinalIgnoreCase)))
                        continue;
                    // Only this one instance is listed, with a fixed version, whereas SQL Browser
                    // lists each instance on the machine with its own version.
                    byte[] text = Encoding.ASCII.GetBytes(string.Format(
                        "ServerName;{0};InstanceName;{1};IsClustered;No;Version;15.0.2000.5;tcp;{2};;", Dns.GetHostName(), instance, Port));
                    byte[] answer = new byte[] { 5, (byte)text.Length, (byte)(text.Length >> 8) }.Concat(text).ToArray();
                    browser.Send(answer, answer.Length, from);
                }
            });
        }

        public void Stop()
        {
            listener.Stop();
            browser.Close();
        }

        private static void Background(Action action)
        {
            new Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException || e is IOException)
                {
                    // Stopped, or the client went away.
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Runs a script batch by batch (split on GO lines); returns the errors.</summary>
        public List<string> RunScript(string script)
        {
            var session = new Session(this, null);
            var errors = new List<string>();
            foreach (string batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                if (batch.Trim().Length == 0)
                    continue;
                var tokens = new Tokens();
                session.Execute(batch, new List<SqliteParameter>(), tokens, false);
                errors.AddRange(tokens.Errors);
            }
            return errors;
        }

        internal string DatabaseFile(string name)
        {
            return Path.Combine(DataFolder, name + ".db");
        }

        internal bool CheckLogin(string user, string password)
        {
            string expected;
            return logins.TryGetValue(user, out expected) && expected == password;
        }

        public static int Main(string[] args)
        {
            int port = 1433, browserPort = 1434;
            string instance = "ITM", data = Path.Combine(Path.GetTempPath(), "sqlserver-standin-" + Guid.NewGuid().ToString("N"));
            var logins = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--browser-port": browserPort = int.Parse(args[i + 1]); break;
                    case "--instance": instance = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                    case "--login":
                        int colon = args[i + 1].IndexOf(':');
                        logins[args[i + 1].Substring(0, colon)] = args[i + 1].Substring(colon + 1);
                        break;
                }
            }
            var server = new SqlServer(port, instance, logins, data, browserPort);
            string installer = Path.Combine(Path.GetDirectoryName(typeof(SqlServer).Assembly.Location), "ITManager.exe");
            string create = new ResourceManager("testinstall.Properties.Resources", Assembly.LoadFrom(installer)).GetString("create");
            foreach (string error in server.RunScript(create))
                Console.WriteLine(error);
            server.Start();
            Console.WriteLine("SQL Server stand-in: 127.0.0.1,{0} (instance {1}), data in {2}", server.Port, instance, data);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }

    /// <summary>One client connection: TDS messages in, token streams out.</summary>
    internal class Session
    {
        private const int PacketSize = 4096;
        private readonly SqlServer server;
        private readonly TcpClient client;
        private string database = "master";

        public Session(SqlServer server, TcpClient client)
        {
            this.server = server;
            this.client = client;
        }

        public void Run()
        {
            using (client)
            {
                Stream stream = client.GetStream();
                while (true)
                {
                    byte type;
                    byte[] message = Receive(stream, out type);
                    if (message == null)
                        return;
                    var tokens = new Tokens();
                    switch (type)
                    {
                        case 0x12:
                            Send(stream, PreLoginAnswer());
                            continue;
                        case 0x10:
                            if (!Login(message, tokens))
                            {
                                Send(stream, tokens.ToArray());
                                return;
                            }
                            break;
                        case 0x01:
                            Execute(Ucs2(message, Headers(message), message.Length - Headers(message)), new List<SqliteParameter>(), tokens, false);
                            break;
                        case 0x03:
                            Rpc(message, tokens);
                            break;
                        case 0x06:
                            // Attention is acknowledged at once, and nothing is cancelled, because
                            // a batch always runs to its end before the next message is read; SQL
                            // Server stops the running request instead.
                            tokens.Done(0xFD, 0x20, 0, 0);
                            break;
                        default:
                            tokens.Error(0, "Request type " + type + " is not supported by this stand-in.");
                            tokens.Done(0xFD, 0x02, 0, 0);
                            break;
                    }
                    Send(stream, tokens.ToArray());
                }
            }
        }

        private static byte[] Receive(Stream stream, out byte type)
        {
            var message = new MemoryStream();
            type = 0;
            while (true)
            {
                byte[] header = ReadExactly(stream, 8);
                if (header == null)
                    return null;
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] body = ReadExactly(stream, length - 8);
                if (body == null)
                    return null;
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0)
                    return message.ToArray();
            }
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int read = stream.Read(buffer, done, count - done);
                if (read <= 0)
                    return null;
                done += read;
            }
            return buffer;
        }

        private static void Send(Stream stream, byte[] payload)
        {
            int offset = 0, packet = 1;
            do
            {
                int size = Math.Min(PacketSize - 8, payload.Length - offset);
                bool last = offset + size == payload.Length;
                int length = size + 8;
                stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)(length >> 8), (byte)length, 0, 0, (byte)packet++, 0 }, 0, 8);
                stream.Write(payload, offset, size);
                offset += size;
            } while (offset < payload.Length);
            stream.Flush();
        }

        /// <summary>Version, no encryption, no instance check, no thread id, no MARS.</summary>
        private static byte[] PreLoginAnswer()
        {
            return new byte[]
            {
                0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF,
                15, 0, 0x07, 0xD0, 0, 0, 2, 0, 0
            };
        }

        private bool Login(byte[] login, Tokens tokens)
        {
            // Only the user name, password and database are read from the login record; the rest
            // of it is ignored.
            Func<int, string> field = at => Ucs2(login, BitConverter.ToUInt16(login, at), BitConverter.ToUInt16(login, at + 2) * 2);
            string user = field(40);
            byte[] password = new byte[BitConverter.ToUInt16(login, 46) * 2];
            Array.Copy(login, BitConverter.ToUInt16(login, 44), password, 0, password.Length);
            for (int i = 0; i < password.Length; i++)
            {
                // TDS sends the password with each byte's halves swapped and XORed with 0xA5.
                int b = password[i] ^ 0xA5;
                password[i] = (byte)(((b & 0x0F) << 4) | (b >> 4));
            }
            string requested = field(68);
            if (!server.CheckLogin(user, Encoding.Unicode.GetString(password)))
            {
                tokens.Error(18456, string.Format("Login failed for user '{0}'.", user), 14, 1);
                tokens.Done(0xFD, 0x02, 0, 0);
                return false;
            }
            if (requested.Length > 0)
            {
                if (!File.Exists(server.DatabaseFile(requested)))
                {
                    tokens.Error(4060, string.Format("Cannot open database \"{0}\" requested by the login. The login failed.", requested), 11, 1);
                    tokens.Error(18456, string.Format("Login failed for user '{0}'.", user), 14, 1);
                    tokens.Done(0xFD, 0x02, 0, 0);
                    return false;
                }
                database = requested;
            }
            tokens.EnvChange(1, database, "master");
            // The packet size is always announced as 4096, whatever size the client asked for,
            // where SQL Server takes the client's requested size.
            tokens.EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
            tokens.Collation();
            tokens.LoginAck();
            tokens.Done(0xFD, 0, 0, 0);
            return true;
        }

        /// <summary>Length of the ALL_HEADERS part that starts SQL batch and RPC messages.</summary>
        private static int Headers(byte[] message)
        {
            return message.Length >= 4 ? BitConverter.ToInt32(message, 0) : 0;
        }

        private static string Ucs2(byte[] data, int offset, int count)
        {
            return Encoding.Unicode.GetString(data, offset, count);
        }

        /// <summary>sp_executesql: the statement, its parameter list, then the parameters.</summary>
        private void Rpc(byte[] message, Tokens tokens)
        {
            var reader = new BinaryReader(new MemoryStream(message));
            reader.ReadBytes(Headers(message));
            int nameLength = reader.ReadUInt16();
            bool executeSql = nameLength == 0xFFFF
                ? reader.ReadUInt16() == 10
                : Encoding.Unicode.GetString(reader.ReadBytes(nameLength * 2)).Equals("sp_executesql", StringComparison.OrdinalIgnoreCase);
            reader.ReadUInt16();
            var values = new List<KeyValuePair<string, object>>();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                string name = Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadByte() * 2));
                // The status byte is skipped, so output parameters are taken as inputs and no
                // value is sent back for them, unlike SQL Server.
                reader.ReadByte();
                values.Add(new KeyValuePair<string, object>(name, ReadValue(reader)));
            }
            if (!executeSql || values.Count == 0)
            {
                // Any procedure other than sp_executesql, and a call with no parameters, gets 2812
                // without the procedure's name, which SQL Server puts in the message.
                tokens.Error(2812, "Could not find stored procedure.", 16, 62);
                tokens.Done(0xFE, 0x02, 0, 0);
                return;
            }
            var parameters = values.Skip(2).Select(v => new SqliteParameter(v.Key, v.Value ?? DBNull.Value)).ToList();
            Execute(values[0].Value as string ?? "", parameters, tokens, true);
            tokens.ReturnStatus(0);
            tokens.Done(0xFE, 0, 0, 0);
        }

        private static object ReadValue(BinaryReader reader)
        {
            byte type = reader.ReadByte();
            switch (type)
            {
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                {
                    int maximum = reader.ReadUInt16();
                    bool text = type != 0xA5 && type != 0xAD;
                    if (text)
                        reader.ReadBytes(5);
                    byte[] bytes = maximum == 0xFFFF ? ReadPlp(reader) : ReadShortValue(reader);
                    if (bytes == null)
                        return null;
                    if (!text)
                        return bytes;
                    return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.UTF8.GetString(bytes);
                }
                case 0x26: case 0x68: case 0x6D:
                {
                    reader.ReadByte();
                    int length = reader.ReadByte();
                    if (length == 0)
                        return null;
                    byte[] bytes = reader.ReadBytes(length);
                    if (type == 0x6D)
                        return length == 4 ? BitConverter.ToSingle(bytes, 0) : BitConverter.ToDouble(bytes, 0);
                    long value = 0;
                    for (int i = length - 1; i >= 0; i--)
                        value = (value << 8) | bytes[i];
                    return length < 8 && (bytes[length - 1] & 0x80) != 0 && type == 0x26 ? value - (1L << (8 * length)) : value;
                }
                // Date, decimal and the other parameter types not listed above are refused here,
                // where SQL Server accepts them.
                default:
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported by this stand-in.");
            }
        }

        private static byte[] ReadShortValue(BinaryReader reader)
        {
            int length = reader.ReadUInt16();
            return length == 0xFFFF ? null : reader.ReadBytes(length);
        }

        private static byte[] ReadPlp(BinaryReader reader)
        {
            if (reader.ReadUInt64() == ulong.MaxValue)
                return null;
            var bytes = new MemoryStream();
            for (int chunk = reader.ReadInt32(); chunk > 0; chunk = reader.ReadInt32())
                bytes.Write(reader.ReadBytes(chunk), 0, chunk);
            return bytes.ToArray();
        }

        /// <summary>Runs one batch and writes its results, counts or error as tokens.</summary>
        public void Execute(string sql, List<SqliteParameter> parameters, Tokens tokens, bool inProcedure)
        {
            byte done = inProcedure ? (byte)0xFF : (byte)0xFD;
            string text = Regex.Replace(sql, @"^\s*--.*$", "", RegexOptions.Multiline).Trim().TrimEnd(';').Trim();
            // These match only when the batch holds nothing but that one statement, with no
            // options; inside a longer batch they go to SQLite and fail there, whereas SQL Server
            // runs them.
            Match create = Regex.Match(text, @"^CREATE\s+DATABASE\s+\[?([^\]\s]+)\]?$", RegexOptions.IgnoreCase);
            Match use = Regex.Match(text, @"^USE\s+\[?([^\]\s]+)\]?$", RegexOptions.IgnoreCase);
            if (create.Success)
            {
                string file = server.DatabaseFile(create.Groups[1].Value);
                if (File.Exists(file))
                {
                    tokens.Error(1801, string.Format("Database '{0}' already exists. Choose a different database name.", create.Groups[1].Value), 16, 3);
                    tokens.Done(done, 0x02, 0, 0);
                    return;
                }
                SqliteConnection.CreateFile(file);
                tokens.Done(done, 0, 0, 0);
                return;
            }
            if (use.Success)
            {
                if (!File.Exists(server.DatabaseFile(use.Groups[1].Value)))
                {
                    tokens.Error(911, string.Format("Database '{0}' does not exist. Make sure that the name is entered correctly.", use.Groups[1].Value), 16, 1);
                    tokens.Done(done, 0x02, 0, 0);
                    return;
                }
                tokens.EnvChange(1, use.Groups[1].Value, database);
                database = use.Groups[1].Value;
                tokens.Done(done, 0, 0, 0);
                return;
            }
            try
            {
                // Each batch opens its own connection, so temporary tables and open transactions
                // do not last into the next batch as they do in a SQL Server session.
                using (var connection = new SqliteConnection("Data Source=" + server.DatabaseFile(database) + ";Version=3;"))
                {
                    connection.Open();
                    // Only [bracketed] names are rewritten; other T-SQL, such as TOP or GETDATE(),
                    // reaches SQLite as written and fails or acts as SQLite defines it.
                    var command = new SqliteCommand(Regex.Replace(text, @"\[([^\]]+)\]", "\"$1\""), connection);
                    parameters.ForEach(p => command.Parameters.Add(p));
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount == 0)
                                continue;
                            var rows = new List<object[]>();
                            while (reader.Read())
                            {
                                var row = new object[reader.FieldCount];
                                reader.GetValues(row);
                                rows.Add(row);
                            }
                            tokens.Rows(Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray(), rows);
                            tokens.Done(done, 0x11, 0xC1, rows.Count);
                        } while (reader.NextResult());
                        tokens.Done(done, 0x10, 0, Math.Max(reader.RecordsAffected, 0));
                    }
                }
            }
            catch (SqliteException e)
            {
                // Only missing tables and UNIQUE failures get SQL Server's numbers, each UNIQUE
                // failure being called a primary-key violation; any other SQLite error comes back
                // as 102 with SQLite's own text.
                Match table = Regex.Match(e.Message, "no such table: (\\S+)");
                if (table.Success)
                    tokens.Error(208, string.Format("Invalid object name '{0}'.", table.Groups[1].Value), 16, 1);
                else if (e.Message.Contains("UNIQUE constraint failed"))
                    tokens.Error(2627, "Violation of PRIMARY KEY constraint. Cannot insert duplicate key. " + e.Message, 14, 1);
                else
                    tokens.Error(102, e.Message, 15, 1);
                tokens.Done(done, 0x02, 0, 0);
            }
        }
    }

    /// <summary>A TDS token stream (little-endian unless said).</summary>
    internal class Tokens
    {
        private readonly MemoryStream stream = new MemoryStream();
        private readonly BinaryWriter writer;
        public readonly List<string> Errors = new List<string>();

        public Tokens()
        {
            writer = new BinaryWriter(stream);
        }

        public byte[] ToArray()
        {
            return stream.ToArray();
        }

        private static byte[] BVarChar(string text)
        {
            return new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();
        }

        public void Error(int number, string message, byte severity = 16, byte state = 1)
        {
            Errors.Add(number + ": " + message);
            byte[] body = BitConverter.GetBytes(number).Concat(new[] { state, severity })
                .Concat(BitConverter.GetBytes((ushort)message.Length)).Concat(Encoding.Unicode.GetBytes(message))
                .Concat(BVarChar("STANDIN")).Concat(BVarChar("")).Concat(BitConverter.GetBytes(1)).ToArray();
            writer.Write((byte)0xAA);
            writer.Write((ushort)body.Length);
            writer.Write(body);
        }

        public void Done(byte token, ushort status, ushort command, long count)
        {
            writer.Write(token);
            writer.Write(status);
            writer.Write(command);
            writer.Write(count);
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            byte[] body = new[] { type }.Concat(BVarChar(newValue)).Concat(BVarChar(oldValue)).ToArray();
            writer.Write((byte)0xE3);
            writer.Write((ushort)body.Length);
            writer.Write(body);
        }

        /// <summary>Latin1_General_CI_AS.</summary>
        public void Collation()
        {
            writer.Write((byte)0xE3);
            writer.Write((ushort)8);
            writer.Write(new byte[] { 7, 5, 0x09, 0x04, 0xD0, 0x00, 0x34, 0 });
        }

        public void LoginAck()
        {
            byte[] body = new byte[] { 1, 0x74, 0x00, 0x00, 0x04 }.Concat(BVarChar("Microsoft SQL Server")).Concat(new byte[] { 15, 0, 0x07, 0xD0 }).ToArray();
            writer.Write((byte)0xAD);
            writer.Write((ushort)body.Length);
            writer.Write(body);
        }

        public void ReturnStatus(int value)
        {
            writer.Write((byte)0x79);
            writer.Write(value);
        }

        /// <summary>
        /// Column metadata and rows. A column holding whole numbers is bigint, one holding other
        /// numbers float, anything else nvarchar(4000).
        /// </summary>
        public void Rows(string[] names, List<object[]> rows)
        {
            char[] kinds = names.Select((n, i) =>
            {
                object first = rows.Select(r => r[i]).FirstOrDefault(v => v != null && !(v is DBNull));
                if (first is long || first is int || first is short || first is byte || first is bool)
                    return 'i';
                return first is double || first is float || first is decimal ? 'f' : 's';
            }).ToArray();
            writer.Write((byte)0x81);
            writer.Write((ushort)names.Length);
            for (int i = 0; i < names.Length; i++)
            {
                writer.Write(0);
                writer.Write((ushort)0x0009);
                if (kinds[i] == 's')
                    writer.Write(new byte[] { 0xE7, 0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34 });
                else
                    writer.Write(new byte[] { kinds[i] == 'i' ? (byte)0x26 : (byte)0x6D, 8 });
                writer.Write(BVarChar(names[i]));
            }
            foreach (object[] row in rows)
            {
                writer.Write((byte)0xD1);
                for (int i = 0; i < names.Length; i++)
                {
                    bool isNull = row[i] == null || row[i] is DBNull;
                    if (kinds[i] == 's')
                    {
                        if (isNull)
                        {
                            writer.Write((ushort)0xFFFF);
                            continue;
                        }
                        byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(row[i]));
                        writer.Write((ushort)text.Length);
                        writer.Write(text);
                    }
                    else if (isNull)
                        writer.Write((byte)0);
                    else
                    {
                        writer.Write((byte)8);
                        if (kinds[i] == 'i')
                            writer.Write(Convert.ToInt64(row[i]));
                        else
                            writer.Write(Convert.ToDouble(row[i]));
                    }
                }
            }
        }
    }
}
