/*
 * ERP database stand-in: SQL Server types and value conversions of the T-SQL engine, and the SQLite functions
 * that the translated SQL calls (string +, CONVERT, string functions, variables set per row).
 * Values inside SQLite: long, double, string (datetime as 'yyyy-MM-dd HH:mm:ss.fff'), DBNull.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>An error as SQL Server reports it.</summary>
    sealed class TsqlException : Exception
    {
        public readonly int Number;
        public readonly byte Class;
        public TsqlException(int number, string message, byte cls = 16) : base(message) { Number = number; Class = cls; }
    }

    static class Ty
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        public const string DateFmt = "yyyy-MM-dd HH:mm:ss.fff";
        static readonly DateTime Base = new DateTime(1900, 1, 1);

        public static Column Of(SqlType t, int len = 4000, int p = 28, int s = 10) =>
            new Column { Type = t, Length = len, Precision = (byte)p, Scale = (byte)s };

        /// <summary>'N' number, 'B' bit, 'D' datetime, 'S' string, 'X' binary, '?' unknown.</summary>
        public static char Class(Column c)
        {
            if (c == null) return '?';
            switch (c.Type)
            {
                case SqlType.Bit: return 'B';
                case SqlType.VarBinary: return 'X';
                case SqlType.DateTime: return 'D';
                case SqlType.NVarChar: case SqlType.VarChar: case SqlType.UniqueIdentifier: return 'S';
                default: return 'N';
            }
        }
        public static bool IsInt(Column c) => c != null && (c.Type == SqlType.Int || c.Type == SqlType.BigInt || c.Type == SqlType.Bit);

        /// <summary>A SQL Server type by name (the project's types, and those Decl writes); length -1 is image's;
        /// a declared (n)varchar without length is 1 long, a CAST's 30.</summary>
        public static Column Parse(string name, IList<string> args, bool declared)
        {
            int A(int i, int d) => args != null && args.Count > i ? int.Parse(args[i], Inv) : d;
            switch (name.ToLowerInvariant())
            {
                // smallint maps to int here, so values outside -32768 to 32767 are not rejected as
                // SQL Server rejects them.
                case "int": case "integer": case "smallint": return Of(SqlType.Int);
                case "bigint": return Of(SqlType.BigInt);
                case "bit": return Of(SqlType.Bit);
                case "decimal": return Of(SqlType.Decimal, 0, A(0, 18), A(1, 0));
                case "float": return Of(SqlType.Float);
                // smalldatetime is handled as datetime here, without SQL Server's rounding to the
                // minute or its narrower date range.
                case "datetime": case "smalldatetime": return Of(SqlType.DateTime);
                case "nvarchar": return Of(SqlType.NVarChar, A(0, declared ? 1 : 30));
                case "varchar": return Of(SqlType.VarChar, A(0, declared ? 1 : 30));
                case "uniqueidentifier": return Of(SqlType.UniqueIdentifier, 36);
                // binary is treated as varbinary here, so values are not padded with zeros to the
                // declared length as SQL Server's fixed-length binary is.
                case "varbinary": case "binary": return Of(SqlType.VarBinary, A(0, declared ? 1 : 30));
                case "image": return Of(SqlType.VarBinary, -1);
                default: return null;
            }
        }

        /// <summary>The type of a SQLite declared column type as this engine writes it (see Decl).</summary>
        public static Column FromDecl(string decl)
        {
            if (string.IsNullOrEmpty(decl)) return null;
            var m = Regex.Match(decl, @"^\s*([A-Za-z_]+)[^(]*(?:\(([^)]*)\))?");
            return m.Success ? Parse(m.Groups[1].Value, m.Groups[2].Success ? m.Groups[2].Value.Split(',').Select(x => x.Trim()).ToList() : null, true) : null;
        }

        /// <summary>The SQLite column declaration of a type: the SQL Server name stays readable, the affinity fits
        /// (decimal stored as REAL so that division is not integer division), strings compare case-insensitively.</summary>
        public static string Decl(Column c)
        {
            string L = c.Length < 0 ? "(-1)" : "(" + c.Length + ")";
            switch (c.Type)
            {
                case SqlType.Int: return "int";
                case SqlType.BigInt: return "bigint";
                case SqlType.Bit: return "bit";
                case SqlType.Decimal: return $"decimal real({c.Precision},{c.Scale})";
                case SqlType.Float: return "float";
                case SqlType.DateTime: return "datetime";
                case SqlType.NVarChar: return "nvarchar" + L + " COLLATE NOCASE";
                case SqlType.VarChar: return "varchar" + L + " COLLATE NOCASE";
                case SqlType.VarBinary: return "varbinary" + L;
                default: return "uniqueidentifier COLLATE NOCASE";
            }
        }

        /// <summary>The type a result column reports (the CLR values the TDS side encodes): a copy of c under the column's name.</summary>
        public static Column Result(Column c, string name) =>
            new Column { Name = name, Type = c.Type, Length = c.Length, Precision = c.Precision, Scale = c.Scale };

        /// <summary>The type of arithmetic on two operands, after SQL Server's precedence and decimal rules.</summary>
        public static Column Arith(Column a, Column b, char op)
        {
            if (a == null || b == null) return a ?? b;
            if (Class(a) == 'X' || Class(b) == 'X') return Class(a) == Class(b) ? Of(SqlType.VarBinary, -1) : Class(a) == 'X' ? b : a;
            if (Class(a) == 'S' && Class(b) == 'S') return Of(a.Type == SqlType.VarChar && b.Type == SqlType.VarChar ? SqlType.VarChar : SqlType.NVarChar,
                a.Length < 0 || b.Length < 0 ? -1 : Math.Min(a.Length + b.Length, 8000));
            if (Class(a) == 'D') return a;
            if (Class(b) == 'D') return b;
            if (Class(a) == 'S') return b;
            if (Class(b) == 'S') return a;
            if (a.Type == SqlType.Float || b.Type == SqlType.Float) return Of(SqlType.Float);
            if (IsInt(a) && IsInt(b)) return a.Type == SqlType.BigInt || b.Type == SqlType.BigInt ? Of(SqlType.BigInt) : Of(SqlType.Int);
            (int p1, int s1) = Ps(a); (int p2, int s2) = Ps(b);
            int p, s;
            switch (op)
            {
                case '*': p = p1 + p2 + 1; s = s1 + s2; break;
                case '/': s = Math.Max(6, s1 + p2 + 1); p = p1 - s1 + s2 + s; break;
                default: s = Math.Max(s1, s2); p = Math.Max(p1 - s1, p2 - s2) + s + 1; break;
            }
            if (p > 38) { s = Math.Max(38 - (p - s), Math.Min(s, 6)); p = 38; }
            return Of(SqlType.Decimal, 0, p, s);
        }
        static (int, int) Ps(Column c) => c.Type == SqlType.BigInt ? (19, 0) : IsInt(c) ? (10, 0) : (c.Precision, c.Scale);

        // ---- values ----

        public static bool Null(object v) => v == null || v is DBNull;

        /// <summary>A CLR value (request parameter, result value) as stored in SQLite.</summary>
        public static object Bind(object v)
        {
            switch (v)
            {
                case null: return DBNull.Value;
                case DateTime d: return d.ToString(DateFmt, Inv);
                case bool b: return b ? 1L : 0L;
                // A decimal is held as a double, so digits beyond about 15 significant figures are
                // lost, unlike SQL Server's exact decimal of up to 38 digits.
                case decimal m: return (double)m;
                case Guid g: return g.ToString().ToUpperInvariant();
                case int _: case long _: return Convert.ToInt64(v);
                case byte[] _: return v;
                default: return v;
            }
        }

        static TsqlException ConvErr(object v, string to) =>
            new TsqlException(245, $"Conversion failed when converting the {(v is string ? "varchar value" : "value")} '{v}' to data type {to}.");

        public static long ToLong(object v)
        {
            switch (v)
            {
                case long l: return l;
                case double d: return (long)Math.Truncate(d);
                case byte[] b: return b.Skip(Math.Max(0, b.Length - 8)).Aggregate(0L, (acc, x) => acc << 8 | x);
                case string s:
                    s = s.Trim();
                    if (s.Length == 0) return 0;
                    if (long.TryParse(s, NumberStyles.AllowLeadingSign, Inv, out var r)) return r;
                    throw ConvErr(v, "int");
                default: throw ConvErr(v, "int");
            }
        }

        public static double ToDouble(object v)
        {
            switch (v)
            {
                case long l: return l;
                case double d: return d;
                case byte[] _: return ToLong(v);
                case string s:
                    s = s.Trim();
                    if (s.Length == 0) return 0;
                    if (double.TryParse(s, NumberStyles.Float, Inv, out var r)) return r;
                    // The message names numeric even when the target is float, where SQL Server
                    // reports a conversion to float.
                    throw new TsqlException(8114, "Error converting data type varchar to numeric.");
                default: throw new TsqlException(8114, "Error converting data type varchar to numeric.");
            }
        }

        static readonly string[] DateFormats = { DateFmt, "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyyMMdd", "yyyyMMdd HH:mm:ss",
            "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.fff", "yyyy/MM/dd", "yyyy/MM/dd HH:mm:ss", "yyyy.MM.dd", "yyyy-M-d", "yyyy/M/d", "yyyy-M-d H:mm:ss", "yyyy/M/d H:mm:ss" };

        public static DateTime ToDateTime(object v)
        {
            switch (v)
            {
                // There is no range check here, so days before 1753 are accepted, whereas SQL
                // Server's datetime raises an out-of-range error.
                case long l: return Base.AddDays(l);
                case double d: return Base.AddDays(d);
                case string s:
                    s = s.Trim();
                    if (s.Length == 0) return Base;
                    if (DateTime.TryParseExact(s, DateFormats, Inv, DateTimeStyles.AllowWhiteSpaces, out var r) ||
                        DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out r)) return r;
                    break;
            }
            throw new TsqlException(241, "Conversion failed when converting date and/or time from character string.");
        }
        public static string ToDate(object v) => Null(v) ? null : ToDateTime(v).ToString(DateFmt, Inv);

        /// <summary>A value as text, as CONVERT(varchar, v, style) gives it for its source type.</summary>
        public static string ToStr(object v, Column from = null, int style = -1)
        {
            switch (v)
            {
                case long l: return l.ToString(Inv);
                case double d:
                    if (from?.Type == SqlType.Decimal) return d.ToString("F" + from.Scale, Inv);
                    if (from?.Type == SqlType.Float) return d.ToString("G6", Inv);
                    return ((decimal)d).ToString(Inv);
                case string s:
                    if (from?.Type != SqlType.DateTime) return s;
                    var t = ToDateTime(s);
                    // Every style other than 120 yields the default mon dd yyyy hh:miAM text,
                    // while SQL Server gives each style its own format, such as yyyymmdd for 112.
                    return style == 120 ? t.ToString("yyyy-MM-dd HH:mm:ss", Inv)
                        : t.ToString("MMM ", Inv) + t.Day.ToString(Inv).PadLeft(2) + t.ToString(" yyyy h:mmtt", Inv);
                case byte[] b: return "0x" + string.Concat(b.Select(x => x.ToString("X2")));
                default: return Convert.ToString(v, Inv);
            }
        }

        /// <summary>CONVERT in the SQLite value domain.</summary>
        public static object To(object v, Column to, Column from = null, int style = -1)
        {
            if (Null(v) || to == null) return Null(v) ? DBNull.Value : v;
            switch (to.Type)
            {
                case SqlType.Int: case SqlType.BigInt:
                    if (from?.Type == SqlType.DateTime && v is string) return (long)(ToDateTime(v) - Base).TotalDays;
                    // Only a string source is range-checked for int; a number outside the int
                    // range passes through, where SQL Server raises an arithmetic overflow.
                    if (v is string s0 && to.Type != SqlType.BigInt && long.TryParse(s0.Trim(), NumberStyles.AllowLeadingSign, Inv, out var n0) && (n0 > int.MaxValue || n0 < int.MinValue))
                        throw new TsqlException(248, $"The conversion of the varchar value '{s0}' overflowed an int column.");
                    return ToLong(v);
                case SqlType.Bit:
                    if (v is string sb && (sb.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) || sb.Trim().Equals("false", StringComparison.OrdinalIgnoreCase)))
                        return sb.Trim().Length == 4 ? 1L : 0L;
                    return ToDouble(v) != 0 ? 1L : 0L;
                case SqlType.Decimal:
                    // A value with more integer digits than the target precision is kept here,
                    // while SQL Server raises an arithmetic overflow.
                    return Math.Round(ToDouble(v), Math.Min((int)to.Scale, 15), MidpointRounding.AwayFromZero);
                case SqlType.Float: return ToDouble(v);
                case SqlType.DateTime: return ToDate(v);
                case SqlType.VarBinary:
                    {
                        bool number = v is long || v is double;
                        // Non-Unicode text becomes the low byte of each character, not its bytes
                        // in the collation's code page as in SQL Server, so non-ASCII characters
                        // differ.
                        var b = v is byte[] bb ? bb : number ? BitConverter.GetBytes(ToLong(v)).Take(from?.Type == SqlType.BigInt ? 8 : 4).Reverse().ToArray()
                            : from?.Type == SqlType.NVarChar ? Encoding.Unicode.GetBytes((string)v) : ((string)v).Select(c => (byte)c).ToArray();
                        return to.Length <= 0 || b.Length <= to.Length ? b : number ? b.Skip(b.Length - to.Length).ToArray() : b.Take(to.Length).ToArray();
                    }
                default:
                    var str = ToStr(v, from, style);
                    return to.Length > 0 && str.Length > to.Length ? str.Substring(0, to.Length) : str;
            }
        }

        /// <summary>A stored value as the CLR value of its result column type.</summary>
        public static object Clr(object v, Column c)
        {
            if (Null(v)) return DBNull.Value;
            switch (c.Type)
            {
                case SqlType.Int: return checked((int)ToLong(v));
                case SqlType.BigInt: return ToLong(v);
                case SqlType.Bit: return v is string s && bool.TryParse(s, out var b) ? b : ToDouble(v) != 0;
                case SqlType.Decimal:
                    return v is long l ? l : Math.Round((decimal)ToDouble(v), Math.Min((int)c.Scale, 28), MidpointRounding.AwayFromZero);
                case SqlType.Float: return ToDouble(v);
                case SqlType.DateTime: return ToDateTime(v);
                case SqlType.UniqueIdentifier: return Guid.Parse(ToStr(v));
                case SqlType.VarBinary: return v as byte[] ?? (byte[])To(v, c);
                default: return ToStr(v);
            }
        }

        /// <summary>The type of a column with no known declared type, from its values.</summary>
        public static Column Infer(IEnumerable<object> values)
        {
            bool any = false, dbl = false, str = false, big = false, bin = false;
            foreach (var v in values)
            {
                if (Null(v)) continue;
                any = true;
                if (v is double) dbl = true;
                else if (v is long l) big |= l > int.MaxValue || l < int.MinValue;
                else if (v is byte[]) bin = true;
                else str = true;
            }
            return bin && !str && !dbl ? Of(SqlType.VarBinary, -1) : !any || str ? Of(SqlType.NVarChar) : dbl ? Of(SqlType.Float) : big ? Of(SqlType.BigInt) : Of(SqlType.Int);
        }

        // ---- functions the translated SQL calls ----

        [ThreadStatic] public static TsqlException LastFunctionError;

        static void F(SqliteConnection cn, string name, Func<object[], object> f) =>
            cn.CreateFunction<object>(name, a =>
            {
                try { return f(a) ?? DBNull.Value; }
                catch (TsqlException e) { LastFunctionError = e; throw; }
            }, false);

        static string S(object v) => Null(v) ? null : ToStr(v);
        static long L(object v) => ToLong(v);

        public static void Register(SqliteConnection cn, Func<string, object> getVar, Func<string, object, object> setVar)
        {
            F(cn, "tadd", a => Add(a[0], a[1]));
            F(cn, "tconv", a => To(a[0], a[1] is long t ? Of((SqlType)t, (int)L(a[2]), (int)L(a[3]), (int)L(a[4])) : null,
                a[6] is long ft && ft >= 0 ? Of((SqlType)ft, 0, 38, (int)L(a[7])) : null, (int)L(a[5])));
            F(cn, "tdate", a => ToDate(a[0]));
            F(cn, "tnz", a => !Null(a[0]) && ToDouble(a[0]) == 0 ? throw new TsqlException(8134, "Divide by zero error encountered.") : a[0]);
            F(cn, "tget", a => getVar((string)a[0]));
            F(cn, "tset", a => setVar((string)a[0], a[1]));
            F(cn, "tlen", a => Null(a[0]) ? null : a[0] is byte[] b ? b.Length : (object)(long)S(a[0]).TrimEnd(' ').Length);
            F(cn, "tband", a => Null(a[0]) || Null(a[1]) ? null : (object)(L(a[0]) & L(a[1])));
            F(cn, "tbor", a => Null(a[0]) || Null(a[1]) ? null : (object)(L(a[0]) | L(a[1])));
            F(cn, "tleft", a => Null(a[0]) || Null(a[1]) ? null : Cut(S(a[0]), 0, L(a[1])));
            // For binary input a negative length gives an empty result here rather than SQL
            // Server's error 536.
            F(cn, "tsubstring", a => Null(a[0]) || Null(a[1]) || Null(a[2]) ? null
                : a[0] is byte[] b ? b.Skip((int)Math.Max(0, L(a[1]) - 1)).Take((int)Math.Max(0, L(a[1]) + L(a[2]) - Math.Max(1, L(a[1])))).ToArray() : (object)Sub(S(a[0]), L(a[1]), L(a[2])));
            F(cn, "treplace", a => Null(a[0]) || Null(a[1]) || Null(a[2]) ? null : S(a[1]).Length == 0 ? S(a[0])
                : Regex.Replace(S(a[0]), Regex.Escape(S(a[1])), S(a[2]).Replace("$", "$$"), RegexOptions.IgnoreCase));
            F(cn, "tstuff", a =>
            {
                if (Null(a[0]) || Null(a[1]) || Null(a[2])) return null;
                string s = S(a[0]); long st = L(a[1]), n = L(a[2]);
                if (st < 1 || st > s.Length || n < 0) return null;
                return s.Remove((int)st - 1, (int)Math.Min(n, s.Length - st + 1)).Insert((int)st - 1, S(a[3]) ?? "");
            });
            // SQL Server truncates REPLICATE of a non-max value at 8000 bytes; here the result
            // grows without that limit.
            F(cn, "treplicate", a => Null(a[0]) || Null(a[1]) || L(a[1]) < 0 ? null : a[0] is byte[] b ? Enumerable.Repeat(b, (int)L(a[1])).SelectMany(x => x).ToArray()
                : (object)string.Concat(Enumerable.Repeat(S(a[0]), (int)L(a[1]))));
            // Codes outside 0 to 255 give the matching Unicode character here, while SQL Server's
            // CHAR returns null for them.
            F(cn, "tchar", a => Null(a[0]) ? null : L(a[0]) == 0 ? new byte[1] : (object)((char)L(a[0])).ToString());   // SQLite text cannot hold NUL
            F(cn, "tlike", a => Null(a[0]) || Null(a[1]) ? null : (object)(Like(S(a[1])).IsMatch(S(a[0])) ? 1L : 0L));
            F(cn, "tpower", a => Null(a[0]) || Null(a[1]) ? null : a[0] is long ? (object)(long)Math.Pow(L(a[0]), ToDouble(a[1])) : Math.Pow(ToDouble(a[0]), ToDouble(a[1])));
            F(cn, "tnewid", a => Guid.NewGuid().ToString().ToUpperInvariant());
        }

        static string Cut(string s, long start, long n)
        {
            if (n < 0) throw new TsqlException(536, "Invalid length parameter passed to the LEFT or SUBSTRING function.");
            return start >= s.Length ? "" : s.Substring((int)start, (int)Math.Min(n, s.Length - start));
        }
        static string Sub(string s, long start, long n)
        {
            if (n < 0) throw new TsqlException(536, "Invalid length parameter passed to the LEFT or SUBSTRING function.");
            long end = start + n;                       // characters [start, end) counted from 1
            start = Math.Max(start, 1);
            return end <= start ? "" : Cut(s, start - 1, end - start);
        }

        /// <summary>+ as SQL Server does it: strings concatenate, otherwise the string side converts to a number.</summary>
        public static object Add(object a, object b)
        {
            if (Null(a) || Null(b)) return DBNull.Value;
            if (a is string sa && b is string sb) return sa + sb;
            if (a is byte[] ba && b is byte[] bb) return ba.Concat(bb).ToArray();
            // A datetime arrives as text, so datetime plus a number is a conversion error here,
            // whereas SQL Server adds the number as days.
            if (a is string) a = b is long ? (object)ToLong(a) : ToDouble(a);
            if (b is string) b = a is long ? (object)ToLong(b) : ToDouble(b);
            if (a is long x && b is long y) return x + y;
            return ToDouble(a) + ToDouble(b);
        }

        static Regex Like(string pattern)
        {
            var sb = new StringBuilder("^");
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                if (c == '%') sb.Append(".*");
                else if (c == '_') sb.Append('.');
                else if (c == '[' && pattern.IndexOf(']', i + 1) > i)
                {
                    int j = pattern.IndexOf(']', i + 1);
                    var set = pattern.Substring(i + 1, j - i - 1);
                    sb.Append(set.StartsWith("^") ? "[^" + Regex.Escape(set.Substring(1)).Replace("\\-", "-") + "]" : "[" + Regex.Escape(set).Replace("\\-", "-") + "]");
                    i = j;
                }
                else sb.Append(Regex.Escape(c.ToString()));
            }
            return new Regex(sb.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }
}
