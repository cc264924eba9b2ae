// Stand-in for SQL Server, so that SQLMnE.Sql runs where no SQL Server does. It is not SQL Server:
// it speaks only the part of TDS 7.4 that System.Data.SqlClient sends for the library's calls
// (no TLS, no sign-in, integer result columns only) and hands each query to PostgreSQL through Npgsql.
// The database it serves is the one its Npgsql connection string names (pemis).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Npgsql;

namespace SQLMnE.Stubs
{
    public class TdsServer
    {
        public const string DefaultPostgres = "Host=/var/run/postgresql;Database=pemis";
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private readonly TcpListener _Listener;
        private readonly NpgsqlDataSource _Postgres;
        private readonly string _Database;

        public static void Main(string[] args)
        {
            TdsServer server = new TdsServer(args.Length > 0 ? int.Parse(args[0]) : 1433, args.Length > 1 ? args[1] : DefaultPostgres);
            Console.WriteLine("SQL Server stand-in on 127.0.0.1," + server.Port + " serving the PostgreSQL database " + server._Database);
            server.Run().Wait();
        }

        public TdsServer(int port, string postgres)
        {
            _Postgres = NpgsqlDataSource.Create(postgres);
            _Database = new NpgsqlConnectionStringBuilder(postgres).Database;
            _Listener = new TcpListener(IPAddress.Loopback, port);
            _Listener.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)_Listener.LocalEndpoint).Port; }
        }

        public async Task Run()
        {
            while (true)
            {
                TcpClient client = await _Listener.AcceptTcpClientAsync();
                client.NoDelay = true;
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    byte type;
                    byte[] message;
                    while ((message = ReadMessage(stream, out type)) != null)
                    {
                        MemoryStream reply = new MemoryStream();
                        BinaryWriter w = new BinaryWriter(reply, Encoding.Unicode);
                        bool open = true;
                        // Any other packet type closes the connection without a reply, including
                        // an attention. SQL Server, by contrast, answers an attention with a DONE.
                        if (type == 0x12)
                            PreLogin(w);
                        else if (type == 0x10)
                            open = Login(w, message);
                        else if (type == 0x01)
                            Batch(w, message);
                        else if (type == 0x03)
                            Rpc(w, message);
                        else
                            return;
                        WriteMessage(stream, reply.ToArray());
                        if (!open)
                            return;
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            while (true)
            {
                if (stream.ReadAtLeast(header, 8, false) < 8)
                    return null;
                type = header[0];
                byte[] payload = new byte[((header[2] << 8) | header[3]) - 8];
                stream.ReadExactly(payload);
                message.Write(payload);
                if ((header[1] & 0x01) != 0)
                    return message.ToArray();
            }
        }

        private static void WriteMessage(Stream stream, byte[] reply)
        {
            int offset = 0;
            byte packet = 1;
            do
            {
                int size = Math.Min(4088, reply.Length - offset);
                bool last = offset + size == reply.Length;
                // Every reply packet carries process id 51 whatever the session, where SQL Server
                // gives each session its own id.
                stream.Write(new byte[] { 0x04, (byte)(last ? 0x01 : 0x00), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 51, packet++, 0 });
                stream.Write(reply, offset, size);
                offset += size;
            }
            while (offset < reply.Length);
        }

        private static void PreLogin(BinaryWriter w)
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, MARS (off): five-byte entries, terminator, then their data.
            w.Write(new byte[] { 0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF });
            w.Write(new byte[] { 14, 0, 0, 0, 0, 0, 0x02, 0x00, 0x00 });
        }

        private bool Login(BinaryWriter w, byte[] login)
        {
            string user = Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, 40), 2 * BitConverter.ToUInt16(login, 42));
            string database = Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, 68), 2 * BitConverter.ToUInt16(login, 70));
            // Database names are compared without regard to case, so PEMIS opens pemis. An empty
            // name falls back to the served database, where SQL Server would open the login's
            // default database.
            if (database.Length > 0 && !string.Equals(database, _Database, StringComparison.OrdinalIgnoreCase))
            {
                Error(w, 4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.");
                Error(w, 18456, 14, "Login failed for user '" + user + "'.");
                Done(w, 0xFD, 0x02, 0, 0);
                return false;
            }
            EnvChange(w, 1, database.Length > 0 ? database : _Database, "master");
            w.Write((byte)0xE3);
            w.Write((ushort)8);
            w.Write((byte)7);
            w.Write((byte)5);
            w.Write(Collation);
            w.Write((byte)0);
            string name = "SQL Server stand-in";
            w.Write((byte)0xAD);
            w.Write((ushort)(10 + 2 * name.Length));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar(w, name);
            w.Write(new byte[] { 14, 0, 0, 0 });
            Done(w, 0xFD, 0, 0, 0);
            return true;
        }

        private void Batch(BinaryWriter w, byte[] batch)
        {
            int headers = BitConverter.ToInt32(batch, 0);
            string text = Encoding.Unicode.GetString(batch, headers, batch.Length - headers);
            Match use = Regex.Match(text, @"^\s*use\s+\[?(.*?)\]?\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            string database = use.Groups[1].Value.Replace("]]", "]");
            if (!use.Success)
            {
                Execute(w, text, new Dictionary<string, object>(), 0xFD);
                Done(w, 0xFD, 0, 0, 0);
            }
            else if (string.Equals(database, _Database, StringComparison.OrdinalIgnoreCase))
            {
                EnvChange(w, 1, database, _Database);
                Done(w, 0xFD, 0, 0, 0);
            }
            else
            {
                // A use naming any other database fails with error 911, since only one database is
                // served. SQL Server would switch to any database it holds.
                Error(w, 911, 16, "Database '" + database + "' does not exist. Make sure that the name is entered correctly.");
                Done(w, 0xFD, 0x02, 0, 0);
            }
        }

        private void Rpc(BinaryWriter w, byte[] rpc)
        {
            int pos = BitConverter.ToInt32(rpc, 0);
            ushort nameLength = BitConverter.ToUInt16(rpc, pos);
            bool executeSql = nameLength == 0xFFFF
                ? BitConverter.ToUInt16(rpc, pos + 2) == 10
                : string.Equals(Encoding.Unicode.GetString(rpc, pos + 2, 2 * nameLength), "sp_executesql", StringComparison.OrdinalIgnoreCase);
            pos += nameLength == 0xFFFF ? 6 : 4 + 2 * nameLength;
            // Each parameter: name, status, then NVARCHAR (0xE7, max length, collation, length, UCS-2 text);
            // sp_executesql's first is the statement, its second the declarations, the rest go to PostgreSQL by name.
            List<string> values = new List<string>();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            while (executeSql && pos < rpc.Length)
            {
                string name = Encoding.Unicode.GetString(rpc, pos + 1, 2 * rpc[pos]);
                pos += 1 + 2 * rpc[pos] + 1;
                if (rpc[pos] != 0xE7 || BitConverter.ToUInt16(rpc, pos + 1) == 0xFFFF)
                {
                    executeSql = false;
                    break;
                }
                ushort length = BitConverter.ToUInt16(rpc, pos + 8);
                string value = length == 0xFFFF ? null : Encoding.Unicode.GetString(rpc, pos + 10, length);
                pos += 10 + (length == 0xFFFF ? 0 : length);
                values.Add(value);
                if (values.Count > 2)
                    parameters[name] = value;
            }
            if (executeSql && values.Count > 0)
            {
                Execute(w, values[0], parameters, 0xFF);
                w.Write((byte)0x79);
                w.Write(0);
                Done(w, 0xFE, 0, 0xE0, 0);
            }
            else
            {
                Error(w, 50000, 16, "The SQL Server stand-in runs only sp_executesql with nvarchar parameters.");
                Done(w, 0xFE, 0x02, 0xE0, 0);
            }
        }

        // Runs the statement on PostgreSQL; each result goes back as COLMETADATA, ROWs and a DONE of the given token.
        // On an error (PostgreSQL's, or a result type it does not send) only an ERROR token goes back.
        private void Execute(BinaryWriter w, string sql, Dictionary<string, object> parameters, byte done)
        {
            MemoryStream results = new MemoryStream();
            BinaryWriter r = new BinaryWriter(results, Encoding.Unicode);
            try
            {
                // Each statement gets its own PostgreSQL connection, so temporary tables and
                // settings do not outlast it. A SQL Server session keeps them until it closes.
                using (NpgsqlConnection connection = _Postgres.OpenConnection())
                using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
                {
                    foreach (KeyValuePair<string, object> parameter in parameters)
                        command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        do
                        {
                            long count = reader.RecordsAffected < 0 ? 0 : reader.RecordsAffected;
                            if (reader.FieldCount > 0)
                                count = Rows(r, reader);
                            Done(r, done, 0x11, 0xC1, count);
                        }
                        while (reader.NextResult());
                    }
                }
                w.Write(results.ToArray());
            }
            catch (Exception ex)
            {
                Error(w, 50000, 16, ex.Message);
            }
        }

        private static long Rows(BinaryWriter r, NpgsqlDataReader reader)
        {
            byte[] sizes = new byte[reader.FieldCount];
            r.Write((byte)0x81);
            r.Write((ushort)reader.FieldCount);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                Type type = reader.GetFieldType(i);
                sizes[i] = (byte)(type == typeof(long) ? 8 : type == typeof(int) ? 4 : type == typeof(short) ? 2 : 0);
                if (sizes[i] == 0)
                    throw new NotSupportedException("The SQL Server stand-in returns integer columns only, not " + reader.GetDataTypeName(i) + ".");
                r.Write(0);
                r.Write((ushort)0x0001);
                r.Write((byte)0x26);
                r.Write(sizes[i]);
                BVarChar(r, reader.GetName(i));
            }
            long count = 0;
            while (reader.Read())
            {
                r.Write((byte)0xD1);
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    if (reader.IsDBNull(i))
                    {
                        r.Write((byte)0);
                        continue;
                    }
                    r.Write(sizes[i]);
                    r.Write(BitConverter.GetBytes(Convert.ToInt64(reader.GetValue(i))), 0, sizes[i]);
                }
                count++;
            }
            return count;
        }

        private static void EnvChange(BinaryWriter w, byte type, string newValue, string oldValue)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(3 + 2 * newValue.Length + 2 * oldValue.Length));
            w.Write(type);
            BVarChar(w, newValue);
            BVarChar(w, oldValue);
        }

        private static void Error(BinaryWriter w, int number, byte severity, string message)
        {
            string server = "stand-in";
            w.Write((byte)0xAA);
            w.Write((ushort)(14 + 2 * message.Length + 2 * server.Length));
            w.Write(number);
            w.Write((byte)1);
            w.Write(severity);
            w.Write((ushort)message.Length);
            w.Write(Encoding.Unicode.GetBytes(message));
            BVarChar(w, server);
            BVarChar(w, "");
            w.Write(1);
        }

        private static void Done(BinaryWriter w, byte token, ushort status, ushort command, long count)
        {
            w.Write(token);
            w.Write(status);
            w.Write(command);
            w.Write(count);
        }

        private static void BVarChar(BinaryWriter w, string value)
        {
            w.Write((byte)value.Length);
            w.Write(Encoding.Unicode.GetBytes(value));
        }
    }
}
