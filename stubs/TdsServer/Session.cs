// Stand-in for SQL Server that hands every command to MariaDB (a test/dev stand-in, not a real server).
// This file: one client connection: TDS packets in and out, login, SQL batches, RPCs and transactions,
// each run on the session's own MySqlConnector connection.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using MySqlConnector;

namespace TdsServer
{
    class Session
    {
        const byte PreLogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, Rpc = 0x03, Attention = 0x06, TransactionManager = 0x0E;

        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly string mariaDbHost;
        readonly int mariaDbPort;
        readonly int spid;
        readonly TdsWriter output = new TdsWriter();
        MySqlConnection db;
        int packetSize = 4096;
        byte packetId;
        long transactionId;
        bool inTransaction;

        class Param
        {
            public int Ordinal;
            public string Name;
            public byte Status;
            public TypeInfo Type;
            public object Value;
            public bool IsOutput => (Status & 0x01) != 0;
            public bool IsDefault => (Status & 0x02) != 0;
        }

        /// <summary>An error to report to the client as an ERROR token with this number.</summary>
        class TdsException : Exception
        {
            public readonly int Number;
            public TdsException(int number, string message) : base(message) { Number = number; }
        }

        public Session(TcpClient client, string mariaDbHost, int mariaDbPort, int spid)
        {
            this.client = client;
            stream = client.GetStream();
            this.mariaDbHost = mariaDbHost;
            this.mariaDbPort = mariaDbPort;
            this.spid = spid;
        }

        public void Close()
        {
            try { client.Close(); } catch { }
            try { db?.Dispose(); } catch { }
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    var (type, status, data) = ReadMessage();
                    if (data == null) return;
                    if ((status & 0x02) != 0) continue;                          // IGNORE: the client dropped this message
                    if ((status & 0x18) != 0) ResetConnection(status);
                    switch (type)
                    {
                        case PreLogin: HandlePreLogin(); break;
                        case Login7: if (!HandleLogin(data)) return; break;
                        // Attention is read only after the previous request has finished, so it
                        // cancels nothing and is just acknowledged; SQL Server stops the running
                        // command instead.
                        case Attention: output.Done(Tds.Done, Tds.DoneAttn, 0, 0); break;
                        default: HandleRequest(type, data); break;
                    }
                    Flush(true);
                    if (db != null && db.State != ConnectionState.Open) return;  // MariaDB connection lost: end the session
                }
            }
            catch (Exception) { }                                                // client gone or unreadable message: end the session
            finally { Close(); }
        }

        // ---- packets ----

        (byte type, byte status, byte[] data) ReadMessage()
        {
            var body = new MemoryStream();
            var header = new byte[8];
            byte type = 0, status = 0;
            bool first = true;
            while (true)
            {
                if (!ReadExact(header)) return (0, 0, null);
                if (first) { type = header[0]; status = header[1]; first = false; }
                var chunk = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadExact(chunk)) return (0, 0, null);
                body.Write(chunk);
                if ((header[1] & 0x01) != 0) return (type, (byte)(status | header[1]), body.ToArray());   // EOM
            }
        }

        bool ReadExact(byte[] buffer)
        {
            for (int read = 0; read < buffer.Length;)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0) return false;
                read += n;
            }
            return true;
        }

        /// <summary>Sends the buffered tokens as packets of at most packetSize bytes; unless final,
        /// keeps back what does not fill a whole packet.</summary>
        void Flush(bool final)
        {
            byte[] data = output.Buf.GetBuffer();
            int length = (int)output.Buf.Length, max = packetSize - 8, offset = 0;
            while (length - offset > max || final)
            {
                int n = Math.Min(max, length - offset);
                bool last = final && offset + n == length;
                var header = new byte[] { 0x04, (byte)(last ? 0x01 : 0x00), (byte)((n + 8) >> 8), (byte)(n + 8),
                                          (byte)(spid >> 8), (byte)spid, ++packetId, 0 };
                stream.Write(header);
                stream.Write(data, offset, n);
                offset += n;
                if (last) break;
            }
            var rest = data.AsSpan(offset, length - offset).ToArray();
            output.Buf.SetLength(0);
            output.Buf.Write(rest);
        }

        /// <summary>Pooled connections ask for a reset; only an open transaction is undone (unless told to keep it).</summary>
        void ResetConnection(byte status)
        {
            if ((status & 0x10) == 0 && inTransaction && db != null)
            {
                Execute("ROLLBACK");
                inTransaction = false;
            }
            output.EnvChange(18, new byte[0], new byte[0]);                      // reset acknowledged
        }

        // ---- PRELOGIN and LOGIN7 ----

        void HandlePreLogin()
        {
            // Option table: VERSION at offset 11 (6 bytes), ENCRYPTION at 17 (1 byte), terminator.
            output.Bytes(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF,
                                      16, 0, 0x0F, 0xA0, 0, 0,                   // version 16.0.4000, sub-build 0
                                      0x02 });                                   // ENCRYPT_NOT_SUP
        }

        bool HandleLogin(byte[] login)
        {
            var r = new TdsReader(login);
            string Field(int at, bool password = false)
            {
                r.Pos = at;
                int offset = r.UShort(), chars = r.UShort();
                var bytes = login.AsSpan(offset, chars * 2).ToArray();
                if (password)                                                     // undo the obfuscation: XOR 0xA5, swap nibbles
                    for (int i = 0; i < bytes.Length; i++) { int b = bytes[i] ^ 0xA5; bytes[i] = (byte)((b << 4) | (b >> 4)); }
                return Encoding.Unicode.GetString(bytes);
            }
            r.Pos = 8;
            int requestedPacketSize = r.Int();
            string user = Field(40), password = Field(44, true), database = Field(68);

            try
            {
                // User, password and database from the login go to MariaDB unchanged, so MariaDB
                // alone accepts or rejects the login; SQL Server checks against its own logins
                // instead.
                var csb = new MySqlConnectionStringBuilder
                {
                    Server = mariaDbHost, Port = (uint)mariaDbPort, UserID = user, Password = password, Database = database,
                    AllowUserVariables = true, GuidFormat = MySqlGuidFormat.None, Pooling = false, DefaultCommandTimeout = 0,
                };
                db = new MySqlConnection(csb.ConnectionString);
                db.Open();
            }
            catch (Exception ex)
            {
                db = null;
                output.Error(18456, 1, 14, $"Login failed for user '{user}'. {ex.Message}", "");
                output.Done(Tds.Done, Tds.DoneError, 0, 0);
                Flush(true);
                return false;
            }

            packetSize = requestedPacketSize < 512 || requestedPacketSize > 32767 ? 4096 : requestedPacketSize;
            output.EnvChange(1, database, "master");
            output.EnvChange(7, Tds.Collation, new byte[0]);
            output.LoginAck();
            output.EnvChange(4, packetSize.ToString(), "4096");
            output.Done(Tds.Done, Tds.DoneFinal, 0, 0);
            return true;
        }

        // ---- requests after login ----

        void HandleRequest(byte type, byte[] data)
        {
            string proc = "";
            bool rpc = type == Rpc;
            try
            {
                if (db == null) throw new TdsException(18456, "Login first.");
                var r = new TdsReader(data);
                r.SkipAllHeaders();
                switch (type)
                {
                    case SqlBatch:
                    {
                        // The batch text goes to MariaDB untranslated, so statements in T-SQL
                        // syntax that MariaDB does not share fail here but would run on SQL
                        // Server.
                        string text = r.Unicode((data.Length - r.Pos) / 2);
                        int arity = ProcedureArity(text.Trim());                 // SQL Server runs a batch that is only a procedure's name
                        // A batch that is only a procedure name becomes a CALL with NULL for every
                        // parameter; SQL Server would use each parameter's default and raise an
                        // error for one that has none.
                        if (arity >= 0) text = $"CALL `{text.Trim()}`({string.Join(", ", Enumerable.Repeat("NULL", arity))})";
                        long affected = RunAndSend(new MySqlCommand(text, db), Tds.Done);
                        output.Done(Tds.Done, affected >= 0 ? Tds.DoneCount : Tds.DoneFinal, 0, Math.Max(affected, 0));
                        break;
                    }
                    case Rpc:
                    {
                        int nameLength = r.UShort();
                        int procId = nameLength == 0xFFFF ? r.UShort() : 0;
                        proc = nameLength == 0xFFFF ? "" : r.Unicode(nameLength);
                        r.UShort();                                              // option flags
                        var ps = new List<Param>();
                        while (!r.End && r.Peek() != 0x80 && r.Peek() != 0xFF && r.Peek() != 0xFE)   // up to a batch separator
                        {
                            var p = new Param { Ordinal = ps.Count, Name = r.BVarChar(), Status = r.Byte() };
                            p.Type = r.TypeInfo();
                            p.Value = r.Value(p.Type);
                            ps.Add(p);
                        }
                        // Only special procedure ID 10 is served; any other ID leaves proc empty
                        // and ends in the unknown procedure error, while SQL Server also serves
                        // its other special procedures such as sp_prepare.
                        if (procId == 10 || proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                            ExecuteSql(ps);
                        else
                            CallProcedure(proc, ps);
                        break;
                    }
                    case TransactionManager:
                        HandleTransaction(r);
                        output.Done(Tds.Done, Tds.DoneFinal, 0, 0);
                        break;
                    default:
                        throw new TdsException(50000, $"TDS message type {type} is not supported by this stand-in.");
                }
                if (rpc) output.Done(Tds.DoneProc, Tds.DoneFinal, 0, 0);
            }
            catch (Exception ex) when (!(ex is IOException || ex is SocketException))
            {
                // Errors from MariaDB keep MariaDB's own numbers, so a client checking for SQL
                // Server error numbers will not see them for the same failure.
                int number = ex is MySqlException my ? my.Number : ex is TdsException t ? t.Number : 50000;
                output.Error(number, 1, 16, ex.Message, StripName(proc));
                output.Done(rpc ? Tds.DoneProc : Tds.Done, Tds.DoneError, 0, 0);
            }
        }

        /// <summary>The number of parameters of the procedure named text, -1 if there is none.</summary>
        int ProcedureArity(string text)
        {
            if (text.Length == 0 || !text.All(c => char.IsLetterOrDigit(c) || c == '_')) return -1;
            using var look = new MySqlCommand("SELECT COUNT(p.PARAMETER_NAME) FROM information_schema.ROUTINES r " +
                "LEFT JOIN information_schema.PARAMETERS p ON p.SPECIFIC_SCHEMA = r.ROUTINE_SCHEMA AND p.SPECIFIC_NAME = r.SPECIFIC_NAME " +
                "AND p.ROUTINE_TYPE = 'PROCEDURE' WHERE r.ROUTINE_SCHEMA = DATABASE() AND r.ROUTINE_TYPE = 'PROCEDURE' " +
                "AND r.ROUTINE_NAME = @name GROUP BY r.ROUTINE_NAME", db);
            look.Parameters.AddWithValue("@name", text);
            var count = look.ExecuteScalar();
            return count == null ? -1 : Convert.ToInt32(count);
        }

        /// <summary>sp_executesql: the statement, the declarations (not needed), then the named values.</summary>
        void ExecuteSql(List<Param> ps)
        {
            var cmd = new MySqlCommand(Convert.ToString(ps[0].Value), db);
            // The declarations in the second parameter are skipped and values are bound by name
            // alone, so their types come from the values sent; SQL Server types the parameters
            // from those declarations.
            foreach (var p in ps.Skip(2))
                cmd.Parameters.AddWithValue(p.Name, p.Value);
            long affected = RunAndSend(cmd, Tds.DoneInProc);
            if (affected >= 0) output.Done(Tds.DoneInProc, Tds.DoneMore | Tds.DoneCount, 0, affected);
            output.Byte(Tds.ReturnStatus);
            output.Int(0);
        }

        /// <summary>Runs CALL with @X bound to the procedure's p_X; TVPs go in as temporary tables tvp_X.</summary>
        void CallProcedure(string rawName, List<Param> ps)
        {
            string name = StripName(rawName);
            var procParams = new List<(string Name, string Mode)>();
            string realName = null;
            bool noCount = false;                                                // COMMENT 'SET NOCOUNT ON': no row count, as on SQL Server
            using (var look = new MySqlCommand(
                "SELECT r.ROUTINE_NAME, p.PARAMETER_NAME, p.PARAMETER_MODE, r.ROUTINE_COMMENT FROM information_schema.ROUTINES r " +
                "LEFT JOIN information_schema.PARAMETERS p ON p.SPECIFIC_SCHEMA = r.ROUTINE_SCHEMA " +
                "AND p.SPECIFIC_NAME = r.SPECIFIC_NAME AND p.ROUTINE_TYPE = 'PROCEDURE' " +
                "WHERE r.ROUTINE_SCHEMA = DATABASE() AND r.ROUTINE_TYPE = 'PROCEDURE' " +
                "AND LOWER(r.SPECIFIC_NAME) = LOWER(@name) ORDER BY p.ORDINAL_POSITION", db))
            {
                look.Parameters.AddWithValue("@name", name);
                using var rd = look.ExecuteReader();
                while (rd.Read())
                {
                    realName = rd.GetString(0);
                    noCount = rd.GetString(3).Contains("NOCOUNT", StringComparison.OrdinalIgnoreCase);
                    if (!rd.IsDBNull(1)) procParams.Add((rd.GetString(1).Trim(), rd.GetString(2)));
                }
            }
            if (realName == null) throw new TdsException(2812, $"Could not find stored procedure '{name}'.");

            var sent = new Param[procParams.Count];
            var tvps = new List<Param>();
            foreach (var p in ps)
            {
                string x = p.Name.TrimStart('@').Trim();
                if (p.Type.Type == Tds.Tvp) { tvps.Add(p); continue; }
                // Parameters are matched only by name to p_X; an RPC parameter sent without a name
                // finds no match and fails, though SQL Server accepts such parameters by position.
                int k = procParams.FindIndex(q => q.Name.Equals("p_" + x, StringComparison.OrdinalIgnoreCase));
                if (k < 0)
                    throw new TdsException(8144, $"Procedure or function {name} has too many arguments specified: " +
                                                 $"it has no parameter p_{x} for {p.Name}.");
                sent[k] = p;
            }

            var call = new MySqlCommand { Connection = db };
            var args = new List<string>();
            var outVars = new List<(string Var, Param P)>();
            for (int k = 0; k < procParams.Count; k++)
            {
                var p = sent[k];
                // A parameter the client did not send, or sent as default, becomes NULL; SQL
                // Server would use the default declared in the procedure instead.
                object value = p == null || p.IsDefault ? DBNull.Value : p.Value;
                if (procParams[k].Mode == "IN")
                {
                    args.Add(p == null ? "NULL" : "@_a" + k);
                    if (p != null) call.Parameters.AddWithValue("@_a" + k, value);
                    continue;
                }
                string var = "@_tds_out" + k;                                    // OUT/INOUT go through a user variable
                args.Add(var);
                using var set = new MySqlCommand($"SET {var} = @v", db);
                set.Parameters.AddWithValue("@v", procParams[k].Mode == "INOUT" ? value : DBNull.Value);
                set.ExecuteNonQuery();
                if (p != null && p.IsOutput) outVars.Add((var, p));
            }
            call.CommandText = $"CALL `{realName}`({string.Join(", ", args)})";

            var created = new List<string>();
            try
            {
                foreach (var p in tvps) FillTvp(realName, p, created);
                long affected = RunAndSend(call, Tds.DoneInProc);
                if (affected >= 0 && !noCount) output.Done(Tds.DoneInProc, Tds.DoneMore | Tds.DoneCount, 0, affected);
            }
            finally
            {
                foreach (var table in created) Execute($"DROP TEMPORARY TABLE IF EXISTS `{table}`");
            }

            // The return status is always 0 here; SQL Server sends the value the procedure
            // returned.
            output.Byte(Tds.ReturnStatus);                                       // return status, then the output values
            output.Int(0);
            if (outVars.Count == 0) return;
            var values = new object[outVars.Count];
            using (var sel = new MySqlCommand("SELECT " + string.Join(", ", outVars.Select(o => o.Var)), db))
            using (var rd = sel.ExecuteReader())
            {
                rd.Read();
                rd.GetValues(values);
            }
            for (int i = 0; i < outVars.Count; i++)
                output.ReturnValue(outVars[i].P.Ordinal, outVars[i].P.Name, outVars[i].P.Type, values[i]);
        }

        /// <summary>CREATE TEMPORARY TABLE tvp_X LIKE tt_P_X and insert the TVP's rows into it.</summary>
        void FillTvp(string proc, Param p, List<string> created)
        {
            string x = p.Name.TrimStart('@').Trim(), table = "tvp_" + x, template = "tt_" + proc + "_" + x;
            using (var look = new MySqlCommand("SELECT TABLE_NAME FROM information_schema.TABLES " +
                                               "WHERE TABLE_SCHEMA = DATABASE() AND LOWER(TABLE_NAME) = LOWER(@t)", db))
            {
                look.Parameters.AddWithValue("@t", template);
                template = look.ExecuteScalar() as string ?? template;
            }
            Execute($"DROP TEMPORARY TABLE IF EXISTS `{table}`");
            Execute($"CREATE TEMPORARY TABLE `{table}` LIKE `{template}`");
            created.Add(table);
            var rows = p.IsDefault || !(p.Value is List<object[]> list) ? new List<object[]>() : list;
            using var insert = new MySqlCommand(
                $"INSERT INTO `{table}` VALUES ({string.Join(", ", p.Type.Columns.Select((c, i) => "@c" + i))})", db);
            foreach (var row in rows)
            {
                insert.Parameters.Clear();
                for (int i = 0; i < row.Length; i++) insert.Parameters.AddWithValue("@c" + i, row[i]);
                insert.ExecuteNonQuery();
            }
        }

        // ---- transactions ----

        void HandleTransaction(TdsReader r)
        {
            int request = r.UShort();
            var descriptor = BitConverter.GetBytes(transactionId);
            switch (request)
            {
                case 5:                                                          // TM_BEGIN_XACT
                    Execute("START TRANSACTION");
                    inTransaction = true;
                    output.EnvChange(8, BitConverter.GetBytes(++transactionId), new byte[0]);
                    break;
                case 7:                                                          // TM_COMMIT_XACT
                    Execute("COMMIT");
                    inTransaction = false;
                    output.EnvChange(9, new byte[0], descriptor);
                    break;
                case 8:                                                          // TM_ROLLBACK_XACT
                    Execute("ROLLBACK");
                    inTransaction = false;
                    output.EnvChange(10, new byte[0], descriptor);
                    break;
                // Only begin, commit and rollback are served; other requests, such as a save
                // point, are refused, unlike SQL Server.
                default:
                    throw new TdsException(50000, $"Transaction manager request {request} is not supported by this stand-in.");
            }
        }

        // ---- MariaDB ----

        void Execute(string sql)
        {
            using var cmd = new MySqlCommand(sql, db);
            cmd.ExecuteNonQuery();
        }

        /// <summary>Runs cmd and streams every result set back (COLMETADATA, ROWs, done token with the row count).
        /// Returns MariaDB's count of affected rows (-1 if none).</summary>
        long RunAndSend(MySqlCommand cmd, byte doneToken)
        {
            using (cmd)
            using (var reader = cmd.ExecuteReader())
            {
                var row = new TdsWriter();
                do
                {
                    if (reader.FieldCount == 0) continue;
                    var schema = reader.GetColumnSchema();
                    var types = schema.Select(c => ColumnType((MySqlDbColumn)c)).ToList();
                    output.ColMetadata(types, schema.Select(c => c.ColumnName).ToList());
                    var values = new object[types.Count];
                    long count = 0;
                    while (reader.Read())
                    {
                        reader.GetValues(values);
                        row.Buf.SetLength(0);                                    // a row is built apart, so a bad value leaves no half row
                        row.Byte(Tds.Row);
                        for (int i = 0; i < values.Length; i++) row.Value(types[i], values[i]);
                        output.Append(row);
                        count++;
                        if (output.Buf.Length >= packetSize) Flush(false);
                    }
                    output.Done(doneToken, Tds.DoneMore | Tds.DoneCount, Tds.CmdSelect, count);
                } while (reader.NextResult());
                return reader.RecordsAffected;
            }
        }

        /// <summary>MariaDB column type to the TDS type sent back.</summary>
        static TypeInfo ColumnType(MySqlDbColumn c)
        {
            switch (c.ProviderType)
            {
                case MySqlDbType.Bool: case MySqlDbType.Bit:
                    return TypeInfo.Of(Tds.BitN, 1);
                case MySqlDbType.Byte: case MySqlDbType.UByte: case MySqlDbType.Int16: case MySqlDbType.UInt16:
                case MySqlDbType.Int24: case MySqlDbType.UInt24: case MySqlDbType.Int32:
                    return TypeInfo.Of(Tds.IntN, 4);
                case MySqlDbType.UInt32: case MySqlDbType.Int64: case MySqlDbType.UInt64:
                    return TypeInfo.Of(Tds.IntN, 8);
                case MySqlDbType.Decimal: case MySqlDbType.NewDecimal:
                    byte precision = (byte)Math.Clamp(c.NumericPrecision ?? 38, 1, 38);
                    return new TypeInfo { Type = Tds.DecimalN, Length = 17, Precision = precision,
                                          Scale = (byte)Math.Min(c.NumericScale ?? 0, precision) };
                case MySqlDbType.Float: case MySqlDbType.Double:
                    return TypeInfo.Of(Tds.FltN, 8);
                case MySqlDbType.DateTime: case MySqlDbType.Timestamp: case MySqlDbType.Date: case MySqlDbType.Newdate:
                    return TypeInfo.Of(Tds.DateTimeN, 8);
                case MySqlDbType.Binary: case MySqlDbType.VarBinary: case MySqlDbType.TinyBlob:
                case MySqlDbType.Blob: case MySqlDbType.MediumBlob: case MySqlDbType.LongBlob:
                    return TypeInfo.Of(Tds.BigVarBinary, 0xFFFF);
                default:                                                         // text, json, enum, ...: nvarchar(max)
                    return new TypeInfo { Type = Tds.NVarChar, Length = 0xFFFF, Collation = Tds.Collation };
            }
        }

        /// <summary>"[dbo].[Name]" or "dbo.Name" to "Name".</summary>
        static string StripName(string name) => name.Split('.').Last().Trim().Trim('[', ']').Trim();
    }
}
