// Stand-in for SQL Server: speaks the subset of TDS 7.4 that this program's SqlClient calls use and
// hands the work to MariaDB. Not part of the product. (Conventions: see the header of Program.cs.)
//
// This file: the wire format. TypeInfo describes a TDS column/parameter type; TdsReader decodes the
// parameters of an RPC request; TdsWriter builds response tokens and sends them as packets of the
// negotiated size (type 0x04, EOM on the last one).
using System.Buffers.Binary;
using System.Numerics;
using System.Text;

namespace TdsStandIn;

static class T // TDS type codes used here
{
    public const byte Null = 0x1F, Int1 = 0x30, Bit = 0x32, Int2 = 0x34, Int4 = 0x38, Int8 = 0x7F,
        Flt4 = 0x3B, Flt8 = 0x3E, Money = 0x3C, Money4 = 0x7A, DateTime = 0x3D, DateTime4 = 0x3A,
        Guid = 0x24, IntN = 0x26, BitN = 0x68, DecimalN = 0x6A, NumericN = 0x6C, FltN = 0x6D, MoneyN = 0x6E,
        DateTimN = 0x6F, DateN = 0x28, TimeN = 0x29, DateTime2N = 0x2A, DateTimeOffsetN = 0x2B,
        Char = 0x2F, VarChar = 0x27, Binary = 0x2D, VarBinary = 0x25,
        BigVarBin = 0xA5, BigBinary = 0xAD, BigVarChr = 0xA7, BigChar = 0xAF, NVarChar = 0xE7, NChar = 0xEF,
        Text = 0x23, NText = 0x63, Image = 0x22;
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    public static readonly Encoding Ansi = CodePagesEncodingProvider.Instance.GetEncoding(1252); // that collation's code page
}

sealed class TypeInfo
{
    public byte Type; public int Len; public byte Prec, Scale; public byte[] Collation;
    public bool IsPlp => Len == 0xFFFF && (IsChar || Type is T.BigVarBin or T.BigBinary);
    public bool IsChar => Type is T.BigVarChr or T.BigChar or T.NVarChar or T.NChar or T.Text or T.NText or T.Char or T.VarChar;
    public bool IsUnicode => Type is T.NVarChar or T.NChar or T.NText;
    public static TypeInfo Of(byte type, int len = 0, byte prec = 0, byte scale = 0) =>
        new() { Type = type, Len = len, Prec = prec, Scale = scale, Collation = T.Collation };
    public static int DecimalLen(int prec) => prec <= 9 ? 5 : prec <= 19 ? 9 : prec <= 28 ? 13 : 17;
}

sealed class RpcParam { public string Name; public byte Status; public TypeInfo Type; public object Value; public bool IsOutput => (Status & 1) != 0; }

/// <summary>Sequential little-endian reader over one request message.</summary>
sealed class TdsReader(byte[] b, int pos = 0)
{
    public int Pos = pos;
    public bool More => Pos < b.Length;
    public byte Peek() => b[Pos];
    public byte U8() => b[Pos++];
    public ushort U16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(Pos)); Pos += 2; return v; }
    public uint U32() { var v = BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(Pos)); Pos += 4; return v; }
    public ulong U64() { var v = BinaryPrimitives.ReadUInt64LittleEndian(b.AsSpan(Pos)); Pos += 8; return v; }
    public byte[] Bytes(int n) { var v = b.AsSpan(Pos, n).ToArray(); Pos += n; return v; }
    public string Ucs2(int chars) { var s = Encoding.Unicode.GetString(b, Pos, chars * 2); Pos += chars * 2; return s; }
    public string BVarChar() => Ucs2(U8());

    /// <summary>Skips ALL_HEADERS at the start of SQLBatch/RPC (present for TDS 7.2+ clients).</summary>
    public void SkipAllHeaders()
    {
        if (b.Length < 4) return;
        uint total = BinaryPrimitives.ReadUInt32LittleEndian(b);
        if (total >= 4 && total <= b.Length && (total == 4 || BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(4)) <= total - 4)) Pos = (int)total;
    }

    public TypeInfo ReadTypeInfo()
    {
        var t = new TypeInfo { Type = U8() };
        switch (t.Type)
        {
            case T.Null: break;
            case T.Int1 or T.Bit: t.Len = 1; break;
            case T.Int2: t.Len = 2; break;
            case T.Int4 or T.Flt4 or T.Money4 or T.DateTime4: t.Len = 4; break;
            case T.Int8 or T.Flt8 or T.Money or T.DateTime: t.Len = 8; break;
            case T.Guid or T.IntN or T.BitN or T.FltN or T.MoneyN or T.DateTimN or T.Char or T.VarChar or T.Binary or T.VarBinary: t.Len = U8(); break;
            case T.DecimalN or T.NumericN: t.Len = U8(); t.Prec = U8(); t.Scale = U8(); break;
            case T.DateN: t.Len = 3; break;
            case T.TimeN or T.DateTime2N or T.DateTimeOffsetN: t.Scale = U8(); break;
            case T.BigVarBin or T.BigBinary: t.Len = U16(); break;
            case T.BigVarChr or T.BigChar or T.NVarChar or T.NChar: t.Len = U16(); t.Collation = Bytes(5); break;
            case T.Text or T.NText: t.Len = (int)U32(); t.Collation = Bytes(5); break;
            case T.Image: t.Len = (int)U32(); break;
            // Any other type code, such as those for xml, sql_variant or a user-defined type,
            // throws here in this stub, whereas SQL Server accepts those parameter types in an RPC
            // request.
            default: throw new NotSupportedException($"TDS parameter type 0x{t.Type:X2} is not supported by the stand-in");
        }
        return t;
    }

    /// <summary>Reads one value of type t; returns DBNull.Value for NULL.</summary>
    public object ReadValue(TypeInfo t)
    {
        switch (t.Type)
        {
            case T.Null: return DBNull.Value;
            case T.Int1: return (int)U8();
            case T.Bit: return U8() != 0;
            case T.Int2: return (int)(short)U16();
            case T.Int4: return (int)U32();
            case T.Int8: return (long)U64();
            case T.Flt4: return (double)BitConverter.Int32BitsToSingle((int)U32());
            case T.Flt8: return BitConverter.Int64BitsToDouble((long)U64());
            case T.Money4 or T.Money or T.DateTime4 or T.DateTime: return Fixed(t.Type, t.Len);
            case T.Text or T.NText or T.Image:
                { uint n = U32(); if (n == 0xFFFFFFFF) return DBNull.Value; var raw = Bytes((int)n); return t.Type == T.Image ? raw : Str(t, raw); }
        }
        if (t.Type is T.BigVarBin or T.BigBinary or T.BigVarChr or T.BigChar or T.NVarChar or T.NChar)
        {
            byte[] raw;
            if (t.Len == 0xFFFF) { raw = Plp(); if (raw == null) return DBNull.Value; }
            else { int n = U16(); if (n == 0xFFFF) return DBNull.Value; raw = Bytes(n); }
            return t.IsChar ? Str(t, raw) : raw;
        }
        int len = U8();
        if (len == 0) return DBNull.Value;
        switch (t.Type)
        {
            case T.IntN: return len switch { 1 => (object)(int)U8(), 2 => (int)(short)U16(), 4 => (int)U32(), _ => (long)U64() };
            case T.BitN: return U8() != 0;
            case T.FltN: return len == 4 ? (double)BitConverter.Int32BitsToSingle((int)U32()) : BitConverter.Int64BitsToDouble((long)U64());
            case T.MoneyN: return Fixed(T.Money, len);
            case T.DateTimN: return Fixed(T.DateTime, len);
            case T.Guid: return new Guid(Bytes(16));
            case T.DecimalN or T.NumericN:
                {
                    bool pos = U8() == 1;
                    var mag = new BigInteger(Bytes(len - 1), isUnsigned: true);
                    return ToDecimal(pos ? mag : -mag, t.Scale);
                }
            case T.DateN: return DateTime.MinValue.AddDays(UInt(3));
            case T.TimeN: return new TimeSpan(ScaleTicks(UInt(len), t.Scale));
            case T.DateTime2N: { long time = UInt(len - 3); return DateTime.MinValue.AddDays(UInt(3)).AddTicks(ScaleTicks(time, t.Scale)); }
            case T.DateTimeOffsetN:
                {
                    long time = UInt(len - 5); var utc = DateTime.MinValue.AddDays(UInt(3)).AddTicks(ScaleTicks(time, t.Scale));
                    short off = (short)U16(); return utc.AddMinutes(off); // local wall-clock time of the offset
                }
            case T.Char or T.VarChar: Pos--; { int n = U8(); return Str(t, Bytes(n)); }
            case T.Binary or T.VarBinary: Pos--; { int n = U8(); return Bytes(n); }
        }
        throw new NotSupportedException($"TDS type 0x{t.Type:X2}");
    }

    object Fixed(byte type, int len)
    {
        if (type == T.Money) return len == 4 ? (decimal)(int)U32() / 10000m : (decimal)(((long)(int)U32() << 32) | U32()) / 10000m;
        if (len == 4) { int days = U16(), mins = U16(); return new DateTime(1900, 1, 1).AddDays(days).AddMinutes(mins); }
        int d = (int)U32(); uint ticks = U32();
        return new DateTime(1900, 1, 1).AddDays(d).AddTicks((long)Math.Round(ticks * (10_000_000 / 300.0)));
    }
    long UInt(int n) { long v = 0; for (int i = 0; i < n; i++) v |= (long)U8() << (8 * i); return v; }
    static long ScaleTicks(long v, int scale) { for (int s = scale; s < 7; s++) v *= 10; return v; }
    static string Str(TypeInfo t, byte[] raw) => t.IsUnicode ? Encoding.Unicode.GetString(raw) : T.Ansi.GetString(raw);

    byte[] Plp()
    {
        ulong total = U64();
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (uint n; (n = U32()) != 0;) { ms.Write(b, Pos, (int)n); Pos += (int)n; }
        return ms.ToArray();
    }

    public static decimal ToDecimal(BigInteger v, int scale)
    {
        while (BigInteger.Abs(v) > new BigInteger(decimal.MaxValue) && scale > 0) { v /= 10; scale--; }
        bool neg = v < 0; var bytes = BigInteger.Abs(v).ToByteArray(isUnsigned: true);
        Array.Resize(ref bytes, 12);
        return new decimal(BitConverter.ToInt32(bytes, 0), BitConverter.ToInt32(bytes, 4), BitConverter.ToInt32(bytes, 8), neg, (byte)scale);
    }
}

/// <summary>Builds response tokens; Flush(false) sends full packets, Flush(true) ends the message.</summary>
sealed class TdsWriter(Stream net)
{
    readonly MemoryStream buf = new();
    public int PacketSize = 4096;
    byte packetId = 1;

    public int Mark { get => (int)buf.Length; set => buf.SetLength(value); }
    public void U8(byte v) => buf.WriteByte(v);
    public void U16(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); buf.Write(s); }
    public void U32(uint v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteUInt32LittleEndian(s, v); buf.Write(s); }
    public void U64(ulong v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteUInt64LittleEndian(s, v); buf.Write(s); }
    public void Bytes(ReadOnlySpan<byte> b) => buf.Write(b);
    public void BVarChar(string s) { s ??= ""; if (s.Length > 255) s = s[..255]; U8((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { s ??= ""; if (s.Length > 65535) s = s[..65535]; U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    /// <summary>Sends whatever is buffered as packets; keeps a tail unless this is the end of the message.</summary>
    public void Flush(bool eom)
    {
        int chunk = PacketSize - 8;
        var data = buf.GetBuffer(); int len = (int)buf.Length, off = 0;
        var hdr = new byte[8];
        while (true)
        {
            int n = Math.Min(chunk, len - off);
            bool last = eom && off + n == len;
            if (!last && len - off <= chunk) break; // keep the tail for the next packet
            hdr[0] = 0x04; hdr[1] = (byte)(last ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(hdr.AsSpan(2), (ushort)(n + 8));
            // Bytes 4 and 5 of the header hold the session id; this stub always sends 0 there,
            // while SQL Server puts the SPID of the connection in them.
            hdr[4] = 0; hdr[5] = 0; hdr[6] = packetId++; hdr[7] = 0;
            net.Write(hdr); net.Write(data, off, n); off += n;
            if (last) break;
        }
        var rest = len - off;
        Buffer.BlockCopy(data, off, data, 0, rest); buf.SetLength(rest);
        if (eom) { net.Flush(); packetId = 1; }
    }

    // ---- tokens -------------------------------------------------------------------------------
    public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
    public const ushort CmdSelect = 0xC1, CmdDml = 0xC5;
    public const byte TokDone = 0xFD, TokDoneProc = 0xFE, TokDoneInProc = 0xFF;

    public void Done(byte token, ushort status, ushort curCmd, long count) { U8(token); U16(status); U16(curCmd); U64((ulong)count); }
    public void ReturnStatus(int v) { U8(0x79); U32((uint)v); }

    public void Error(string msg, int number = 50000, byte cls = 16, byte state = 1, byte token = 0xAA)
    {
        var body = new TdsWriter(Stream.Null);
        // In this stub the server name is always TdsStandIn, the procedure name is empty and the
        // line number is always 1. SQL Server reports its own server name, the procedure that
        // raised the message, and the line within the batch or procedure.
        body.U32((uint)number); body.U8(state); body.U8(cls); body.UsVarChar(msg); body.BVarChar("TdsStandIn"); body.BVarChar(""); body.U32(1);
        U8(token); U16((int)body.buf.Length); Bytes(body.buf.ToArray());
    }

    public void EnvChange(byte type, string newValue, string oldValue)
    {
        var body = new TdsWriter(Stream.Null); body.U8(type); body.BVarChar(newValue); body.BVarChar(oldValue);
        U8(0xE3); U16((int)body.buf.Length); Bytes(body.buf.ToArray());
    }
    public void EnvChangeCollation() { U8(0xE3); U16(1 + 1 + 5 + 1); U8(7); U8(5); Bytes(T.Collation); U8(0); }

    public void LoginAck()
    {
        var body = new TdsWriter(Stream.Null);
        body.U8(1); body.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); body.BVarChar("Microsoft SQL Server");
        body.Bytes(new byte[] { 16, 0, 0x03, 0xE8 }); // version 16.0.1000
        U8(0xAD); U16((int)body.buf.Length); Bytes(body.buf.ToArray());
    }

    public void WriteTypeInfo(TypeInfo t)
    {
        U8(t.Type);
        switch (t.Type)
        {
            case T.Guid or T.IntN or T.BitN or T.FltN or T.MoneyN or T.DateTimN: U8((byte)t.Len); break;
            case T.DecimalN or T.NumericN: U8((byte)TypeInfo.DecimalLen(t.Prec)); U8(t.Prec); U8(t.Scale); break;
            case T.TimeN or T.DateTime2N or T.DateTimeOffsetN: U8(t.Scale); break;
            case T.BigVarBin or T.BigBinary: U16(t.Len); break;
            case T.BigVarChr or T.BigChar or T.NVarChar or T.NChar: U16(t.Len); Bytes(t.Collation ?? T.Collation); break;
            case T.DateN: break;
            default: throw new NotSupportedException($"cannot describe TDS type 0x{t.Type:X2}");
        }
    }

    public void ColMetadata(IList<(string Name, TypeInfo Type)> cols)
    {
        U8(0x81); U16(cols.Count);
        // Every column goes out with user type 0 and only the nullable flag set, whatever the
        // source column allows. SQL Server sets these flags from the real column, so a
        // non-nullable or identity column is described differently there.
        foreach (var (name, type) in cols) { U32(0); U16(0x0001 /* nullable */); WriteTypeInfo(type); BVarChar(name); }
    }

    public void ReturnValue(int ordinal, string name, TypeInfo t, object v)
    {
        U8(0xAC); U16(ordinal); BVarChar(name); U8(0x01); U32(0); U16(0x0001); WriteTypeInfo(t); WriteValue(t, v);
    }

    /// <summary>Writes one value (TYPE_VARBYTE) of type t; null or DBNull gives the type's NULL form.</summary>
    public void WriteValue(TypeInfo t, object v)
    {
        if (v == null || v is DBNull) { WriteNull(t); return; }
        switch (t.Type)
        {
            case T.IntN:
                U8((byte)t.Len);
                switch (t.Len) { case 1: U8(Convert.ToByte(v)); break; case 2: U16(Convert.ToInt16(v)); break; case 4: U32((uint)Convert.ToInt32(v)); break; default: U64((ulong)Convert.ToInt64(v)); break; }
                return;
            case T.BitN: U8(1); U8((byte)(ToBool(v) ? 1 : 0)); return;
            case T.FltN:
                if (t.Len == 4) { U8(4); U32((uint)BitConverter.SingleToInt32Bits(Convert.ToSingle(v))); }
                else { U8(8); U64((ulong)BitConverter.DoubleToInt64Bits(Convert.ToDouble(v))); }
                return;
            case T.Guid: U8(16); Bytes((v is Guid g ? g : Guid.Parse(v.ToString())).ToByteArray()); return;
            case T.DecimalN or T.NumericN:
                {
                    int len = TypeInfo.DecimalLen(t.Prec);
                    var m = Mantissa(Convert.ToDecimal(v), t.Scale);
                    var mag = BigInteger.Abs(m).ToByteArray(isUnsigned: true);
                    // A mantissa too long for the storage length of the precision is sent as NULL
                    // in this stub; SQL Server raises an arithmetic overflow error instead of
                    // returning NULL.
                    if (mag.Length > len - 1) { WriteNull(t); return; }
                    U8((byte)len); U8((byte)(m.Sign < 0 ? 0 : 1)); Bytes(mag); Bytes(new byte[len - 1 - mag.Length]);
                    return;
                }
            case T.DateTimN:
                {
                    var dt = ToDateTime(v);
                    // Dates before 1753 become NULL in this stub, while SQL Server cannot hold
                    // them in datetime and fails the conversion with an out-of-range error.
                    if (dt.Year < 1753) { WriteNull(t); return; }
                    int days = (dt.Date - new DateTime(1900, 1, 1)).Days;
                    long ticks = (long)Math.Round(dt.TimeOfDay.Ticks * 300.0 / 10_000_000);
                    if (ticks >= 300L * 86400) { days++; ticks = 0; }
                    U8(8); U32((uint)days); U32((uint)ticks);
                    return;
                }
            case T.DateN: { var dt = ToDateTime(v); if (dt == DateTime.MinValue) { WriteNull(t); return; } U8(3); UInt((dt.Date - DateTime.MinValue).Days, 3); return; }
            case T.TimeN:
                {
                    var ts = v is TimeSpan x ? x : ToDateTime(v).TimeOfDay;
                    if (ts < TimeSpan.Zero || ts.Days > 0) { WriteNull(t); return; }
                    int n = TimeLen(t.Scale); U8((byte)n); UInt(Unscale(ts.Ticks, t.Scale), n);
                    return;
                }
            case T.DateTime2N:
                {
                    var dt = ToDateTime(v); int n = TimeLen(t.Scale);
                    U8((byte)(n + 3)); UInt(Unscale(dt.TimeOfDay.Ticks, t.Scale), n); UInt((dt.Date - DateTime.MinValue).Days, 3);
                    return;
                }
            case T.BigVarBin or T.BigBinary or T.BigVarChr or T.BigChar or T.NVarChar or T.NChar:
                {
                    byte[] raw = t.IsChar ? (t.IsUnicode ? Encoding.Unicode : T.Ansi).GetBytes(v is byte[] bb ? Encoding.UTF8.GetString(bb) : Convert.ToString(v))
                                          : v as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(v));
                    if (t.Len == 0xFFFF)
                    {
                        U64((ulong)raw.Length);
                        if (raw.Length > 0) { U32((uint)raw.Length); Bytes(raw); }
                        U32(0);
                    }
                    else
                    {
                        if (raw.Length > t.Len) Array.Resize(ref raw, t.Len);
                        U16(raw.Length); Bytes(raw);
                    }
                    return;
                }
        }
        throw new NotSupportedException($"cannot encode TDS type 0x{t.Type:X2}");
    }

    void WriteNull(TypeInfo t)
    {
        if (t.IsPlp) U64(ulong.MaxValue);
        else if (t.Type is T.BigVarBin or T.BigBinary or T.BigVarChr or T.BigChar or T.NVarChar or T.NChar) U16(0xFFFF);
        else U8(0);
    }

    void UInt(long v, int n) { for (int i = 0; i < n; i++) U8((byte)(v >> (8 * i))); }
    static int TimeLen(int scale) => scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
    static long Unscale(long ticks, int scale) { for (int s = scale; s < 7; s++) ticks /= 10; return ticks; }
    static bool ToBool(object v) => v switch { bool b => b, string s => s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase), byte[] a => a.Any(x => x != 0), _ => Convert.ToInt64(v) != 0 };
    static DateTime ToDateTime(object v) => v switch { DateTime d => d, DateTimeOffset o => o.DateTime, DateOnly d => d.ToDateTime(TimeOnly.MinValue), _ => Convert.ToDateTime(v) };

    /// <summary>The decimal's value times 10^scale, rounded, as an integer.</summary>
    static BigInteger Mantissa(decimal d, int scale)
    {
        int[] bits = decimal.GetBits(d);
        int e = (bits[3] >> 16) & 0xFF;
        var m = (new BigInteger((uint)bits[2]) << 64) | (new BigInteger((uint)bits[1]) << 32) | (uint)bits[0];
        if (e < scale) m *= BigInteger.Pow(10, scale - e);
        else if (e > scale) { var p = BigInteger.Pow(10, e - scale); var q = BigInteger.DivRem(m, p, out var r); m = r * 2 >= p ? q + 1 : q; }
        return d < 0 ? -m : m;
    }
}
