// Stand-in for SQL Server that hands every command to MariaDB (a test/dev stand-in, not a real server).
// This file: reading and writing the TDS byte formats (MS-TDS): data types, values and response tokens.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Text;

namespace TdsServer
{
    /// <summary>TDS data type codes (MS-TDS 2.2.5.4) and token codes (2.2.7) used here.</summary>
    static class Tds
    {
        public const byte IntN = 0x26, BitN = 0x68, DecimalN = 0x6A, NumericN = 0x6C, FltN = 0x6D, DateTimeN = 0x6F, DateTime2N = 0x2A;
        public const byte BigVarBinary = 0xA5, BigVarChar = 0xA7, BigBinary = 0xAD, BigChar = 0xAF;
        public const byte NVarChar = 0xE7, NChar = 0xEF, Xml = 0xF1, Tvp = 0xF3, Guid = 0x24;

        public const byte ColMetadata = 0x81, Row = 0xD1, Error = 0xAA, LoginAck = 0xAD, EnvChange = 0xE3;
        public const byte ReturnStatus = 0x79, ReturnValue = 0xAC, Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;

        public const ushort DoneFinal = 0x00, DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
        public const ushort CmdSelect = 0xC1;

        /// <summary>SQL_Latin1_General_CP1_CI_AS: LCID 0x0409 with its flags, sort id 52.</summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        /// <summary>VARCHAR/CHAR values travel in the code page of the collation above (Windows-1252).</summary>
        public static readonly Encoding Ansi;

        static Tds()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Ansi = Encoding.GetEncoding(1252);
        }
    }

    /// <summary>A TYPE_INFO: the type of a parameter, a column or a TVP column.</summary>
    class TypeInfo
    {
        public byte Type;
        public int Length;                // INTN/FLTN/... size in bytes, or the USHORT max length (0xFFFF = max, PLP)
        public byte Precision, Scale;     // DECIMALN/NUMERICN
        public byte[] Collation;          // character types
        public ushort Flags;              // TVP column flags (0x0200 = default, no data sent)
        public List<TypeInfo> Columns;    // TVP columns

        public bool IsPlp => Type == Tds.Xml ||
            (Length == 0xFFFF && (Type == Tds.NVarChar || Type == Tds.BigVarChar || Type == Tds.BigVarBinary));

        public static TypeInfo Of(byte type, int length) => new TypeInfo { Type = type, Length = length };
    }

    /// <summary>Reads a reassembled TDS message (little-endian, as MS-TDS says).</summary>
    class TdsReader
    {
        readonly byte[] b;
        public int Pos;

        public TdsReader(byte[] data) { b = data; }

        public bool End => Pos >= b.Length;
        public byte Peek() => b[Pos];
        public byte Byte() => b[Pos++];
        public ushort UShort() { var v = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(Pos)); Pos += 2; return v; }
        public int Int() { var v = BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(Pos)); Pos += 4; return v; }
        public long Long() { var v = BinaryPrimitives.ReadInt64LittleEndian(b.AsSpan(Pos)); Pos += 8; return v; }
        public byte[] Bytes(int n) { var v = b.AsSpan(Pos, n).ToArray(); Pos += n; return v; }
        public string Unicode(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));
        public string BVarChar() => Unicode(Byte());
        public string UsVarChar() => Unicode(UShort());

        /// <summary>Skips ALL_HEADERS (its first DWORD is its own total length).</summary>
        public void SkipAllHeaders() { Pos += BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(Pos)); }

        public TypeInfo TypeInfo()
        {
            var t = new TypeInfo { Type = Byte() };
            switch (t.Type)
            {
                case Tds.IntN: case Tds.BitN: case Tds.FltN: case Tds.DateTimeN: case Tds.Guid:
                    t.Length = Byte();
                    break;
                case Tds.DecimalN: case Tds.NumericN:
                    t.Length = Byte(); t.Precision = Byte(); t.Scale = Byte();
                    break;
                case Tds.DateTime2N:                                             // SqlClient's type for DateTime columns of a TVP
                    t.Scale = Byte();
                    break;
                case Tds.BigVarBinary: case Tds.BigBinary:
                    t.Length = UShort();
                    break;
                case Tds.BigVarChar: case Tds.BigChar: case Tds.NVarChar: case Tds.NChar:
                    t.Length = UShort(); t.Collation = Bytes(5);
                    break;
                case Tds.Xml:
                    if (Byte() != 0) { BVarChar(); BVarChar(); UsVarChar(); }   // schema: db, owner, collection
                    break;
                case Tds.Tvp:
                    BVarChar(); BVarChar(); BVarChar();                          // db, schema, type name
                    t.Columns = new List<TypeInfo>();
                    int count = UShort();
                    if (count == 0xFFFF) count = 0;                              // TVP_NULL_TOKEN
                    for (int i = 0; i < count; i++)
                    {
                        Int();                                                   // UserType
                        ushort flags = UShort();
                        var c = TypeInfo();
                        c.Flags = flags;
                        BVarChar();                                              // column name (always empty)
                        t.Columns.Add(c);
                    }
                    for (byte tok = Byte(); tok != 0; tok = Byte())              // optional tokens up to TVP_END_TOKEN
                    {
                        int n = UShort();
                        Pos += tok == 0x10 ? n * 3 : n * 2;                     // TVP_ORDER_UNIQUE / TVP_COLUMN_ORDERING
                    }
                    break;
                default:
                    // Any other type code, such as money, date, time or datetimeoffset, throws
                    // here, whereas SQL Server accepts those types as parameters.
                    throw new NotSupportedException($"TDS data type 0x{t.Type:X2} is not supported by this stand-in.");
            }
            return t;
        }

        /// <summary>Reads one value of type t; NULL becomes DBNull. A TVP gives its rows as List&lt;object[]&gt;.</summary>
        public object Value(TypeInfo t)
        {
            switch (t.Type)
            {
                case Tds.IntN:
                    switch (Byte())
                    {
                        case 0: return DBNull.Value;
                        case 1: return Byte();
                        case 2: return (short)UShort();
                        case 4: return Int();
                        default: return Long();
                    }
                case Tds.BitN:
                    return Byte() == 0 ? DBNull.Value : Byte() != 0;
                case Tds.Guid:                                                   // uniqueidentifier, as its text
                    return Byte() == 0 ? DBNull.Value : new System.Guid(Bytes(16)).ToString();
                case Tds.FltN:
                    switch (Byte())
                    {
                        case 0: return DBNull.Value;
                        case 4: return BitConverter.Int32BitsToSingle(Int());
                        default: return BitConverter.Int64BitsToDouble(Long());
                    }
                case Tds.DateTimeN:
                    switch (Byte())
                    {
                        case 0: return DBNull.Value;
                        case 4: int days = UShort(), minutes = UShort(); return new DateTime(1900, 1, 1).AddDays(days).AddMinutes(minutes);
                        default: int d = Int(), ticks = Int(); return new SqlDateTime(d, ticks).Value;
                    }
                case Tds.DateTime2N:
                {
                    int len = Byte();
                    if (len == 0) return DBNull.Value;
                    long time = 0, days = 0;
                    for (int i = 0; i < len - 3; i++) time |= (long)Byte() << (8 * i);   // units of 10^-scale seconds
                    for (int i = 0; i < 3; i++) days |= (long)Byte() << (8 * i);         // days since 0001-01-01
                    for (int i = t.Scale; i < 7; i++) time *= 10;
                    return new DateTime(days * TimeSpan.TicksPerDay + time);
                }
                case Tds.DecimalN: case Tds.NumericN:
                {
                    int len = Byte();
                    if (len == 0) return DBNull.Value;
                    bool positive = Byte() == 1;
                    var data = new int[4];
                    for (int i = 0; i < (len - 1) / 4; i++) data[i] = Int();
                    return new SqlDecimal(t.Precision, t.Scale, positive, data).Value;
                }
                case Tds.NVarChar: case Tds.NChar: case Tds.Xml:
                {
                    var bytes = t.IsPlp ? Plp() : VarBytes();
                    return bytes == null ? DBNull.Value : Encoding.Unicode.GetString(bytes).TrimStart('\uFEFF');
                }
                case Tds.BigVarChar: case Tds.BigChar:
                {
                    var bytes = t.IsPlp ? Plp() : VarBytes();
                    return bytes == null ? DBNull.Value : Tds.Ansi.GetString(bytes);
                }
                case Tds.BigVarBinary: case Tds.BigBinary:
                    return (object)(t.IsPlp ? Plp() : VarBytes()) ?? DBNull.Value;
                case Tds.Tvp:
                {
                    var rows = new List<object[]>();
                    while (Byte() == 0x01)                                       // TVP_ROW_TOKEN; 0x00 ends the rows
                    {
                        var row = new object[t.Columns.Count];
                        for (int i = 0; i < row.Length; i++)
                            row[i] = (t.Columns[i].Flags & 0x0200) != 0 ? DBNull.Value : Value(t.Columns[i]);
                        rows.Add(row);
                    }
                    return rows;
                }
            }
            throw new NotSupportedException($"TDS data type 0x{t.Type:X2} is not supported by this stand-in.");
        }

        byte[] VarBytes()
        {
            int len = UShort();
            return len == 0xFFFF ? null : Bytes(len);
        }

        byte[] Plp()
        {
            if ((ulong)Long() == ulong.MaxValue) return null;                   // PLP_NULL
            var ms = new MemoryStream();
            for (int n = Int(); n != 0; n = Int()) ms.Write(Bytes(n));          // chunks up to PLP_TERMINATOR
            return ms.ToArray();
        }
    }

    /// <summary>Builds TDS token streams; Session cuts the bytes into packets.</summary>
    class TdsWriter
    {
        public readonly MemoryStream Buf = new MemoryStream();

        public void Byte(int v) => Buf.WriteByte((byte)v);
        public void Bytes(byte[] v) => Buf.Write(v, 0, v.Length);
        public void UShort(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); Buf.Write(s); }
        public void Int(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); Buf.Write(s); }
        public void Long(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); Buf.Write(s); }
        public void Unicode(string s) => Bytes(Encoding.Unicode.GetBytes(s));
        public void BVarChar(string s) { s ??= ""; Byte(s.Length); Unicode(s); }
        public void UsVarChar(string s) { s ??= ""; UShort(s.Length); Unicode(s); }
        public void Append(TdsWriter other) => other.Buf.WriteTo(Buf);

        /// <summary>A token with a USHORT length in front of its body.</summary>
        void Sized(byte token, Action<TdsWriter> body)
        {
            var w = new TdsWriter();
            body(w);
            Byte(token);
            UShort((int)w.Buf.Length);
            Append(w);
        }

        public void Done(byte token, ushort status, ushort curCmd, long count)
        {
            Byte(token); UShort(status); UShort(curCmd); Long(count);
        }

        public void Error(int number, byte state, byte cls, string message, string proc) => Sized(Tds.Error, w =>
        {
            w.Int(number); w.Byte(state); w.Byte(cls);
            w.UsVarChar(message.Length > 4000 ? message.Substring(0, 4000) : message);
            // The server name is fixed to this text, and the line number below is always 1,
            // whatever the batch was; SQL Server reports its own instance name and the line of the
            // batch where the error arose.
            w.BVarChar("TdsServer");
            w.BVarChar(proc);
            w.Int(1);                                                            // line number
        });

        public void LoginAck() => Sized(Tds.LoginAck, w =>
        {
            // Every login gets the same fixed interface, TDS version, product name and build; SQL
            // Server reports the version the client negotiated and its actual build number.
            w.Byte(1);                                                           // SQL_TSQL
            w.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });                      // TDS 7.4
            w.BVarChar("Microsoft SQL Server");
            w.Bytes(new byte[] { 16, 0, 0x0F, 0xA0 });                          // 16.0.4000
        });

        public void EnvChange(byte type, string newValue, string oldValue) => Sized(Tds.EnvChange, w =>
        {
            w.Byte(type); w.BVarChar(newValue); w.BVarChar(oldValue);
        });

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue) => Sized(Tds.EnvChange, w =>
        {
            w.Byte(type);
            w.Byte(newValue.Length); w.Bytes(newValue);
            w.Byte(oldValue.Length); w.Bytes(oldValue);
        });

        public void ColMetadata(IList<TypeInfo> types, IList<string> names)
        {
            Byte(Tds.ColMetadata);
            UShort(types.Count);
            for (int i = 0; i < types.Count; i++)
            {
                // Each column goes out with UserType 0 and only the nullable flag set; SQL Server
                // reports each column's real nullability, identity and updatability flags instead.
                Int(0);                                                          // UserType
                UShort(0x0001);                                                  // nullable
                TypeInfo(types[i]);
                BVarChar(names[i]);
            }
        }

        public void ReturnValue(int ordinal, string name, TypeInfo t, object value)
        {
            Byte(Tds.ReturnValue);
            UShort(ordinal);
            BVarChar(name);
            Byte(0x01);                                                          // output parameter
            Int(0);                                                              // UserType
            UShort(0x0001);                                                      // nullable
            TypeInfo(t);
            Value(t, value);
        }

        public void TypeInfo(TypeInfo t)
        {
            Byte(t.Type);
            switch (t.Type)
            {
                case Tds.IntN: case Tds.BitN: case Tds.FltN: case Tds.DateTimeN:
                    Byte(t.Length);
                    break;
                case Tds.DecimalN: case Tds.NumericN:
                    // The length byte is always 17, and Value always writes 17-byte data for it;
                    // SQL Server sends 5, 9, 13 or 17 according to the precision, for example 5
                    // for precision 9 or below.
                    Byte(17); Byte(t.Precision); Byte(t.Scale);
                    break;
                case Tds.DateTime2N:
                    Byte(t.Scale);
                    break;
                case Tds.BigVarBinary: case Tds.BigBinary:
                    UShort(t.Length);
                    break;
                case Tds.BigVarChar: case Tds.BigChar: case Tds.NVarChar: case Tds.NChar:
                    // A type with no collation of its own falls back to the fixed Latin1
                    // collation, while SQL Server sends each column's own collation.
                    UShort(t.Length); Bytes(t.Collation ?? Tds.Collation);
                    break;
                case Tds.Xml:
                    Byte(0);                                                     // no schema
                    break;
                default:
                    // Guid, TVP and any other type not listed above cannot be sent back and throw
                    // here, whereas SQL Server returns uniqueidentifier columns and output
                    // parameters normally.
                    throw new NotSupportedException($"TDS data type 0x{t.Type:X2} cannot be sent back by this stand-in.");
            }
        }

        /// <summary>Writes value (any .NET value MySqlConnector gives, or DBNull/null) as type t.</summary>
        public void Value(TypeInfo t, object v)
        {
            bool isNull = v == null || v is DBNull;
            var inv = CultureInfo.InvariantCulture;
            switch (t.Type)
            {
                case Tds.IntN:
                    if (isNull) { Byte(0); return; }
                    Byte(t.Length);
                    switch (t.Length)
                    {
                        case 1: Byte(Convert.ToByte(v, inv)); break;
                        case 2: UShort(Convert.ToInt16(v, inv)); break;
                        case 4: Int(Convert.ToInt32(v, inv)); break;
                        default: Long(Convert.ToInt64(v, inv)); break;
                    }
                    return;
                case Tds.BitN:
                    if (isNull) { Byte(0); return; }
                    Byte(1); Byte(Convert.ToBoolean(v, inv) ? 1 : 0);
                    return;
                case Tds.FltN:
                    if (isNull) { Byte(0); return; }
                    Byte(t.Length);
                    if (t.Length == 4) Int(BitConverter.SingleToInt32Bits(Convert.ToSingle(v, inv)));
                    else Long(BitConverter.DoubleToInt64Bits(Convert.ToDouble(v, inv)));
                    return;
                case Tds.DateTimeN:
                    if (isNull) { Byte(0); return; }
                    var dt = new SqlDateTime(Convert.ToDateTime(v, inv));
                    if (t.Length == 4)
                    {
                        var sd = dt.Value.AddSeconds(30);                      // smalldatetime: rounded to the minute
                        Byte(4); UShort((sd.Date - new DateTime(1900, 1, 1)).Days); UShort(sd.Hour * 60 + sd.Minute);
                    }
                    else { Byte(8); Int(dt.DayTicks); Int(dt.TimeTicks); }
                    return;
                case Tds.DateTime2N:
                {
                    if (isNull) { Byte(0); return; }
                    var when = Convert.ToDateTime(v, inv);
                    int timeBytes = t.Scale <= 2 ? 3 : t.Scale <= 4 ? 4 : 5;
                    long time = when.TimeOfDay.Ticks, days = when.Date.Ticks / TimeSpan.TicksPerDay;
                    for (int i = t.Scale; i < 7; i++) time /= 10;
                    Byte(timeBytes + 3);
                    for (int i = 0; i < timeBytes; i++) Byte((int)(time >> (8 * i)));
                    for (int i = 0; i < 3; i++) Byte((int)(days >> (8 * i)));
                    return;
                }
                case Tds.DecimalN: case Tds.NumericN:
                {
                    if (isNull) { Byte(0); return; }
                    var d = new SqlDecimal(Convert.ToDecimal(v, inv));
                    d = SqlDecimal.AdjustScale(d, t.Scale - d.Scale, true);
                    Byte(17); Byte(d.IsPositive ? 1 : 0);
                    foreach (int part in d.Data) Int(part);
                    return;
                }
                case Tds.NVarChar: case Tds.NChar: case Tds.Xml:
                    Var(t, isNull ? null : Encoding.Unicode.GetBytes(AsString(v)));
                    return;
                case Tds.BigVarChar: case Tds.BigChar:
                    Var(t, isNull ? null : Tds.Ansi.GetBytes(AsString(v)));
                    return;
                case Tds.BigVarBinary: case Tds.BigBinary:
                    Var(t, isNull ? null : v as byte[] ?? Encoding.UTF8.GetBytes(AsString(v)));
                    return;
            }
            throw new NotSupportedException($"TDS data type 0x{t.Type:X2} cannot be sent back by this stand-in.");
        }

        static string AsString(object v) =>
            v is byte[] bytes ? Encoding.UTF8.GetString(bytes) : Convert.ToString(v, CultureInfo.InvariantCulture);

        /// <summary>A variable-length value: USHORT length, or PLP (ULONGLONG total length, one chunk, terminator).</summary>
        void Var(TypeInfo t, byte[] data)
        {
            if (!t.IsPlp) { UShort(data == null ? 0xFFFF : data.Length); if (data != null) Bytes(data); return; }
            if (data == null) { Long(-1); return; }                              // PLP_NULL
            Long(data.Length);
            if (data.Length > 0) { Int(data.Length); Bytes(data); }
            Int(0);                                                              // PLP_TERMINATOR
        }
    }
}
