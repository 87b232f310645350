// ERP database stand-in: TDS 7.4 token encoding (replies) and value decoding (RPC parameters).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>Little-endian writer of TDS token streams.</summary>
    public sealed class TdsWriter
    {
        public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
        public const ushort CmdSelect = 0xC1, CmdInsert = 0xC3, CmdExecute = 0xE0;
        // Chinese_PRC_CI_AS: LCID 0x0804, ignore case/kana/width; varchar data travels as code page 936.
        public static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };
        public static readonly Encoding Ansi;

        static TdsWriter()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Ansi = Encoding.GetEncoding(936);
        }

        public readonly MemoryStream Buffer = new MemoryStream();

        public void Byte(int v) { Buffer.WriteByte((byte)v); }
        public void UShort(int v) { Byte(v); Byte(v >> 8); }
        public void Int(int v) { UShort(v); UShort(v >> 16); }
        public void Long(long v) { Int((int)v); Int((int)(v >> 32)); }
        public void Bytes(byte[] b) { Buffer.Write(b, 0, b.Length); }
        public void BVarChar(string s) { Byte(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public void UsVarChar(string s) { UShort(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public byte[] ToArray() { return Buffer.ToArray(); }

        /// <summary>A token whose body is preceded by its 2-byte length.</summary>
        void Token(int token, Action<TdsWriter> body)
        {
            var inner = new TdsWriter();
            body(inner);
            byte[] b = inner.ToArray();
            Byte(token);
            UShort(b.Length);
            Bytes(b);
        }

        public void Done(int token, int status, int curCmd, long count)
        {
            Byte(token);
            UShort(status);
            UShort(curCmd);
            Long(count);
        }

        public void Message(bool error, int number, int cls, string text, string server)
        {
            Token(error ? 0xAA : 0xAB, w =>
            {
                w.Int(number);
                w.Byte(1);          // state
                w.Byte(cls);
                w.UsVarChar(text);
                w.BVarChar(server);
                w.BVarChar("");     // procedure
                w.Int(1);           // line
            });
        }

        public void EnvString(int type, string newValue, string oldValue)
        {
            Token(0xE3, w => { w.Byte(type); w.BVarChar(newValue); w.BVarChar(oldValue); });
        }

        public void EnvBytes(int type, byte[] newValue, byte[] oldValue)
        {
            Token(0xE3, w => { w.Byte(type); w.Byte(newValue.Length); w.Bytes(newValue); w.Byte(oldValue.Length); w.Bytes(oldValue); });
        }

        public void LoginAck(string progName)
        {
            Token(0xAD, w =>
            {
                w.Byte(1);                                   // SQL interface
                w.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4, network byte order
                w.BVarChar(progName);
                w.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });   // 15.0.2000
            });
        }

        public void ReturnStatus(int value) { Byte(0x79); Int(value); }

        // ---- result sets ----

        /// <summary>COLMETADATA; returns per column whether values go as PLP (max types).</summary>
        public bool[] ColMetadata(List<Column> columns, List<object[]> rows)
        {
            Byte(0x81);
            UShort(columns.Count);
            var plp = new bool[columns.Count];
            for (int i = 0; i < columns.Count; i++)
            {
                Column c = columns[i];
                Int(0);          // user type
                // Every column is reported nullable with user type 0, while SQL Server reports
                // each column's real nullability and flags such as identity.
                UShort(0x0009);  // nullable, updatability unknown
                plp[i] = TypeInfo(c, rows.Select(r => r[i]));
                BVarChar(c.Name ?? "");
            }
            return plp;
        }

        /// <summary>TYPE_INFO of a column or return value; returns whether its values go as PLP (max types).</summary>
        bool TypeInfo(Column c, IEnumerable<object> values)
        {
            switch (c.Type)
            {
                case SqlType.Int: Byte(0x26); Byte(4); break;
                case SqlType.BigInt: Byte(0x26); Byte(8); break;
                case SqlType.Bit: Byte(0x68); Byte(1); break;
                case SqlType.Decimal:
                    byte p = (byte)Math.Clamp((int)c.Precision, 1, 38), s = (byte)Math.Min(c.Scale, p);
                    Byte(0x6A); Byte(DecimalLength(p) + 1); Byte(p); Byte(s);
                    break;
                case SqlType.Float: Byte(0x6D); Byte(8); break;
                case SqlType.DateTime: Byte(0x6F); Byte(8); break;
                case SqlType.UniqueIdentifier: Byte(0x24); Byte(16); break;
                default:
                    bool unicode = c.Type == SqlType.NVarChar, binary = c.Type == SqlType.VarBinary;
                    int max = unicode ? c.Length * 2 : c.Length;
                    bool isMax = c.Length <= 0 || max > 8000;
                    // A column whose declared length is exceeded by a value is switched to a max
                    // type here; SQL Server never sends data longer than the declared type.
                    if (!isMax)
                        foreach (object v in values)
                            if (v != null && !(v is DBNull) && Encode(unicode, v).Length > max)
                                isMax = true;
                    Byte(binary ? 0xA5 : unicode ? 0xE7 : 0xA7);   // BIGVARBIN, NVARCHAR, BIGVARCHR
                    UShort(isMax ? 0xFFFF : max);
                    if (!binary) Bytes(Collation);
                    return isMax;
            }
            return false;
        }

        /// <summary>RETURNVALUE: the final value of an OUTPUT parameter of an RPC.</summary>
        public void ReturnValue(int ordinal, Parameter p)
        {
            var c = new Column { Type = p.Type };
            Byte(0xAC); UShort(ordinal); BVarChar(p.Name); Byte(1); Int(0); UShort(0x0009);
            Value(c, TypeInfo(c, new[] { p.Value }), p.Value);
        }

        public void Row(List<Column> columns, bool[] plp, object[] row)
        {
            Byte(0xD1);
            for (int i = 0; i < columns.Count; i++)
                Value(columns[i], plp[i], i < row.Length ? row[i] : null);
        }

        void Value(Column c, bool plp, object v)
        {
            bool isNull = v == null || v is DBNull;
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            switch (c.Type)
            {
                case SqlType.Int: if (isNull) Byte(0); else { Byte(4); Int(Convert.ToInt32(v, inv)); } return;
                case SqlType.BigInt: if (isNull) Byte(0); else { Byte(8); Long(Convert.ToInt64(v, inv)); } return;
                case SqlType.Bit: if (isNull) Byte(0); else { Byte(1); Byte(Convert.ToBoolean(v, inv) ? 1 : 0); } return;
                case SqlType.Float: if (isNull) Byte(0); else { Byte(8); Long(BitConverter.DoubleToInt64Bits(Convert.ToDouble(v, inv))); } return;
                case SqlType.DateTime:
                    if (isNull) { Byte(0); return; }
                    DateTime d = Convert.ToDateTime(v, inv);
                    int days = (int)Math.Floor((d.Date - new DateTime(1900, 1, 1)).TotalDays);
                    long ticks = (long)Math.Round(d.TimeOfDay.Ticks / (TimeSpan.TicksPerSecond / 300.0));
                    if (ticks >= 300L * 86400) { days++; ticks = 0; }
                    Byte(8); Int(days); Int((int)ticks);
                    return;
                case SqlType.UniqueIdentifier:
                    if (isNull) { Byte(0); return; }
                    Byte(16); Bytes(v is Guid g ? g.ToByteArray() : Guid.Parse(Convert.ToString(v, inv)).ToByteArray());
                    return;
                case SqlType.Decimal:
                    if (isNull) { Byte(0); return; }
                    byte p = (byte)Math.Clamp((int)c.Precision, 1, 38), s = (byte)Math.Min(c.Scale, p);
                    decimal dv = Math.Round(Convert.ToDecimal(v, inv), s, MidpointRounding.AwayFromZero);
                    int[] bits = decimal.GetBits(dv);
                    var mant = new BigInteger(new byte[] {
                        (byte)bits[0], (byte)(bits[0] >> 8), (byte)(bits[0] >> 16), (byte)(bits[0] >> 24),
                        (byte)bits[1], (byte)(bits[1] >> 8), (byte)(bits[1] >> 16), (byte)(bits[1] >> 24),
                        (byte)bits[2], (byte)(bits[2] >> 8), (byte)(bits[2] >> 16), (byte)(bits[2] >> 24), 0 });
                    mant *= BigInteger.Pow(10, s - ((bits[3] >> 16) & 0xFF));
                    int len = DecimalLength(p);
                    byte[] mb = mant.ToByteArray();
                    if (mb.Length > len && !(mb.Length == len + 1 && mb[len] == 0))
                        throw new OverflowException("Arithmetic overflow error converting numeric to data type numeric.");
                    Byte(len + 1); Byte(dv < 0 ? 0 : 1);
                    for (int i = 0; i < len; i++) Byte(i < mb.Length ? mb[i] : 0);
                    return;
                default:
                    bool unicode = c.Type == SqlType.NVarChar;
                    if (plp)
                    {
                        if (isNull) { Long(-1); return; }
                        byte[] b = Encode(unicode, v);
                        Long(b.Length);
                        if (b.Length > 0) { Int(b.Length); Bytes(b); }
                        Int(0);
                    }
                    else if (isNull) UShort(0xFFFF);
                    else { byte[] b = Encode(unicode, v); UShort(b.Length); Bytes(b); }
                    return;
            }
        }

        static int DecimalLength(int precision) { return precision <= 9 ? 4 : precision <= 19 ? 8 : precision <= 28 ? 12 : 16; }

        static byte[] Encode(bool unicode, object v)
        {
            if (v is byte[] bytes) return bytes;
            string s = Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
            return unicode ? Encoding.Unicode.GetBytes(s) : Ansi.GetBytes(s);
        }
    }

    /// <summary>Reader of request payloads (little-endian), with TYPE_INFO/value decoding for RPC parameters.</summary>
    public sealed class TdsReader
    {
        readonly byte[] _d;
        public int Pos;

        public TdsReader(byte[] data, int pos) { _d = data; Pos = pos; }

        public bool AtEnd { get { return Pos >= _d.Length; } }
        public byte Peek() { return _d[Pos]; }
        public byte Byte() { return _d[Pos++]; }
        public ushort UShort() { ushort v = BitConverter.ToUInt16(_d, Pos); Pos += 2; return v; }
        public int Int() { int v = BitConverter.ToInt32(_d, Pos); Pos += 4; return v; }
        public long Long() { long v = BitConverter.ToInt64(_d, Pos); Pos += 8; return v; }
        public byte[] Bytes(int n) { var b = new byte[n]; Array.Copy(_d, Pos, b, 0, n); Pos += n; return b; }
        public string Unicode(int chars) { string s = Encoding.Unicode.GetString(_d, Pos, chars * 2); Pos += chars * 2; return s; }
        public string BVarChar() { return Unicode(Byte()); }

        /// <summary>ALL_HEADERS: skips them, returning the transaction descriptor (0 when absent).</summary>
        public long AllHeaders()
        {
            int start = Pos, total = Int();
            long descriptor = 0;
            while (Pos < start + total)
            {
                int at = Pos, len = Int(), type = UShort();
                if (type == 2) descriptor = Long();
                Pos = at + len;
            }
            Pos = start + total;
            return descriptor;
        }

        /// <summary>One RPC parameter: name, status, TYPE_INFO and value.</summary>
        public Parameter Parameter()
        {
            var p = new Parameter { Name = BVarChar() };
            p.Output = (Byte() & 1) != 0; // status flags: by reference
            byte type = Byte();
            object v = DBNull.Value;
            int len;
            switch (type)
            {
                case 0x26: // INTN
                    Byte(); p.Type = SqlType.Int;
                    if (Byte() == 4) v = Int();
                    break;
                case 0x68: // BITN
                    Byte(); p.Type = SqlType.Bit;
                    if (Byte() == 1) v = Byte() != 0;
                    break;
                case 0x6C: // NUMERICN
                {
                    Byte(); Byte(); p.Type = SqlType.Decimal;
                    int scale = Byte(); len = Byte();
                    if (len == 0) break;
                    bool positive = Byte() == 1;
                    var mag = new BigInteger(Bytes(len - 1), isUnsigned: true);
                    // Digits are dropped from the scale until the value fits .NET decimal's 96
                    // bits and 28 places, truncating without rounding, while SQL Server keeps
                    // numerics of up to 38 digits.
                    for (; scale > 0 && (scale > 28 || mag.GetByteCount(true) > 12); scale--) mag /= 10;
                    if (mag.GetByteCount(true) > 12) throw new OverflowException("Numeric parameter out of range.");
                    byte[] mb = new byte[12];
                    mag.ToByteArray(isUnsigned: true).CopyTo(mb, 0);
                    v = new decimal(BitConverter.ToInt32(mb, 0), BitConverter.ToInt32(mb, 4), BitConverter.ToInt32(mb, 8), !positive, (byte)scale);
                    break;
                }
                case 0x6F: // DATETIMN
                {
                    Byte(); p.Type = SqlType.DateTime;
                    if (Byte() != 8) break;
                    int days = Int(); uint ticks = (uint)Int();
                    v = new DateTime(1900, 1, 1).AddDays(days).AddTicks((long)Math.Round(ticks * (TimeSpan.TicksPerSecond / 300.0)));
                    break;
                }
                case 0x24: // GUID
                    Byte(); p.Type = SqlType.UniqueIdentifier;
                    if (Byte() == 16) v = new Guid(Bytes(16));
                    break;
                case 0xE7: case 0xA7: // NVARCHAR, BIGVARCHR
                {
                    bool unicode = type == 0xE7;
                    int maxLen = UShort();
                    // The client's collation is skipped and varchar bytes are always decoded as
                    // code page 936, whereas SQL Server decodes by the collation sent.
                    Bytes(5);   // collation: the server's own (TdsWriter.Collation), whose code page is TdsWriter.Ansi
                    p.Type = unicode ? SqlType.NVarChar : SqlType.VarChar;
                    byte[] b;
                    if (maxLen == 0xFFFF) b = Plp();
                    else { len = UShort(); b = len == 0xFFFF ? null : Bytes(len); }
                    if (b != null) v = unicode ? Encoding.Unicode.GetString(b) : TdsWriter.Ansi.GetString(b);
                    break;
                }
                case 0x63: // NTEXT: SqlClient sends a statement or parameter list over 4000 characters as NTEXT
                    Int(); Bytes(5); p.Type = SqlType.NVarChar; // max length, collation
                    if ((len = Int()) != -1) v = Encoding.Unicode.GetString(Bytes(len));
                    break;
                case 0xA5: // BIGVARBIN
                    p.Type = SqlType.VarBinary;
                    if (UShort() == 0xFFFF) v = (object)Plp() ?? DBNull.Value;
                    else if ((len = UShort()) != 0xFFFF) v = Bytes(len);
                    break;
                default:
                    // Parameter types not handled above, such as FLTN floats, MONEYN or the date
                    // and time types, are refused here, while SQL Server accepts them.
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported.");
            }
            p.Value = v;
            return p;
        }

        byte[] Plp()
        {
            long total = Long();
            if (total == -1) return null;
            var ms = new MemoryStream();
            for (int n = Int(); n != 0; n = Int()) ms.Write(Bytes(n), 0, n);
            return ms.ToArray();
        }
    }
}
