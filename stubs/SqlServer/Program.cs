// SQL Server stand-in for ElnoLix: a small TDS server on a loopback port that takes
// System.Data.SqlClient through pre-login (no encryption), login, SQL batches, sp_executesql
// calls and transaction requests, and runs the T-SQL on tables in memory (Engine.cs).
// Start: SqlServerStub.exe <schema.sql> <port>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStub
{
    public static class Program
    {
        static void Main(string[] args)
        {
            Start(args[0], int.Parse(args[1]));
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Runs the schema script on a new database, then serves it on the port.</summary>
        public static void Start(string schemaPath, int port)
        {
            var db = new Database();
            new Session(db).Execute(File.ReadAllText(schemaPath), null, new List<Result>());
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => new Connection(db, client).Serve()) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }
    }

    class Connection
    {
        const int PacketSize = 4096;
        readonly Database db;
        readonly Session session;
        readonly NetworkStream stream;
        Action rollback;
        long transactionId;

        public Connection(Database db, TcpClient client)
        {
            this.db = db;
            session = new Session(db);
            stream = client.GetStream();
        }

        public void Serve()
        {
            try
            {
                byte type, status;
                byte[] message;
                while ((message = Receive(out type, out status)) != null)
                {
                    // SQL Server resets the whole session on this status, including SET options
                    // and, for 0x08, an open transaction. This stub only drops the session's temp
                    // tables, and a pending rollback is kept.
                    if ((status & 0x18) != 0) // reset connection
                        session.TempTables.Clear();
                    var reply = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                    var request = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
                    switch (type)
                    {
                        case 0x12: PreLogin(reply); break;
                        case 0x10: Login(reply); break;
                        case 0x01: Batch(request, reply); break;
                        case 0x03: Rpc(request, reply); break;
                        case 0x0E: Transaction(request, reply); break;
                        case 0x06: Done(reply, 0xFD, 0x20, 0, 0); break;
                        default: return;
                    }
                    Send(((MemoryStream)reply.BaseStream).ToArray());
                }
            }
            catch (Exception)
            {
                // A broken or unreadable request ends its own connection only.
            }
            finally
            {
                stream.Dispose();
            }
        }

        #region Packets

        byte[] Receive(out byte type, out byte status)
        {
            var message = new MemoryStream();
            type = status = 0;
            byte[] header;
            do
            {
                header = Read(8);
                if (header == null)
                    return null;
                if (message.Length == 0)
                    status = header[1];
                type = header[0];
                int length = (header[2] << 8 | header[3]) - 8;
                message.Write(Read(length), 0, length);
            } while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        byte[] Read(int count)
        {
            var buffer = new byte[count];
            for (int done = 0, n; done < count; done += n)
                if ((n = stream.Read(buffer, done, count - done)) == 0)
                    return null;
            return buffer;
        }

        void Send(byte[] data)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int length = Math.Min(PacketSize - 8, data.Length - offset);
                bool last = offset + length == data.Length;
                var packet = new byte[length + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = packetId++;
                Array.Copy(data, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                offset += length;
            } while (offset < data.Length);
        }

        #endregion

        #region Requests

        static void PreLogin(BinaryWriter reply)
        {
            // VERSION 10.50, ENCRYPTION not supported, INSTOPT, THREADID, MARS off.
            byte[][] options = { new byte[] { 10, 50, 0x06, 0x40, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                reply.Write(new[] { (byte)i, (byte)(offset >> 8), (byte)offset, (byte)0, (byte)options[i].Length });
                offset += options[i].Length;
            }
            reply.Write((byte)0xFF);
            foreach (var option in options)
                reply.Write(option);
        }

        /// <summary>
        /// The login record is never read, so any user, password and database are accepted, and a
        /// switch to ElnoLix is always reported. SQL Server checks the credentials and moves to the
        /// requested database.
        /// </summary>
        static void Login(BinaryWriter reply)
        {
            EnvChange(reply, 1, w => { BVarChar(w, "ElnoLix"); BVarChar(w, "master"); });
            // SQL_Latin1_General_CP1_CI_AS
            EnvChange(reply, 7, w => { w.Write((byte)5); w.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); w.Write((byte)0); });
            EnvChange(reply, 4, w => { BVarChar(w, PacketSize.ToString()); BVarChar(w, PacketSize.ToString()); });
            Token(reply, 0xAD, w =>
            {
                w.Write((byte)1);
                w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
                BVarChar(w, "SQL Server stand-in");
                w.Write(new byte[] { 10, 50, 0x06, 0x40 }); // server version 10.50.1600
            });
            Done(reply, 0xFD, 0, 0, 0);
        }

        void Batch(BinaryReader request, BinaryWriter reply)
        {
            SkipHeaders(request);
            string sql = Encoding.Unicode.GetString(request.ReadBytes((int)(request.BaseStream.Length - request.BaseStream.Position)));
            Execute(reply, sql, null, 0xFD);
        }

        void Rpc(BinaryReader request, BinaryWriter reply)
        {
            SkipHeaders(request);
            int nameLength = request.ReadUInt16();
            string procedure = nameLength == 0xFFFF ? "#" + request.ReadUInt16() : new string(request.ReadChars(nameLength));
            request.ReadUInt16(); // option flags
            var values = new List<KeyValuePair<string, KeyValuePair<Type, object>>>();
            while (request.BaseStream.Position < request.BaseStream.Length)
            {
                string name = new string(request.ReadChars(request.ReadByte()));
                request.ReadByte(); // status flags
                values.Add(new KeyValuePair<string, KeyValuePair<Type, object>>(name, ReadValue(request)));
            }
            // Only sp_executesql, by name or by procedure ID 10, is run, and every other procedure
            // fails with 2812, where SQL Server runs any procedure that exists. The declaration
            // list in the second value is skipped, so parameter types come from the sent values.
            if (procedure != "#10" && !procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                Error(reply, new SqlError(2812, "Could not find stored procedure '" + procedure + "'."), 0xFE);
                return;
            }
            var parameters = values.Skip(2).ToDictionary(v => v.Key, v => v.Value, StringComparer.OrdinalIgnoreCase);
            if (Execute(reply, (string)values[0].Value.Value, parameters, 0xFF))
            {
                reply.Write((byte)0x79); // RETURNSTATUS 0
                reply.Write(0);
                Done(reply, 0xFE, 0, 0, 0);
            }
        }

        /// <summary>Runs the SQL and writes its results, each closed by a DONE of doneToken; false after an error.</summary>
        bool Execute(BinaryWriter reply, string sql, Dictionary<string, KeyValuePair<Type, object>> parameters, byte doneToken)
        {
            var results = new List<Result>();
            SqlError error = null;
            try
            {
                session.Execute(sql, parameters, results);
            }
            catch (SqlError ex)
            {
                error = ex;
            }
            foreach (var result in results)
            {
                if (result.Rows != null)
                    WriteRows(reply, result.Rows);
                Done(reply, doneToken, 0x11, result.Command, result.Count); // more, count
            }
            if (error != null)
                Error(reply, error, doneToken == 0xFD ? (byte)0xFD : (byte)0xFE);
            else if (doneToken == 0xFD)
                Done(reply, 0xFD, 0, 0, 0);
            return error == null;
        }

        void Transaction(BinaryReader request, BinaryWriter reply)
        {
            SkipHeaders(request);
            switch (request.ReadUInt16())
            {
                case 5: // begin
                    // Begin snapshots the whole shared database, so a later rollback also undoes
                    // changes that other connections made in the meantime. SQL Server isolates and
                    // locks each transaction. Requests other than begin, commit and rollback get
                    // only a DONE here.
                    lock (db)
                        rollback = db.Snapshot();
                    EnvChange(reply, 8, w => { w.Write((byte)8); w.Write(++transactionId); w.Write((byte)0); });
                    break;
                case 7: // commit
                    rollback = null;
                    EnvChange(reply, 9, w => { w.Write((byte)0); w.Write((byte)8); w.Write(transactionId); });
                    break;
                case 8: // rollback
                    lock (db)
                        rollback?.Invoke();
                    rollback = null;
                    EnvChange(reply, 10, w => { w.Write((byte)0); w.Write((byte)8); w.Write(transactionId); });
                    break;
            }
            Done(reply, 0xFD, 0, 0, 0);
        }

        static void SkipHeaders(BinaryReader request)
        {
            request.BaseStream.Position = request.ReadUInt32();
        }

        #endregion

        #region Values

        static KeyValuePair<Type, object> ReadValue(BinaryReader request)
        {
            byte type = request.ReadByte();
            switch (type)
            {
                case 0x26: // INTN
                case 0x68: // BITN
                    byte size = request.ReadByte();
                    var integerType = type == 0x68 ? typeof(bool) : size == 1 ? typeof(byte) : size == 2 ? typeof(short) : size == 4 ? typeof(int) : typeof(long);
                    byte length = request.ReadByte();
                    if (length == 0)
                        return new KeyValuePair<Type, object>(integerType, null);
                    long value = length == 1 ? request.ReadByte() : length == 2 ? request.ReadInt16() : length == 4 ? request.ReadInt32() : request.ReadInt64();
                    return new KeyValuePair<Type, object>(integerType, Convert.ChangeType(value, integerType));
                case 0xE7: // NVARCHAR
                case 0xA5: // BIGVARBINARY
                    bool plp = request.ReadUInt16() == 0xFFFF;
                    if (type == 0xE7)
                        request.ReadBytes(5); // collation
                    byte[] data = plp ? ReadPlp(request) : ReadShortData(request);
                    if (type == 0xA5)
                        return new KeyValuePair<Type, object>(typeof(byte[]), data);
                    return new KeyValuePair<Type, object>(typeof(string), data == null ? null : Encoding.Unicode.GetString(data));
            }
            // Only INTN, BITN, NVARCHAR and BIGVARBINARY parameters are read. Any other type
            // throws and Serve drops the connection, where SQL Server accepts them.
            throw new IOException("TDS type 0x" + type.ToString("X2") + " is not read by this stand-in.");
        }

        static byte[] ReadShortData(BinaryReader request)
        {
            int length = request.ReadUInt16();
            return length == 0xFFFF ? null : request.ReadBytes(length);
        }

        static byte[] ReadPlp(BinaryReader request)
        {
            if (request.ReadUInt64() == ulong.MaxValue)
                return null;
            var data = new MemoryStream();
            for (uint chunk; (chunk = request.ReadUInt32()) != 0;)
                data.Write(request.ReadBytes((int)chunk), 0, (int)chunk);
            return data.ToArray();
        }

        static void WriteRows(BinaryWriter reply, Table table)
        {
            reply.Write((byte)0x81);
            reply.Write((ushort)table.Columns.Count);
            foreach (var column in table.Columns)
            {
                reply.Write(0); // user type
                // Every column goes out as nullable, strings and binaries as max and dates as
                // 8-byte DATETIMN, whatever the table declared. SQL Server reports the declared
                // type, length and nullability.
                reply.Write((ushort)0x0001); // nullable
                var type = column.Type;
                if (type == typeof(string) || type == typeof(byte[]))
                {
                    reply.Write((byte)(type == typeof(string) ? 0xE7 : 0xA5));
                    reply.Write((ushort)0xFFFF); // max, sent as PLP
                    if (type == typeof(string))
                        reply.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 });
                }
                else if (type == typeof(DateTime))
                    reply.Write(new byte[] { 0x6F, 8 });
                else
                    reply.Write(new[] { type == typeof(bool) ? (byte)0x68 : (byte)0x26, (byte)FixedSize(type) });
                BVarChar(reply, column.Name);
            }
            foreach (var row in table.Rows)
            {
                reply.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    object value = row[i];
                    var type = table.Columns[i].Type;
                    if (type == typeof(string) || type == typeof(byte[]))
                    {
                        var data = value is string ? Encoding.Unicode.GetBytes((string)value) : (byte[])value;
                        reply.Write(data == null ? ulong.MaxValue : (ulong)data.Length);
                        if (data != null && data.Length > 0)
                        {
                            reply.Write(data.Length);
                            reply.Write(data);
                        }
                        if (data != null)
                            reply.Write(0); // terminator
                    }
                    else if (value == null)
                        reply.Write((byte)0);
                    else if (type == typeof(DateTime))
                    {
                        var date = (DateTime)value;
                        reply.Write((byte)8);
                        reply.Write((date.Date - new DateTime(1900, 1, 1)).Days);
                        reply.Write((uint)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
                    }
                    else
                    {
                        int size = FixedSize(type);
                        reply.Write((byte)size);
                        reply.Write(BitConverter.GetBytes(Convert.ToInt64(value)), 0, size);
                    }
                }
            }
        }

        static int FixedSize(Type type)
        {
            return type == typeof(byte) || type == typeof(bool) ? 1 : type == typeof(short) ? 2 : type == typeof(int) ? 4 : 8;
        }

        #endregion

        #region Tokens

        static void Token(BinaryWriter reply, byte token, Action<BinaryWriter> body)
        {
            var content = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
            body(content);
            var bytes = ((MemoryStream)content.BaseStream).ToArray();
            reply.Write(token);
            reply.Write((ushort)bytes.Length);
            reply.Write(bytes);
        }

        static void EnvChange(BinaryWriter reply, byte type, Action<BinaryWriter> values)
        {
            Token(reply, 0xE3, w => { w.Write(type); values(w); });
        }

        static void Done(BinaryWriter reply, byte token, ushort status, ushort command, long count)
        {
            reply.Write(token);
            reply.Write(status);
            reply.Write(command);
            reply.Write(count);
        }

        static void Error(BinaryWriter reply, SqlError error, byte doneToken)
        {
            Token(reply, 0xAA, w =>
            {
                w.Write(error.Number);
                w.Write((byte)1); // state
                w.Write((byte)16); // class
                w.Write((ushort)error.Message.Length);
                w.Write(Encoding.Unicode.GetBytes(error.Message));
                BVarChar(w, "SQL Server stand-in");
                BVarChar(w, "");
                w.Write(1); // line
            });
            Done(reply, doneToken, 0x02, 0, 0); // error
        }

        static void BVarChar(BinaryWriter writer, string text)
        {
            writer.Write((byte)text.Length);
            writer.Write(Encoding.Unicode.GetBytes(text));
        }

        #endregion
    }
}
