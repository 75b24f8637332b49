// Stand-in for SQL Server: speaks the subset of TDS 7.4 that this program's SqlClient calls use and
// hands the work to MariaDB. Not part of the product.
//
// Run:  dotnet TdsStandIn.dll [port] [mariadb-connection-string]
//       (or env TDS_PORT, default 14330, and MARIADB_CS); listens on 127.0.0.1 only. Started by
//       stubs/db-start.sh. SIGHUP clears the cached procedure parameter lists (after a db reload).
//       TDS_TRACE=1 logs every statement sent to MariaDB.
// One thread and one MariaDB connection per TDS connection. No encryption (the client's connection
// string says Encrypt=False), any user name and password are accepted, the database is always `dbo`.
//
// Conventions (the files in db/ follow them):
// * Text (SQLBatch, sp_executesql) stays as written, with the few rewrites listed in TSql.cs.
//   sp_executesql parameters are bound by name (@Name in the text, matched ignoring case); OUTPUT
//   parameters of sp_executesql become session variables of the same name.
// * A stored procedure RPC ([dbo].[X], dbo.X or X) becomes CALL `X`(...). MariaDB procedure
//   parameters are named p_ + the caller's parameter name (matched ignoring case; the caller's name
//   is trimmed and may lack the @). A procedure parameter the caller leaves out gets NULL (the
//   procedure treats NULL as its default); caller parameters the procedure lacks are ignored.
//   OUT/INOUT parameters go through session variables (@__o1, ...), and are sent back as
//   RETURNVALUE tokens for the caller's output parameters, in the caller's order and declared type.
// * Return value: the stand-in runs SET @ReturnValue = 0 before the CALL; the procedure may set
//   @ReturnValue; its value is always sent as RETURNSTATUS (SqlClient fills the ReturnValue-direction
//   parameter from it).
// * Each SELECT result of a procedure or batch is a result set (COLMETADATA + ROWs, also when empty).
//   Rows affected (ExecuteNonQuery) are MariaDB's affected/matched rows; for a CALL that is the
//   count of the procedure's last statement.
// * A MariaDB error (SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '...' included) reaches the caller
//   as SqlException number 50000, class 16, with MariaDB's message text.
// * Column types: INT/SMALLINT/TINYINT/MEDIUMINT/YEAR -> int; BIGINT, INT UNSIGNED -> bigint;
//   BIGINT UNSIGNED -> decimal(20,0); TINYINT(1)/BOOLEAN/BIT(1) -> bit; BIT(n) -> bigint;
//   DECIMAL(p,s) -> decimal(p,s) (p at most 38); FLOAT/DOUBLE -> float; DATETIME/TIMESTAMP ->
//   datetime; DATE -> date; TIME -> time(7) (values outside 00:00-24:00 come back NULL);
//   strings (CHAR(36) too: GuidFormat=None) of up to 2000 characters -> nvarchar(4000), longer
//   and TEXT -> nvarchar(max); BLOB/BINARY -> varbinary(max). Zero dates come back NULL.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using MySqlConnector;

namespace TdsStandIn;

static class Program
{
    public static string MariaCs;
    public static bool Trace = Environment.GetEnvironmentVariable("TDS_TRACE") == "1";
    public static readonly ConcurrentDictionary<string, List<(string Name, string Mode)>> ProcCache = new(StringComparer.OrdinalIgnoreCase);
    static readonly object logLock = new();

    public static void Log(string msg) { lock (logLock) Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {msg}"); }

    static int Main(string[] args)
    {
        int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("TDS_PORT") ?? "14330");
        MariaCs = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("MARIADB_CS")
            ?? "Server=127.0.0.1;Port=33060;Database=dbo;User ID=root;AllowUserVariables=true;ConvertZeroDateTime=true;Pooling=false";
        var csb = new MySqlConnectionStringBuilder(MariaCs)
        { AllowUserVariables = true, ConvertZeroDateTime = true, GuidFormat = MySqlGuidFormat.None, SslMode = MySqlSslMode.None, DefaultCommandTimeout = 0 };
        MariaCs = csb.ConnectionString;
        using var hup = PosixSignalRegistration.Create(PosixSignal.SIGHUP, ctx => { ctx.Cancel = true; ProcCache.Clear(); Log("SIGHUP: procedure cache cleared"); });
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Log($"TDS stand-in listening on 127.0.0.1:{port}, MariaDB {csb.Server}:{csb.Port}/{csb.Database}");
        for (int id = 1; ; id++)
        {
            var client = listener.AcceptTcpClient();
            int sid = id;
            new Thread(() => new Session(client, sid).Run()) { IsBackground = true }.Start();
        }
    }
}

sealed class Session(TcpClient tcp, int id)
{
    readonly NetworkStream net = tcp.GetStream();
    TdsWriter w;
    MySqlConnection db;

    public void Run()
    {
        w = new TdsWriter(net);
        tcp.NoDelay = true;
        try
        {
            while (ReadMessage() is var (type, status, payload))
            {
                if ((status & 0x18) != 0 && db != null) ResetSession();
                switch (type)
                {
                    case 0x12: PreLogin(); break;
                    case 0x10: if (!Login(payload)) return; break;
                    case 0x01: Batch(payload); break;
                    case 0x03: Rpc(payload); break;
                    case 0x06: if (Program.Trace) Program.Log($"[{id}] attention"); w.Done(TdsWriter.TokDone, TdsWriter.DoneAttn, 0, 0); w.Flush(true); break;
                    default:
                        w.Error($"TDS message type 0x{type:X2} is not supported by the stand-in");
                        w.Done(TdsWriter.TokDone, TdsWriter.DoneError, 0, 0); w.Flush(true); break;
                }
            }
        }
        catch (Exception e) when (e is IOException or EndOfStreamException or ObjectDisposedException) { }
        catch (Exception e) { Program.Log($"[{id}] connection failed: {e}"); }
        finally { db?.Dispose(); tcp.Dispose(); }
    }

    (byte Type, byte Status, byte[] Payload)? ReadMessage()
    {
        var ms = new MemoryStream(); var h = new byte[8]; byte type = 0, status0 = 0; bool first = true;
        while (true)
        {
            if (net.ReadAtLeast(h, 8, throwOnEndOfStream: false) < 8) return null;
            int len = (h[2] << 8) | h[3];
            var body = new byte[Math.Max(0, len - 8)];
            net.ReadExactly(body);
            if (first) { type = h[0]; status0 = h[1]; first = false; }
            ms.Write(body);
            if ((h[1] & 0x01) != 0) return (type, status0, ms.ToArray());
        }
    }

    void PreLogin()
    {
        // options: VERSION(6) ENCRYPTION(1)=NOT_SUP INSTOPT(1)=0 THREADID(4) MARS(1)=0, then terminator
        byte[][] data = { new byte[] { 16, 0, 0x03, 0xE8, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, BitConverter.GetBytes(id), new byte[] { 0 } };
        int off = data.Length * 5 + 1;
        for (int i = 0; i < data.Length; i++) { w.U8((byte)i); w.U8((byte)(off >> 8)); w.U8((byte)off); w.U8(0); w.U8((byte)data[i].Length); off += data[i].Length; }
        w.U8(0xFF);
        foreach (var d in data) w.Bytes(d);
        w.Flush(true);
    }

    bool Login(byte[] p)
    {
        int size = (int)BitConverter.ToUInt32(p, 8);
        if (size < 512 || size > 32767) size = 4096;
        try
        {
            db = new MySqlConnection(Program.MariaCs);
            db.Open();
            InitSession();
        }
        catch (Exception e)
        {
            Program.Log($"[{id}] MariaDB connection failed: {e.Message}");
            w.Error("TDS stand-in: cannot connect to MariaDB: " + e.Message, 18456, 14);
            w.Done(TdsWriter.TokDone, TdsWriter.DoneError, 0, 0); w.Flush(true);
            return false;
        }
        w.EnvChange(1, "dbo", "master");
        w.EnvChange(2, "us_english", "");
        w.EnvChangeCollation();
        w.LoginAck();
        w.EnvChange(4, size.ToString(), "4096");
        w.Done(TdsWriter.TokDone, 0, 0, 0);
        w.Flush(true);
        w.PacketSize = size;
        return true;
    }

    void ResetSession()
    {
        if (Program.Trace) Program.Log($"[{id}] reset connection");
        try { db.ResetConnectionAsync().GetAwaiter().GetResult(); InitSession(); }
        catch (Exception e) { Program.Log($"[{id}] reset failed ({e.Message}); reconnecting"); db.Dispose(); db = new MySqlConnection(Program.MariaCs); db.Open(); InitSession(); }
    }

    // wait_timeout: a pooled TDS connection may idle for longer than MariaDB's default 8 hours
    void InitSession() => Exec("SET NAMES utf8mb4; SET SESSION wait_timeout = 31536000");

    void Exec(string sql) { using var c = new MySqlCommand(sql, db); c.ExecuteNonQuery(); }

    void EnsureOpen()
    {
        if (db.State == System.Data.ConnectionState.Open) return;
        db.Dispose(); db = new MySqlConnection(Program.MariaCs); db.Open(); InitSession();
    }

    // ---- SQLBatch -------------------------------------------------------------------------------
    void Batch(byte[] p)
    {
        var r = new TdsReader(p); r.SkipAllHeaders();
        string text = Encoding.Unicode.GetString(p, r.Pos, p.Length - r.Pos);
        try
        {
            text = TSql.Rewrite(text);
            EnsureOpen();
            long affected = string.IsNullOrWhiteSpace(text) ? -1 : Run(new MySqlCommand(text, db), false);
            Final(TdsWriter.TokDone, 0, affected);
        }
        catch (Exception e) { Fail(e, TdsWriter.TokDone, 0, text); }
        w.Flush(true);
    }

    // ---- RPC ------------------------------------------------------------------------------------
    void Rpc(byte[] p)
    {
        var r = new TdsReader(p); r.SkipAllHeaders();
        while (r.More)
        {
            string name = "?";
            var ps = new List<RpcParam>();
            try
            {
                int nameLen = r.U16();
                name = nameLen == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "#unsupported") : r.Ucs2(nameLen);
                r.U16(); // option flags
                while (r.More && r.Peek() is not (0x80 or 0xFF or 0xFE))
                {
                    var prm = new RpcParam { Name = r.BVarChar(), Status = r.U8() };
                    prm.Type = r.ReadTypeInfo(); prm.Value = r.ReadValue(prm.Type);
                    ps.Add(prm);
                }
                if (r.More) r.U8(); // batch separator
            }
            catch (Exception e) { Fail(e, TdsWriter.TokDoneProc, 0, "RPC request " + name); break; } // cannot find the next RPC: stop here
            ushort more = r.More ? TdsWriter.DoneMore : (ushort)0;
            string bare = ProcName(name);
            try
            {
                EnsureOpen();
                if (bare.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)) ExecuteSql(ps, more);
                else if (bare.StartsWith('#')) throw new NotSupportedException("only sp_executesql and named procedures are supported as RPC");
                else CallProc(bare, ps, more);
            }
            catch (Exception e) { Fail(e, TdsWriter.TokDoneProc, more, name); }
        }
        w.Flush(true);
    }

    static string ProcName(string name)
    {
        string last = name.Trim().Split('.')[^1].Trim();
        return last.Trim('[', ']', '"', '`');
    }

    void ExecuteSql(List<RpcParam> ps, ushort more)
    {
        string stmt = Convert.ToString(ps[0].Value);
        var args = ps.Skip(2).ToList();
        foreach (var a in args) a.Name = "@" + a.Name.Trim().TrimStart('@');
        var names = args.GroupBy(a => a.Name.ToLowerInvariant()).ToDictionary(g => g.Key, g => g.First().Name);
        var cmd = new MySqlCommand { Connection = db };
        var pre = new StringBuilder();
        for (int i = 0; i < args.Count; i++)
        {
            if (args[i].IsOutput) { pre.Append($"SET {args[i].Name} = @__v{i};\n"); cmd.Parameters.AddWithValue($"@__v{i}", ToMaria(args[i].Value)); }
            else cmd.Parameters.AddWithValue(args[i].Name, ToMaria(args[i].Value));
        }
        cmd.CommandText = pre + TSql.Rewrite(stmt, names);
        long affected = Run(cmd, true);
        var outs = args.Where(a => a.IsOutput).ToList();
        var values = outs.Count == 0 ? Array.Empty<object>() : SelectRow("SELECT " + string.Join(", ", outs.Select(a => a.Name)));
        w.ReturnStatus(0);
        for (int i = 0; i < outs.Count; i++) w.ReturnValue(ps.IndexOf(outs[i]), outs[i].Name, outs[i].Type, values[i]);
        Final(TdsWriter.TokDoneProc, more, affected);
    }

    void CallProc(string name, List<RpcParam> ps, ushort more)
    {
        var procParams = Program.ProcCache.TryGetValue(name, out var cached) ? cached : LoadProcParams(name);
        static string Norm(string n) => n.Trim().TrimStart('@').Trim();
        var cmd = new MySqlCommand { Connection = db };
        var sql = new StringBuilder("SET @ReturnValue = 0;\n");
        var callArgs = new List<string>();
        var outVar = new Dictionary<RpcParam, string>();
        for (int k = 0; k < procParams.Count; k++)
        {
            var (pname, mode) = procParams[k];
            var caller = ps.FirstOrDefault(c => string.Equals("p_" + Norm(c.Name), pname, StringComparison.OrdinalIgnoreCase))
                      ?? ps.FirstOrDefault(c => string.Equals(Norm(c.Name), pname, StringComparison.OrdinalIgnoreCase));
            if (caller != null && mode != "OUT") cmd.Parameters.AddWithValue($"@__p{k}", ToMaria(caller.Value));
            if (mode == "IN") { callArgs.Add(caller != null ? $"@__p{k}" : "NULL"); continue; }
            string v = $"@__o{k}";
            sql.Append($"SET {v} = {(mode == "INOUT" && caller != null ? $"@__p{k}" : "NULL")};\n");
            callArgs.Add(v);
            if (caller != null) outVar[caller] = v;
        }
        sql.Append($"CALL `{name.Replace("`", "``")}`({string.Join(", ", callArgs)})");
        cmd.CommandText = sql.ToString();
        long affected = Run(cmd, true);
        var vars = outVar.Values.Append("@ReturnValue").ToList();
        var values = SelectRow("SELECT " + string.Join(", ", vars));
        var ret = values[^1];
        w.ReturnStatus(ret is null or DBNull ? 0 : Convert.ToInt32(ret is byte[] b ? Encoding.UTF8.GetString(b) : ret));
        for (int i = 0; i < ps.Count; i++)
        {
            if (!ps[i].IsOutput) continue;
            object v = outVar.TryGetValue(ps[i], out var var) ? values[vars.IndexOf(var)] : ps[i].Value;
            w.ReturnValue(i, ps[i].Name, ps[i].Type, v);
        }
        Final(TdsWriter.TokDoneProc, more, affected);
    }

    List<(string Name, string Mode)> LoadProcParams(string name)
    {
        var list = new List<(string, string)>();
        using (var c = new MySqlCommand("SELECT PARAMETER_NAME, PARAMETER_MODE FROM information_schema.PARAMETERS " +
            "WHERE SPECIFIC_SCHEMA = 'dbo' AND ROUTINE_TYPE = 'PROCEDURE' AND SPECIFIC_NAME = @n AND ORDINAL_POSITION > 0 ORDER BY ORDINAL_POSITION", db))
        {
            c.Parameters.AddWithValue("@n", name);
            using var r = c.ExecuteReader();
            while (r.Read()) list.Add((r.GetString(0), r.GetString(1).ToUpperInvariant()));
        }
        if (list.Count > 0) Program.ProcCache[name] = list;
        return list;
    }

    object[] SelectRow(string sql)
    {
        using var c = new MySqlCommand(sql, db);
        using var r = c.ExecuteReader();
        r.Read();
        var v = new object[r.FieldCount]; r.GetValues(v);
        return v;
    }

    static object ToMaria(object v) => v switch
    {
        null => DBNull.Value,
        DateTimeOffset o => o.DateTime,
        _ => v,
    };

    // ---- results --------------------------------------------------------------------------------
    /// <summary>Runs the command and streams its result sets; returns the rows affected (-1: none).</summary>
    long Run(MySqlCommand cmd, bool inProc)
    {
        if (Program.Trace) Program.Log($"[{id}] {cmd.CommandText}" + string.Concat(cmd.Parameters.Cast<MySqlParameter>().Select(x => $"\n    {x.ParameterName} = {Show(x.Value)}")));
        using (cmd)
        using (var r = cmd.ExecuteReader())
        {
            do
            {
                if (r.FieldCount == 0) continue;
                var cols = r.GetColumnSchema().Select(c => (c.ColumnName, Map((MySqlDbColumn)c))).ToList();
                w.ColMetadata(cols);
                var row = new object[cols.Count];
                long n = 0;
                while (r.Read())
                {
                    r.GetValues(row);
                    int mark = w.Mark;
                    try
                    {
                        w.U8(0xD1);
                        for (int i = 0; i < row.Length; i++) w.WriteValue(cols[i].Item2, row[i]);
                    }
                    catch { w.Mark = mark; throw; }
                    n++;
                    w.Flush(false);
                }
                w.Done(inProc ? TdsWriter.TokDoneInProc : TdsWriter.TokDone, TdsWriter.DoneMore | TdsWriter.DoneCount, TdsWriter.CmdSelect, n);
            } while (r.NextResult());
            return r.RecordsAffected;
        }
    }

    static string Show(object v) => v is string s && s.Length > 80 ? $"'{s[..80]}...' ({s.Length} chars)" : v is string s2 ? $"'{s2}'" : v is DBNull ? "NULL" : $"{v} ({v?.GetType().Name})";

    void Final(byte token, ushort more, long affected) =>
        w.Done(token, (ushort)(more | (affected >= 0 ? TdsWriter.DoneCount : 0)), affected >= 0 ? TdsWriter.CmdDml : (ushort)0, Math.Max(affected, 0));

    void Fail(Exception e, byte token, ushort more, string what)
    {
        if (e is not MySqlException) Program.Log($"[{id}] {what}: {e}");
        else if (Program.Trace) Program.Log($"[{id}] MariaDB error: {e.Message}");
        w.Error(e.Message);
        w.Done(token, (ushort)(more | TdsWriter.DoneError), 0, 0);
    }

    static TypeInfo Map(MySqlDbColumn c)
    {
        switch (c.ProviderType)
        {
            case MySqlDbType.Bool: return TypeInfo.Of(T.BitN, 1);
            case MySqlDbType.Bit: return c.ColumnSize == 1 ? TypeInfo.Of(T.BitN, 1) : TypeInfo.Of(T.IntN, 8);
            case MySqlDbType.Byte or MySqlDbType.UByte or MySqlDbType.Int16 or MySqlDbType.UInt16 or MySqlDbType.Int24
                or MySqlDbType.UInt24 or MySqlDbType.Int32 or MySqlDbType.Year or MySqlDbType.Null: return TypeInfo.Of(T.IntN, 4);
            case MySqlDbType.UInt32 or MySqlDbType.Int64: return TypeInfo.Of(T.IntN, 8);
            case MySqlDbType.UInt64: return TypeInfo.Of(T.DecimalN, 0, 20, 0);
            case MySqlDbType.Decimal or MySqlDbType.NewDecimal:
                {
                    int prec = Math.Clamp(c.NumericPrecision ?? 18, 1, 38), scale = Math.Clamp(c.NumericScale ?? 0, 0, prec);
                    return TypeInfo.Of(T.DecimalN, 0, (byte)prec, (byte)scale);
                }
            case MySqlDbType.Float or MySqlDbType.Double: return TypeInfo.Of(T.FltN, 8);
            case MySqlDbType.DateTime or MySqlDbType.Timestamp or MySqlDbType.Newdate: return TypeInfo.Of(T.DateTimN, 8);
            case MySqlDbType.Date: return TypeInfo.Of(T.DateN);
            case MySqlDbType.Time: return TypeInfo.Of(T.TimeN, 0, 0, 7);
            case MySqlDbType.Guid: return TypeInfo.Of(T.Guid, 16);
            case MySqlDbType.Binary or MySqlDbType.VarBinary or MySqlDbType.TinyBlob or MySqlDbType.Blob or MySqlDbType.MediumBlob
                or MySqlDbType.LongBlob or MySqlDbType.Geometry: return TypeInfo.Of(T.BigVarBin, 0xFFFF);
            default: return TypeInfo.Of(T.NVarChar, c.ColumnSize is > 0 and <= 2000 ? 8000 : 0xFFFF);
        }
    }
}
