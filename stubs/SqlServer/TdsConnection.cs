// ERP database stand-in: one client connection: PRELOGIN, LOGIN7, then SQL batches, RPC (sp_executesql),
// stored procedures, transaction manager requests and attentions, answered with TDS tokens from the engine's results.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    /// <summary>
    /// Encryption is always answered as not supported, so login and requests travel unencrypted,
    /// while SQL Server can offer TLS in PRELOGIN. Only one configured user and password are
    /// accepted, with the name compared case-insensitively and the password exactly. An attention
    /// is acknowledged at once with DONE_ATTN and cancels nothing, since each request is already
    /// fully answered before the next read, unlike SQL Server, which stops the running batch. Any
    /// exception while serving drops the partial output and becomes error 50000, class 16, instead
    /// of SQL Server's own error number.
    /// </summary>
    public sealed class TdsConnection
    {
        const byte MsgBatch = 1, MsgRpc = 3, MsgReply = 4, MsgAttention = 6, MsgTransaction = 14, MsgLogin = 16, MsgPrelogin = 18;
        const int Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        static readonly string ServerName = Environment.MachineName;
        static int s_spid = 50;
        static long s_transaction;

        readonly TcpClient _client;
        readonly IEngine _engine;
        readonly Settings _settings;
        readonly TdsTransport _t;
        ISession _session;
        string _loginDatabase;
        long _transaction;   // descriptor of the open transaction, 0 when none

        public TdsConnection(TcpClient client, IEngine engine, Settings settings)
        {
            _client = client;
            _engine = engine;
            _settings = settings;
            _t = new TdsTransport(client.GetStream()) { Spid = (ushort)Interlocked.Increment(ref s_spid) };
        }

        public void Run()
        {
            try
            {
                if (Login())
                    while (Serve()) { }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
            catch (Exception e) { Console.Error.WriteLine(e); }
            finally
            {
                Close();
                _client.Dispose();
            }
        }

        void Close()
        {
            if (_session == null) return;
            try
            {
                if (_session.InTransaction) _session.Rollback();
            }
            catch (Exception e) { Console.Error.WriteLine(e.Message); }
            _session.Dispose();
            _session = null;
        }

        bool Login()
        {
            TdsMessage m = _t.Read();
            if (m.Type == MsgPrelogin)
            {
                _t.Write(m, MsgReply, Prelogin(m.Data));
                m = _t.Read();
            }
            if (m.Type != MsgLogin) return false;

            byte[] d = m.Data;
            string Field(int at) { return Encoding.Unicode.GetString(d, BitConverter.ToUInt16(d, at), BitConverter.ToUInt16(d, at + 2) * 2); }
            string user = Field(40), database = Field(68);
            var pwd = new byte[BitConverter.ToUInt16(d, 46) * 2];
            for (int i = 0, at = BitConverter.ToUInt16(d, 44); i < pwd.Length; i++)
            {
                int b = d[at + i] ^ 0xA5;
                pwd[i] = (byte)((b >> 4) | (b << 4));
            }
            if (database.Length == 0) database = "master";

            var w = new TdsWriter();
            if (!string.Equals(user, _settings.User, StringComparison.OrdinalIgnoreCase) || Encoding.Unicode.GetString(pwd) != _settings.Password)
                return Refuse(m, w, user);
            _session = _engine.Open(database);
            if (_session == null)
            {
                w.Message(true, 4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.", ServerName);
                return Refuse(m, w, user);
            }
            _loginDatabase = database;
            int packetSize = Math.Clamp(BitConverter.ToInt32(d, 8), 512, 32767);
            w.EnvString(1, _session.Database, "master");
            w.Message(false, 5701, 0, "Changed database context to '" + _session.Database + "'.", ServerName);
            w.EnvBytes(7, TdsWriter.Collation, Array.Empty<byte>());
            w.LoginAck("Microsoft SQL Server");
            w.EnvString(4, packetSize.ToString(), _t.PacketSize.ToString());
            w.Done(Done, 0, 0, 0);
            _t.Write(m, MsgReply, w.ToArray());
            _t.PacketSize = packetSize;
            _t.AllowSmp = true;
            return true;
        }

        bool Refuse(TdsMessage m, TdsWriter w, string user)
        {
            w.Message(true, 18456, 14, "Login failed for user '" + user + "'.", ServerName);
            w.Done(Done, TdsWriter.DoneError, 0, 0);
            _t.Write(m, MsgReply, w.ToArray());
            return false;
        }

        /// <summary>PRELOGIN answer: version, no encryption, instance OK, MARS as the client asked.</summary>
        static byte[] Prelogin(byte[] d)
        {
            byte mars = 0;
            for (int at = 0; at < d.Length && d[at] != 0xFF; at += 5)
                if (d[at] == 4) mars = d[(d[at + 1] << 8) | d[at + 2]];
            var options = new (byte Id, byte[] Data)[]
            {
                (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), // VERSION 15.0.2000
                (1, new byte[] { 2 }),                        // ENCRYPT_NOT_SUP
                (2, new byte[] { 0 }),                        // INSTOPT: OK
                (3, new byte[0]),                             // THREADID
                (4, new byte[] { mars }),                     // MARS
            };
            var w = new TdsWriter();
            int offset = options.Length * 5 + 1;
            foreach (var o in options)
            {
                w.Byte(o.Id);
                w.Byte(offset >> 8); w.Byte(offset);
                w.Byte(o.Data.Length >> 8); w.Byte(o.Data.Length);
                offset += o.Data.Length;
            }
            w.Byte(0xFF);
            foreach (var o in options) w.Bytes(o.Data);
            return w.ToArray();
        }

        bool Serve()
        {
            TdsMessage m = _t.Read();
            var w = new TdsWriter();
            try
            {
                if (m.Type == MsgAttention)
                {
                    w.Done(Done, TdsWriter.DoneAttn, 0, 0);
                }
                else
                {
                    if ((m.Status & 0x08) != 0) Reset();
                    var r = new TdsReader(m.Data, 0);
                    long descriptor = r.AllHeaders();
                    if (m.Type == MsgBatch) Execute(w, descriptor, r.Unicode((m.Data.Length - r.Pos) / 2), new List<Parameter>(), false);
                    else if (m.Type == MsgRpc) Rpc(w, r, descriptor);
                    else if (m.Type == MsgTransaction) Transaction(w, r, descriptor);
                    else throw new NotSupportedException("Request type " + m.Type + " is not supported.");
                }
            }
            catch (Exception e)
            {
                w = new TdsWriter();
                w.Message(true, 50000, 16, e.Message, ServerName);
                w.Done(Done, TdsWriter.DoneError, 0, 0);
            }
            _t.Write(m, MsgReply, w.ToArray());
            return true;
        }

        /// <summary>A pooled connection handed out again: roll back, and start a fresh session on the login database.</summary>
        void Reset()
        {
            Close();
            _transaction = 0;
            _session = _engine.Open(_loginDatabase) ?? throw new InvalidOperationException("Database '" + _loginDatabase + "' is gone.");
        }

        /// <summary>Runs SQL and writes its results; returns false when it failed.</summary>
        bool Execute(TdsWriter w, long descriptor, string sql, IList<Parameter> parameters, bool inProc)
        {
            if (descriptor != _transaction)
            {
                if (descriptor != 0)
                    w.Message(true, 3971, 16, "The server failed to resume the transaction. Desc:" + descriptor.ToString("x16") + ".", ServerName);
                else
                    w.Message(true, 3989, 16, "New request is not allowed to start because it should come with valid transaction descriptor.", ServerName);
                w.Done(inProc ? DoneInProc : Done, TdsWriter.DoneError | (inProc ? TdsWriter.DoneMore : 0), 0, 0);
                return false;
            }
            List<Result> results = _session.Execute(sql, parameters);
            bool failed = results.OfType<SqlError>().Any();

            int token = inProc ? DoneInProc : Done;
            for (int i = 0; i < results.Count; i++)
            {
                int more = inProc || i < results.Count - 1 ? TdsWriter.DoneMore : 0;
                switch (results[i])
                {
                    case ResultSet rs:
                        if (rs.Columns.Count > 0)
                        {
                            bool[] plp = w.ColMetadata(rs.Columns, rs.Rows);
                            foreach (object[] row in rs.Rows) w.Row(rs.Columns, plp, row);
                        }
                        w.Done(token, TdsWriter.DoneCount | more, TdsWriter.CmdSelect, rs.Rows.Count);
                        break;
                    case RowCount rc:
                        w.Done(token, TdsWriter.DoneCount | more, TdsWriter.CmdInsert, rc.Count);
                        break;
                    case SqlError e:
                        w.Message(true, e.Number, e.Class, e.Message, ServerName);
                        w.Done(token, TdsWriter.DoneError | more, 0, 0);
                        break;
                }
            }
            if (results.Count == 0 && !inProc) w.Done(Done, 0, 0, 0);
            return !failed;
        }

        /// <summary>RPC requests: sp_executesql (by id 10 or by name) or a stored procedure, with or without parameters; OUTPUT ones come back as RETURNVALUE.</summary>
        void Rpc(TdsWriter w, TdsReader r, long descriptor)
        {
            while (!r.AtEnd)
            {
                ushort nameLength = r.UShort();
                // Procedure IDs other than 10 are named "#" and refused below, so sp_prepare,
                // sp_execute, sp_prepexec and the cursor procedures, which SQL Server accepts by
                // ID, fail here with error 2812.
                string name = nameLength == 0xFFFF ? (r.UShort() == 10 ? "sp_executesql" : "#") : r.Unicode(nameLength);
                r.UShort(); // option flags
                var parameters = new List<Parameter>();
                while (!r.AtEnd && r.Peek() != 0x80 && r.Peek() != 0xFF && r.Peek() != 0xFE)
                {
                    Parameter p = r.Parameter();
                    if (!p.Name.StartsWith("@")) p.Name = "@" + p.Name;
                    parameters.Add(p);
                }
                if (!r.AtEnd) r.Byte(); // batch separator
                bool ok, proc = !name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase);
                if (name == "#" || !proc && (parameters.Count == 0 || !(parameters[0].Value is string)))
                {
                    w.Message(true, 2812, 16, "Could not find stored procedure '" + name + "'.", ServerName);
                    ok = false;
                }
                else if (proc) // a stored procedure: EXEC it with each parameter by name, by-reference ones as OUTPUT
                    ok = Execute(w, descriptor, "EXEC " + name + " " + string.Join(", ", parameters.Select(p => p.Name + "=" + p.Name + (p.Output ? " OUTPUT" : ""))), parameters, true);
                else ok = Execute(w, descriptor, (string)parameters[0].Value, parameters.Skip(2).ToList(), true);
                w.ReturnStatus(ok ? 0 : 1);
                if (ok)
                    for (int i = 0; i < parameters.Count; i++)
                        if (parameters[i].Output) w.ReturnValue(i, parameters[i]);
                w.Done(DoneProc, (ok ? 0 : TdsWriter.DoneError) | (r.AtEnd ? 0 : TdsWriter.DoneMore), TdsWriter.CmdExecute, 0);
            }
        }

        /// <summary>Transaction manager requests: begin, commit and rollback.</summary>
        void Transaction(TdsWriter w, TdsReader r, long descriptor)
        {
            int request = r.UShort();
            if (request == 5)
            {
                _session.Begin();
                _transaction = Interlocked.Increment(ref s_transaction);
                w.EnvBytes(8, BitConverter.GetBytes(_transaction), Array.Empty<byte>());
            }
            else if (request == 7 || request == 8)
            {
                if (descriptor != _transaction) throw new InvalidOperationException("The server failed to resume the transaction. Desc:" + descriptor.ToString("x16") + ".");
                if (request == 7) _session.Commit(); else _session.Rollback();
                w.EnvBytes(request == 7 ? 9 : 10, Array.Empty<byte>(), BitConverter.GetBytes(_transaction));
                _transaction = 0;
            }
            else throw new NotSupportedException("Transaction request " + request + " is not supported.");
            w.Done(Done, 0, 0, 0);
        }
    }
}
