// Stand-in for SQL Server, for runs and tests on machines that have none: it speaks as much TDS
// as System.Data.SqlClient needs (pre-login without encryption, SQL login, SQL batches and
// sp_executesql calls) on 127.0.0.1 only, and runs each statement on SQLite, one file per
// database in the data folder. Only what SQLite lacks of the service's T-SQL is rewritten.
// Usage: SqlServer PORT DATAFOLDER
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    static class Program
    {
        public static string Folder;

        static void Main(string[] args)
        {
            Folder = Path.GetFullPath(args[1]);
            Directory.CreateDirectory(Folder);
            if (FindDatabase("master") == null)
                File.WriteAllBytes(Path.Combine(Folder, "master.db"), new byte[0]);
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:{0}, data in {1}", args[0], Folder);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// The file of a database, or null; names compare regardless of case, as SQL Server's.
        /// </summary>
        public static string FindDatabase(string name)
        {
            return Directory.GetFiles(Folder, "*.db")
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        public static List<string> Databases()
        {
            var names = Directory.GetFiles(Folder, "*.db").Select(Path.GetFileNameWithoutExtension)
                .Where(n => !n.Equals("master", StringComparison.OrdinalIgnoreCase)).OrderBy(n => n).ToList();
            names.Insert(0, "master");
            return names;
        }
    }

    class Session
    {
        const byte TabularResult = 0x04, DoneToken = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        const int PacketSize = 4096;
        // SQL_Latin1_General_CP1_CI_AS: LCID 0x0409, flags 0x00D0, sort id 52.
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly Regex Identity = new Regex(@"\bIDENTITY\s*\(\s*1\s*,\s*1\s*\)", RegexOptions.IgnoreCase);
        static readonly Regex CreateDatabase = new Regex(@"^\s*CREATE\s+DATABASE\s+\[((?:[^\]]|\]\])+)\]\s*;?\s*$", RegexOptions.IgnoreCase);

        readonly TcpClient client;
        readonly NetworkStream stream;
        string loginDatabase;
        SqliteConnection db;

        public Session(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    // A pooled connection comes back with the reset flag in the header; nothing
                    // is to reset, as a session never leaves its login's database.
                    byte[] data;
                    byte type = Receive(out data);
                    byte[] answer;
                    try
                    {
                        switch (type)
                        {
                            case 0x12: answer = PreLogin(); break;
                            case 0x10: if (!Login(data)) return; continue;
                            case 0x01:
                                int headers = BitConverter.ToInt32(data, 0);
                                answer = Execute(Encoding.Unicode.GetString(data, headers, data.Length - headers), new List<KeyValuePair<string, object>>(), false);
                                break;
                            case 0x03: answer = Rpc(data); break;
                            // An attention only gets its acknowledgment and nothing is cancelled.
                            // Each request is answered before the next is read, whereas SQL Server
                            // stops the batch that is running.
                            case 0x06: answer = Done(DoneToken, DoneAttention, 0, 0); break;
                            default: throw new NotSupportedException("TDS message " + type);
                        }
                    }
                    catch (Exception e) when (!(e is IOException))
                    {
                        answer = Failure(50000, e.Message, DoneToken);
                    }
                    Send(answer);
                }
            }
            catch (IOException) { }
            finally
            {
                db?.Dispose();
                client.Close();
            }
        }

        byte Receive(out byte[] data)
        {
            var message = new MemoryStream();
            byte type;
            while (true)
            {
                byte[] header = ReadExactly(8);
                type = header[0];
                int length = (header[2] << 8) | header[3];
                message.Write(ReadExactly(length - 8));
                if ((header[1] & 0x01) != 0) break;
            }
            data = message.ToArray();
            return type;
        }

        byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            stream.ReadExactly(buffer, 0, count);
            return buffer;
        }

        void Send(byte[] payload)
        {
            int offset = 0;
            byte id = 1;
            do
            {
                int size = Math.Min(PacketSize - 8, payload.Length - offset);
                bool last = offset + size == payload.Length;
                var packet = new byte[size + 8];
                packet[0] = TabularResult;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((size + 8) >> 8);
                packet[3] = (byte)(size + 8);
                packet[6] = id++;
                Array.Copy(payload, offset, packet, 8, size);
                stream.Write(packet, 0, packet.Length);
                offset += size;
            } while (offset < payload.Length);
        }

        /// <summary>
        /// Encryption is always answered as not supported, so a client that requires an encrypted
        /// connection fails here, while SQL Server itself can encrypt the connection with TLS.
        /// </summary>
        static byte[] PreLogin()
        {
            // Options: version, encryption (2: not supported), instance, thread id, MARS.
            byte[][] values = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            var w = new BinaryWriter(new MemoryStream());
            int offset = values.Length * 5 + 1;
            for (int i = 0; i < values.Length; i++)
            {
                w.Write((byte)i);
                w.Write(BigEndian((ushort)offset));
                w.Write(BigEndian((ushort)values[i].Length));
                offset += values[i].Length;
            }
            w.Write((byte)0xFF);
            foreach (byte[] value in values) w.Write(value);
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        static byte[] BigEndian(ushort value)
        {
            return new[] { (byte)(value >> 8), (byte)value };
        }

        /// <summary>
        /// The login's user name and password are never read, so any credentials are accepted,
        /// while SQL Server rejects wrong ones with error 18456.
        /// </summary>
        bool Login(byte[] data)
        {
            string database = Encoding.Unicode.GetString(data, BitConverter.ToUInt16(data, 68), BitConverter.ToUInt16(data, 70) * 2);
            if (database == "") database = "master";
            if (Program.FindDatabase(database) == null)
            {
                Send(Failure(4060, "Cannot open database \"" + database + "\" requested by the login. The login failed.", DoneToken));
                return false;
            }
            loginDatabase = database;
            db = new SqliteConnection("Data Source=" + Program.FindDatabase(database));
            db.Open();
            var w = new BinaryWriter(new MemoryStream());
            EnvChange(w, 1, BVarChar(database), BVarChar("master"));
            EnvChange(w, 7, new[] { (byte)Collation.Length }.Concat(Collation).ToArray(), new byte[] { 0 });
            EnvChange(w, 4, BVarChar(PacketSize.ToString()), BVarChar(PacketSize.ToString()));
            byte[] name = BVarChar("Microsoft SQL Server");
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + name.Length + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            w.Write(name);
            w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
            w.Write(Done(DoneToken, 0, 0, 0));
            Send(((MemoryStream)w.BaseStream).ToArray());
            return true;
        }

        static void EnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(1 + newValue.Length + oldValue.Length));
            w.Write(type);
            w.Write(newValue);
            w.Write(oldValue);
        }

        static byte[] BVarChar(string text)
        {
            return new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();
        }

        static byte[] UsVarChar(string text)
        {
            return BitConverter.GetBytes((ushort)text.Length).Concat(Encoding.Unicode.GetBytes(text)).ToArray();
        }

        static byte[] Done(byte token, ushort status, ushort command, long count)
        {
            var w = new BinaryWriter(new MemoryStream());
            w.Write(token);
            w.Write(status);
            w.Write(command);
            w.Write(count);
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        static byte[] Failure(int number, string message, byte token)
        {
            var w = new BinaryWriter(new MemoryStream());
            w.Write(ErrorToken(number, message));
            w.Write(Done(token, DoneError, 0, 0));
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        static byte[] ErrorToken(int number, string message)
        {
            byte[] text = UsVarChar(message), server = BVarChar(""), procedure = BVarChar("");
            var w = new BinaryWriter(new MemoryStream());
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + text.Length + server.Length + procedure.Length + 4));
            w.Write(number);
            w.Write((byte)1);
            w.Write((byte)(number == 4060 ? 11 : 16));
            w.Write(text);
            w.Write(server);
            w.Write(procedure);
            w.Write(1);
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        /// <summary>
        /// An RPC request: sp_executesql (procedure id 10) with its statement, its parameter
        /// declarations and the named values.
        /// </summary>
        byte[] Rpc(byte[] data)
        {
            int p = BitConverter.ToInt32(data, 0);
            int nameLength = BitConverter.ToUInt16(data, p);
            p += 2;
            string procedure;
            if (nameLength == 0xFFFF)
            {
                procedure = BitConverter.ToUInt16(data, p) == 10 ? "sp_executesql" : "#" + BitConverter.ToUInt16(data, p);
                p += 2;
            }
            else
            {
                procedure = Encoding.Unicode.GetString(data, p, nameLength * 2);
                p += nameLength * 2;
            }
            p += 2;
            // Only sp_executesql runs here. Any other procedure, system or user, gets error 2812,
            // which SQL Server gives only for a procedure that does not exist.
            if (!procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                return Failure(2812, "Could not find stored procedure '" + procedure + "'.", DoneProc);
            var parameters = new List<KeyValuePair<string, object>>();
            while (p < data.Length)
            {
                int length = data[p++];
                string name = Encoding.Unicode.GetString(data, p, length * 2);
                p += length * 2 + 1;
                parameters.Add(new KeyValuePair<string, object>(name, ReadValue(data, ref p)));
            }
            return Execute((string)parameters[0].Value, parameters.Skip(2).ToList(), true);
        }

        static object ReadValue(byte[] data, ref int p)
        {
            byte type = data[p++];
            switch (type)
            {
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                    int max = BitConverter.ToUInt16(data, p);
                    p += 2;
                    bool text = type != 0xA5 && type != 0xAD;
                    if (text) p += 5;
                    var raw = new MemoryStream();
                    if (max == 0xFFFF)
                    {
                        ulong total = BitConverter.ToUInt64(data, p);
                        p += 8;
                        if (total == ulong.MaxValue) return DBNull.Value;
                        for (int chunk; (chunk = BitConverter.ToInt32(data, p)) != 0; p += chunk)
                        {
                            p += 4;
                            raw.Write(data, p, chunk);
                        }
                        p += 4;
                    }
                    else
                    {
                        int length = BitConverter.ToUInt16(data, p);
                        p += 2;
                        if (length == 0xFFFF) return DBNull.Value;
                        raw.Write(data, p, length);
                        p += length;
                    }
                    if (!text) return raw.ToArray();
                    return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(raw.ToArray()) : Encoding.Latin1.GetString(raw.ToArray());
                case 0x26: case 0x68: case 0x6D: case 0x6F:
                    p++;
                    int size = data[p++];
                    int at = p;
                    p += size;
                    if (size == 0) return DBNull.Value;
                    if (type == 0x6D) return size == 4 ? BitConverter.ToSingle(data, at) : BitConverter.ToDouble(data, at);
                    if (type == 0x6F)
                    {
                        DateTime day = size == 4
                            ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(data, at)).AddMinutes(BitConverter.ToUInt16(data, at + 2))
                            : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(data, at)).AddMilliseconds(BitConverter.ToUInt32(data, at + 4) * 10 / 3.0);
                        // Datetime parameters reach SQLite as text in this form, so stored dates
                        // come back as nvarchar strings rather than as datetime values as on SQL
                        // Server.
                        return day.ToString("yyyy-MM-dd HH:mm:ss.fff");
                    }
                    return size == 1 ? data[at] : size == 2 ? BitConverter.ToInt16(data, at) : size == 4 ? BitConverter.ToInt32(data, at) : BitConverter.ToInt64(data, at);
                // Parameter types other than those above, such as decimal, date or datetime2, end
                // the request with an error, though SQL Server accepts them.
                default:
                    throw new NotSupportedException("TDS type 0x" + type.ToString("X2"));
            }
        }

        /// <summary>
        /// Runs a batch and answers with its result sets and row counts, each closed by a DONE (in
        /// a procedure call, DONEINPROC, then the return status and DONEPROC).
        /// </summary>
        byte[] Execute(string sql, List<KeyValuePair<string, object>> parameters, bool rpc)
        {
            var w = new BinaryWriter(new MemoryStream());
            byte done = rpc ? DoneInProc : DoneToken;
            ushort error = 0;
            Match create = CreateDatabase.Match(sql);
            try
            {
                // CREATE DATABASE is recognised only as a lone statement with a bracketed name.
                // SQL Server also takes unbracketed names and options, which here go on to SQLite
                // instead.
                if (create.Success)
                {
                    string name = create.Groups[1].Value.Replace("]]", "]");
                    if (Program.FindDatabase(name) != null)
                        throw new InvalidOperationException("Database '" + name + "' already exists. Choose a different database name.");
                    File.WriteAllBytes(Path.Combine(Program.Folder, name + ".db"), new byte[0]);
                }
                else
                {
                    using (SqliteCommand command = db.CreateCommand())
                    {
                        command.CommandText = Translate(sql, command);
                        foreach (var parameter in parameters)
                            command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            do
                            {
                                if (reader.FieldCount > 0)
                                    WriteRows(w, reader, done);
                            } while (reader.NextResult());
                            string verb = Regex.Match(sql, @"^\s*(\w+)").Groups[1].Value.ToUpperInvariant();
                            ushort code = verb == "INSERT" ? (ushort)0xC3 : verb == "UPDATE" ? (ushort)0xC5 : verb == "DELETE" ? (ushort)0xC4 : (ushort)0;
                            if (code != 0)
                                w.Write(Done(done, DoneMore | DoneCount, code, reader.RecordsAffected));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Apart from an existing database (1801), every failure carries number 50000 and
                // SQLite's own message, not SQL Server's number and text for that error.
                w.Write(ErrorToken(create.Success ? 1801 : 50000, e.Message));
                error = DoneError;
            }
            if (rpc)
            {
                w.Write((byte)0x79);
                w.Write(0);
                w.Write(Done(DoneProc, error, 0, 0));
            }
            else
            {
                w.Write(Done(DoneToken, error, 0, 0));
            }
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        /// <summary>
        /// One result set: whole numbers that fit in 32 bits as int, larger ones as bigint, reals
        /// as float, anything else as nvarchar(max), NULL as NULL.
        /// </summary>
        static void WriteRows(BinaryWriter w, SqliteDataReader reader, byte done)
        {
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            var kinds = new int[reader.FieldCount];
            foreach (object[] row in rows)
                for (int i = 0; i < row.Length; i++)
                {
                    // Column types come from the values returned, not from declared types. An
                    // empty result set makes every column nvarchar(max), and a date column arrives
                    // as nvarchar, whereas SQL Server reports each column's declared type.
                    int kind = row[i] is DBNull ? 0 : row[i] is long l ? (l >= int.MinValue && l <= int.MaxValue ? 1 : 2) : row[i] is double ? 3 : 4;
                    kinds[i] = Math.Max(kinds[i], kind);
                }
            w.Write((byte)0x81);
            w.Write((ushort)kinds.Length);
            for (int i = 0; i < kinds.Length; i++)
            {
                w.Write(0);
                w.Write((ushort)0x0001);
                if (kinds[i] == 1 || kinds[i] == 2) w.Write(new byte[] { 0x26, (byte)(kinds[i] == 1 ? 4 : 8) });
                else if (kinds[i] == 3) w.Write(new byte[] { 0x6D, 8 });
                else
                {
                    w.Write(new byte[] { 0xE7, 0xFF, 0xFF });
                    w.Write(Collation);
                }
                w.Write(BVarChar(reader.GetName(i)));
            }
            foreach (object[] row in rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    object value = row[i];
                    if (kinds[i] == 1 || kinds[i] == 2 || kinds[i] == 3)
                    {
                        if (value is DBNull) w.Write((byte)0);
                        else if (kinds[i] == 1) { w.Write((byte)4); w.Write((int)(long)value); }
                        else if (kinds[i] == 2) { w.Write((byte)8); w.Write((long)value); }
                        else { w.Write((byte)8); w.Write(Convert.ToDouble(value)); }
                    }
                    else if (value is DBNull) w.Write(ulong.MaxValue);
                    else
                    {
                        byte[] text = Encoding.Unicode.GetBytes(value is byte[] bytes ? Convert.ToHexString(bytes) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                        w.Write((ulong)text.Length);
                        if (text.Length > 0)
                        {
                            w.Write(text.Length);
                            w.Write(text);
                        }
                        w.Write(0);
                    }
                }
            }
            w.Write(Done(done, DoneMore | DoneCount, 0xC1, rows.Count));
        }

        /// <summary>
        /// Rewrites what SQLite lacks: INFORMATION_SCHEMA.TABLES and sys.databases as subqueries,
        /// the [dbo]. prefix, IDENTITY(1,1) as an autoincrementing key, CLUSTERED, index options
        /// and filegroups. Names compare regardless of case, as under SQL Server's collation.
        /// </summary>
        string Translate(string sql, SqliteCommand command)
        {
            sql = Regex.Replace(sql, @"\bINFORMATION_SCHEMA\.TABLES\b", m =>
            {
                command.Parameters.AddWithValue("@stand_in_catalog", loginDatabase);
                // This view has only table_name, table_schema (always dbo) and table_catalog, and
                // lists tables only. SQL Server's INFORMATION_SCHEMA.TABLES also has TABLE_TYPE
                // and lists views.
                return "(SELECT name COLLATE NOCASE AS table_name, 'dbo' AS table_schema, @stand_in_catalog AS table_catalog" +
                    " FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%')";
            }, RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bsys\.databases\b", m =>
            {
                List<string> names = Program.Databases();
                for (int i = 0; i < names.Count; i++)
                    command.Parameters.AddWithValue("@stand_in_database" + i, names[i]);
                // Only database_id and name exist here, and ids run from 1 for master and then by
                // name. Unlike SQL Server's sys.databases, there are no tempdb, model or msdb.
                return "(SELECT column1 AS database_id, column2 COLLATE NOCASE AS name FROM (VALUES " +
                    string.Join(", ", names.Select((name, i) => "(" + (i + 1) + ", @stand_in_database" + i + ")")) + "))";
            }, RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\[dbo\]\.", "", RegexOptions.IgnoreCase);
            if (Identity.IsMatch(sql))
            {
                sql = Identity.Replace(sql, "PRIMARY KEY AUTOINCREMENT");
                sql = Regex.Replace(sql, @",\s*PRIMARY\s+KEY\s+CLUSTERED\s*\([^)]*\)", " ", RegexOptions.IgnoreCase);
            }
            sql = Regex.Replace(sql, @"\bCLUSTERED\b", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bWITH\s*\([^)]*\)", "", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"\bON\s*\[PRIMARY\]", "", RegexOptions.IgnoreCase);
        }
    }
}
