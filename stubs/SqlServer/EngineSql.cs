/*
 * ERP database stand-in: the data statements of the T-SQL engine, translated from the ScriptDom syntax tree to
 * SQLite SQL. Variables become SQLite parameters (or tget/tset calls where a statement assigns them per row);
 * each expression carries its SQL Server type, which picks + (add or concatenate), date comparisons,
 * conversions on INSERT/UPDATE and the types of result columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    public sealed partial class Session
    {
        const StringComparison OIC = StringComparison.OrdinalIgnoreCase;
        sealed class QCol { public string Name; public Column T; }
        sealed class Src { public string Alias, Sql, Schema, Table; public List<QCol> Cols; }   // Table: set for a table of the database
        sealed class Q { public string Sql; public List<QCol> Cols; }
        struct E { public string S; public Column T; public E(string s, Column t) { S = s; T = t; } }
        sealed class VarRefs : TSqlFragmentVisitor
        {
            public readonly HashSet<string> Names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public override void Visit(VariableReference node) => Names.Add(node.Name);
        }

        // state of the statement being translated
        List<KeyValuePair<string, object>> args = new List<KeyValuePair<string, object>>();
        bool varFn;
        List<List<Src>> scopes = new List<List<Src>>();

        void Fresh(bool varFunctions = false)
        {
            args = new List<KeyValuePair<string, object>>();
            varFn = varFunctions;
            scopes = new List<List<Src>>();
        }

        static string Qi(string s) => "`" + s.Replace("`", "``") + "`";
        static string Lit(string s) => "'" + s.Replace("'", "''") + "'";
        static TsqlException Unsupported(TSqlFragment f) => new TsqlException(40000, $"The database stand-in does not run {f.GetType().Name}.");
        string Arg(object v)
        {
            var n = "$p" + args.Count;
            args.Add(new KeyValuePair<string, object>(n, v ?? DBNull.Value));
            return n;
        }
        void Done(long n) => results.Add(new RowCount { Count = n });

        // ---- catalog ----

        Column TypeOf(DataTypeReference dt, bool declared) =>
            Ty.Parse(dt.Name.BaseIdentifier.Value, (dt as ParameterizedDataTypeReference)?.Parameters.Select(p => p.Value).ToList(), declared)
            ?? throw new TsqlException(2715, $"Column, parameter, or variable #1: Cannot find data type {dt.Name.BaseIdentifier.Value}.");

        /// <summary>#tables and tempdb's live in SQLite's temp schema; a database name other than tempdb is taken as this database.</summary>
        static string Schema(string db, string t) => t.StartsWith("#") || "tempdb".Equals(db, OIC) ? "temp" : "main";

        (string, string) TableName(SchemaObjectName n) => (Schema(n.DatabaseIdentifier?.Value, n.BaseIdentifier.Value), n.BaseIdentifier.Value);

        /// <summary>The columns of a table, or null when there is no such table.</summary>
        List<QCol> Table(string sch, string tbl)
        {
            var saved = args;
            args = new List<KeyValuePair<string, object>>();
            try
            {
                if (!(Scalar($"SELECT sql FROM {Qi(sch)}.sqlite_master WHERE type = 'table' AND name = {Lit(tbl)} COLLATE NOCASE") is string)) return null;
                return Rows($"PRAGMA {Qi(sch)}.table_info({Qi(tbl)})").Select(r => new QCol { Name = (string)r[1], T = Ty.FromDecl(r[2] as string) }).ToList();
            }
            finally { args = saved; }
        }

        (string, string, List<QCol>) Target(TableReference t)
        {
            var (sch, tbl) = TableName((t as NamedTableReference ?? throw Unsupported(t)).SchemaObject);
            return (sch, tbl, Table(sch, tbl) ?? throw Invalid(tbl));
        }

        /// <summary>The system views the code reads (sysobjects, syscolumns: id and name), over SQLite's catalog.</summary>
        Src SysView(SchemaObjectName so, string alias)
        {
            string s = Schema(so.DatabaseIdentifier?.Value, so.BaseIdentifier.Value);
            string sql;
            switch (so.BaseIdentifier.Value.ToLowerInvariant())
            {
                case "sysobjects":
                    // Only tables are listed, so a procedure a script created is not found here,
                    // unlike in SQL Server's sysobjects, which also lists procedures and
                    // constraints.
                    sql = $"SELECT rowid AS id, name FROM {s}.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND name NOT LIKE '!_!_%' ESCAPE '!'";
                    break;
                case "syscolumns":
                    sql = $"SELECT m.rowid AS id, p.name AS name FROM {s}.sqlite_master m JOIN pragma_table_info(m.name, {Lit(s)}) p WHERE m.type = 'table'";
                    break;
                default: return null;
            }
            var cols = new List<QCol> { new QCol { Name = "id", T = Ty.Of(SqlType.Int) }, new QCol { Name = "name", T = Ty.Of(SqlType.NVarChar, 128) } };
            return new Src { Alias = alias, Cols = cols, Sql = $"({sql}) AS {Qi(alias)}" };
        }

        // ---- queries ----

        Src Named(NamedTableReference n)
        {
            var so = n.SchemaObject;
            string alias = n.Alias?.Value ?? so.BaseIdentifier.Value;
            var sys = SysView(so, alias);
            if (sys != null) return sys;
            var (sch, tbl, cols) = Target(n);
            return new Src { Alias = alias, Cols = cols, Sql = $"{Qi(sch)}.{Qi(tbl)} AS {Qi(alias)}", Schema = sch, Table = tbl };
        }

        string From(TableReference r)
        {
            var scope = scopes[scopes.Count - 1];
            switch (r)
            {
                case NamedTableReference n: { var s = Named(n); scope.Add(s); return s.Sql; }
                case QueryDerivedTable d:
                    {
                        var q = Query(d.QueryExpression);
                        var s = new Src { Alias = d.Alias.Value, Cols = q.Cols, Sql = $"({q.Sql}) AS {Qi(d.Alias.Value)}" };
                        scope.Add(s);
                        return s.Sql;
                    }
                case QualifiedJoin j:
                    {
                        string a = From(j.FirstTableReference), b = From(j.SecondTableReference);
                        // Only INNER and LEFT joins run; RIGHT and FULL joins fail here, and CROSS
                        // JOIN, not being a qualified join, fails in the default branch.
                        string kw = j.QualifiedJoinType == QualifiedJoinType.LeftOuter ? "LEFT JOIN" : j.QualifiedJoinType == QualifiedJoinType.Inner ? "JOIN" : throw Unsupported(j);
                        return $"{a} {kw} {b} ON {B(j.SearchCondition)}";
                    }
                default: throw Unsupported(r);
            }
        }

        Q Query(QueryExpression qe, List<string> force = null)
        {
            switch (qe)
            {
                case QuerySpecification qs: return Spec(qs, force);
                // Only a plain UNION runs; UNION ALL, EXCEPT, INTERSECT and a UNION with its own
                // ORDER BY fail as unsupported.
                case BinaryQueryExpression b when b.BinaryQueryExpressionType == BinaryQueryExpressionType.Union && !b.All && b.OrderByClause == null:
                    {
                        Q l = Query(b.FirstQueryExpression, force), r = Query(b.SecondQueryExpression);
                        // SQLite takes no TOP/ORDER BY (LIMIT) in a member of a UNION: such a member goes into a subquery
                        string Member(Q q, QueryExpression e) =>
                            e is QuerySpecification s && s.TopRowFilter == null && s.OrderByClause == null ? q.Sql : $"SELECT * FROM ({q.Sql})";
                        // Members with different column counts are not rejected here; SQLite
                        // rejects them, and its message comes back as error 50000 instead of SQL
                        // Server's 205.
                        var cols = l.Cols.Count != r.Cols.Count ? l.Cols : l.Cols.Select((c, i) => new QCol { Name = c.Name, T = Pick(c.T, r.Cols[i].T) }).ToList();
                        return new Q { Sql = $"{Member(l, b.FirstQueryExpression)} UNION {Member(r, b.SecondQueryExpression)}", Cols = cols };
                    }
                default: throw Unsupported(qe);
            }
        }

        Q Spec(QuerySpecification qs, List<string> force)
        {
            var scope = new List<Src>();
            scopes.Add(scope);
            try
            {
                string from = qs.FromClause == null ? "" : " FROM " + string.Join(", ", qs.FromClause.TableReferences.Select(From));
                var items = new List<string>();
                var cols = new List<QCol>();
                void Add(E e, string n)
                {
                    string f = force != null && items.Count < force.Count ? force[items.Count] : null;
                    items.Add($"{e.S} AS {Qi(f ?? (n.Length == 0 ? "__c" + items.Count : n))}");
                    cols.Add(new QCol { Name = f ?? n, T = e.T });
                }
                foreach (var el in qs.SelectElements)
                    switch (el)
                    {
                        case SelectStarExpression st:
                            var q = st.Qualifier?.Identifiers.Last().Value;
                            var srcs = scope.Where(s => q == null || s.Alias.Equals(q, OIC)).ToList();
                            if (srcs.Count == 0) throw new TsqlException(107, $"The column prefix '{q}' does not match with a table name or alias name used in the query.");
                            foreach (var s in srcs)
                                foreach (var c in s.Cols) Add(new E($"{Qi(s.Alias)}.{Qi(c.Name)}", c.T), c.Name);
                            break;
                        case SelectScalarExpression se:
                            Add(X(se.Expression), se.ColumnName?.Value ??
                                (se.Expression is ColumnReferenceExpression cr && cr.ColumnType == ColumnType.Regular ? cr.MultiPartIdentifier.Identifiers.Last().Value : ""));
                            break;
                        case SelectSetVariable sv:
                            var v = GetVar(sv.Variable.Name);
                            var e = X(sv.Expression);
                            Add(varFn ? new E($"tset({Lit(sv.Variable.Name)}, {e.S})", v.T) : e, sv.Variable.Name);
                            break;
                        default: throw Unsupported(el);
                    }
                var sb = new StringBuilder("SELECT ");
                if (qs.UniqueRowFilter == UniqueRowFilter.Distinct) sb.Append("DISTINCT ");
                sb.Append(string.Join(", ", items)).Append(from).Append(Where(qs.WhereClause));
                // SQLite accepts selected columns that are neither grouped nor aggregated, which
                // SQL Server rejects with error 8120.
                if (qs.GroupByClause != null)
                    sb.Append(" GROUP BY ").Append(string.Join(", ", qs.GroupByClause.GroupingSpecifications.Select(g =>
                        g is ExpressionGroupingSpecification eg ? X(eg.Expression).S : throw Unsupported(g))));
                if (qs.HavingClause != null) sb.Append(" HAVING ").Append(B(qs.HavingClause.SearchCondition));
                if (qs.OrderByClause != null) sb.Append(OrderBy(qs.OrderByClause));
                // TOP PERCENT and WITH TIES are not read, so TOP 10 PERCENT returns 10 rows.
                if (qs.TopRowFilter != null) sb.Append(" LIMIT ").Append(X(qs.TopRowFilter.Expression).S);
                return new Q { Sql = sb.ToString(), Cols = cols };
            }
            finally { scopes.RemoveAt(scopes.Count - 1); }
        }

        string OrderBy(OrderByClause o) => " ORDER BY " + string.Join(", ", o.OrderByElements.Select(x => X(x.Expression).S + (x.SortOrder == SortOrder.Descending ? " DESC" : "")));
        string Where(WhereClause w) => w?.SearchCondition == null ? "" : " WHERE " + B(w.SearchCondition);

        // ---- expressions ----

        static Column Pick(Column a, Column b)
        {
            if (a == null || b == null) return a ?? b;
            char ca = Ty.Class(a), cb = Ty.Class(b);
            if (ca == 'S' && cb == 'S') return a.Length < 0 || b.Length >= 0 && a.Length >= b.Length ? a : b;
            if (ca == 'S') return b;
            if (cb == 'S' || a.Type == b.Type && a.Scale >= b.Scale) return a;
            return Ty.Arith(a, b, '+');
        }
        static Column StrT(Column t) => Ty.Class(t) == 'S' || Ty.Class(t) == 'X' ? t : Ty.Of(SqlType.NVarChar);

        E Col(ColumnReferenceExpression c)
        {
            var ids = c.MultiPartIdentifier.Identifiers;
            string col = ids[ids.Count - 1].Value, q = ids.Count > 1 ? ids[ids.Count - 2].Value : null;
            string sql = (q == null ? "" : Qi(q) + ".") + Qi(col);
            for (int i = scopes.Count - 1; i >= 0; i--)
                foreach (var s in scopes[i])
                    if (q == null || s.Alias.Equals(q, OIC))
                    {
                        var m = s.Cols.FirstOrDefault(x => x.Name.Equals(col, OIC));
                        if (m != null || q != null) return new E(sql, m?.T);
                    }
            return new E(sql, null);
        }

        E VarRef(string n)
        {
            var v = GetVar(n);
            return new E(varFn ? $"tget({Lit(n)})" : Arg(v.V), v.T);
        }

        static E Now() => new E("strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')", Ty.Of(SqlType.DateTime));

        E Conv(E x, Column to, ScalarExpression style) =>
            new E($"tconv({x.S}, {(int)to.Type}, {to.Length}, {to.Precision}, {to.Scale}, {(style == null ? "-1" : X(style).S)}, {(x.T == null ? -1 : (int)x.T.Type)}, {x.T?.Scale ?? 0})", to);

        /// <summary>A value stored into a column of type t: converted as SQL Server converts it implicitly.</summary>
        string Fit(E e, Column t)
        {
            char tc = Ty.Class(t), sc = Ty.Class(e.T);
            if (t == null || e.S == "NULL" || tc == sc || tc == 'S' && sc == '?') return e.S;
            return Conv(e, t, null).S;
        }

        E X(ScalarExpression e)
        {
            switch (e)
            {
                case IntegerLiteral i:
                    // An integer literal beyond the int range is typed bigint here; SQL Server
                    // types it as decimal.
                    return new E(i.Value, long.TryParse(i.Value, out var l) && l <= int.MaxValue ? Ty.Of(SqlType.Int) : Ty.Of(SqlType.BigInt));
                case NumericLiteral n:
                    {
                        var v = n.Value;
                        int dot = v.IndexOf('.'), s = dot < 0 ? 0 : v.Length - dot - 1;
                        return new E(dot == 0 ? "0" + v : v, Ty.Of(SqlType.Decimal, 0, Math.Max(v.Count(char.IsDigit), Math.Max(s, 1)), s));
                    }
                case StringLiteral s: return new E(Lit(s.Value), Ty.Of(s.IsNational ? SqlType.NVarChar : SqlType.VarChar, Math.Max(s.Value.Length, 1)));
                case NullLiteral _: return new E("NULL", null);
                case VariableReference v: return VarRef(v.Name);
                case ColumnReferenceExpression c: return Col(c);
                case ParenthesisExpression p: { var x = X(p.Expression); return new E("(" + x.S + ")", x.T); }
                case UnaryExpression u:
                    {
                        var x = X(u.Expression);
                        return new E(u.UnaryExpressionType == UnaryExpressionType.Negative ? $"(-{x.S})" : u.UnaryExpressionType == UnaryExpressionType.BitwiseNot ? $"(~{x.S})" : x.S, x.T);
                    }
                case BinaryExpression b: return Binary(b);
                case FunctionCall f: return Func(f);
                case CastCall c: return Conv(X(c.Parameter), TypeOf(c.DataType, false), null);
                case ConvertCall c: return Conv(X(c.Parameter), TypeOf(c.DataType, false), c.Style);
                case LeftFunctionCall lf: { var a = X(lf.Parameters[0]); return new E($"tleft({a.S}, {X(lf.Parameters[1]).S})", StrT(a.T)); }
                case NullIfExpression ni: { var a = X(ni.FirstExpression); return new E($"nullif({a.S}, {X(ni.SecondExpression).S})", a.T); }
                case SearchedCaseExpression c:
                    return Case(c.WhenClauses.Select(w => (B(w.WhenExpression), X(w.ThenExpression))), c.ElseExpression);
                case SimpleCaseExpression c:
                    {
                        var input = X(c.InputExpression);
                        return Case(c.WhenClauses.Select(w => (Compare(input, X(w.WhenExpression), "="), X(w.ThenExpression))), c.ElseExpression);
                    }
                case ScalarSubquery sq:
                    {
                        var q = Query(sq.QueryExpression);
                        return new E("(" + q.Sql + ")", q.Cols[0].T);
                    }
                default: throw Unsupported(e);
            }
        }

        E Case(IEnumerable<(string, E)> whens, ScalarExpression otherwise)
        {
            var sb = new StringBuilder("CASE");
            Column t = null;
            foreach (var (cond, then) in whens)
            {
                t = Pick(t, then.T);
                sb.Append(" WHEN ").Append(cond).Append(" THEN ").Append(then.S);
            }
            if (otherwise != null)
            {
                var el = X(otherwise);
                t = Pick(t, el.T);
                sb.Append(" ELSE ").Append(el.S);
            }
            return new E(sb.Append(" END").ToString(), t);
        }

        E Binary(BinaryExpression b)
        {
            E l = X(b.FirstExpression), r = X(b.SecondExpression);
            char lc = Ty.Class(l.T), rc = Ty.Class(r.T);
            bool num(char c) => c == 'N' || c == 'B';
            switch (b.BinaryExpressionType)
            {
                case BinaryExpressionType.Add:
                    if (num(lc) && num(rc)) return new E($"({l.S} + {r.S})", Ty.Arith(l.T, r.T, '+'));
                    return new E($"tadd({l.S}, {r.S})", Ty.Arith(l.T, r.T, '+'));
                case BinaryExpressionType.Subtract: return new E($"({l.S} - {r.S})", Ty.Arith(l.T, r.T, '-'));
                case BinaryExpressionType.Multiply: return new E($"({l.S} * {r.S})", Ty.Arith(l.T, r.T, '*'));
                case BinaryExpressionType.Divide: return new E($"({l.S} / tnz({r.S}))", Ty.Arith(l.T, r.T, '/'));
                case BinaryExpressionType.Modulo: return new E($"({l.S} % tnz({r.S}))", Ty.Arith(l.T, r.T, '%'));
                case BinaryExpressionType.BitwiseAnd: case BinaryExpressionType.BitwiseOr:
                    {
                        bool and = b.BinaryExpressionType == BinaryExpressionType.BitwiseAnd;
                        var t = Ty.Class(l.T) == 'X' ? r.T : Ty.Class(r.T) == 'X' ? l.T : Ty.Arith(l.T, r.T, '&');
                        if (lc == 'X' || rc == 'X' || lc == '?' || rc == '?') return new E($"t{(and ? "band" : "bor")}({l.S}, {r.S})", t);
                        return new E($"({l.S} {(and ? "&" : "|")} {r.S})", t);
                    }
                default: throw Unsupported(b);
            }
        }

        E Func(FunctionCall f)
        {
            string n = f.FunctionName.Value.ToLowerInvariant();
            var ps = f.Parameters;
            E P(int i) => X(ps[i]);
            string All() => string.Join(", ", ps.Select(p => X(p).S));
            Column I = Ty.Of(SqlType.Int);
            switch (n)
            {
                case "isnull":
                    {
                        E a = P(0), b = P(1);
                        return new E($"ifnull({a.S}, {(a.T != null && b.S != "NULL" && Ty.Class(b.T) != Ty.Class(a.T) ? Conv(b, a.T, null).S : b.S)})", a.T ?? b.T);
                    }
                case "len": return new E($"tlen({P(0).S})", I);
                case "substring": { var a = P(0); return new E($"tsubstring({a.S}, {P(1).S}, {P(2).S})", StrT(a.T)); }
                case "replace": case "stuff": case "replicate": return new E($"t{n}({All()})", StrT(P(0).T));
                case "char": return new E($"tchar({P(0).S})", Ty.Of(SqlType.VarChar, 1));
                case "getdate": return Now();
                case "power": return new E($"tpower({All()})", P(0).T);
                // The DISTINCT of the call is not read, so COUNT(DISTINCT x) counts every non-null
                // x.
                case "count": return new E($"count({(ps[0] is ColumnReferenceExpression c && c.ColumnType == ColumnType.Wildcard ? "*" : P(0).S)})", I);
                case "sum":
                    {
                        var a = P(0);
                        var t = a.T == null ? null : Ty.IsInt(a.T) ? Ty.Of(a.T.Type == SqlType.BigInt ? SqlType.BigInt : SqlType.Int)
                            : a.T.Type == SqlType.Decimal ? Ty.Of(SqlType.Decimal, 0, 38, a.T.Scale) : a.T;
                        return new E($"sum({a.S})", t);
                    }
                case "min": case "max": { var a = P(0); return new E($"{n}({a.S})", a.T); }
                case "newid": return new E("tnewid()", Ty.Of(SqlType.UniqueIdentifier, 36));
                // Only tables are found, and a second, object-type argument is not read; SQL
                // Server's OBJECT_ID also finds procedures, views and other objects.
                case "object_id": return ObjectId(ps[0]);
                // The property name is not read: any existing object gives 1, while SQL Server
                // returns the property asked for, which can be 0.
                case "objectproperty": return new E($"CASE WHEN {P(0).S} IS NULL THEN NULL ELSE 1 END", I);
                default: throw new TsqlException(195, $"'{f.FunctionName.Value}' is not a recognized built-in function name.");
            }
        }

        E ObjectId(ScalarExpression a)
        {
            var txt = a is StringLiteral s ? s.Value : throw Unsupported(a);
            var parts = txt.Split('.').Select(p => p.Trim().Trim('[', ']')).ToArray();
            string t = parts[parts.Length - 1], db = parts.Length >= 3 ? parts[0] : null;
            return new E($"(SELECT rowid FROM {Qi(Schema(db, t))}.sqlite_master WHERE type = 'table' AND name = {Lit(t)} COLLATE NOCASE)", Ty.Of(SqlType.Int));
        }

        // ---- conditions ----

        static string Op(BooleanComparisonType t)
        {
            switch (t)
            {
                case BooleanComparisonType.Equals: return "=";
                // Only <> is recognized for inequality; != fails here, though SQL Server accepts
                // it.
                case BooleanComparisonType.NotEqualToBrackets: return "<>";
                case BooleanComparisonType.GreaterThan: return ">";
                case BooleanComparisonType.LessThan: return "<";
                case BooleanComparisonType.GreaterThanOrEqualTo: return ">=";
                case BooleanComparisonType.LessThanOrEqualTo: return "<=";
                default: throw new TsqlException(40000, $"The database stand-in does not run the {t} comparison.");
            }
        }

        /// <summary>Operands as SQL Server compares them: a string against a datetime as a date, strings case-insensitively (nocase).</summary>
        (string, string, bool nocase) Operands(E l, E r)
        {
            char lc = Ty.Class(l.T), rc = Ty.Class(r.T);
            bool num(char c) => c == 'N' || c == 'B';
            Column To(Column t) => Ty.IsInt(t) ? Ty.Of(SqlType.BigInt) : Ty.Of(SqlType.Float);
            if (lc == 'D' && rc != 'D') return (l.S, $"tdate({r.S})", false);
            if (rc == 'D' && lc != 'D') return ($"tdate({l.S})", r.S, false);
            if (num(lc) && rc == 'S') return (l.S, Conv(r, To(l.T), null).S, false);
            if (num(rc) && lc == 'S') return (Conv(l, To(r.T), null).S, r.S, false);
            // SQLite's NOCASE folds only ASCII letters, and trailing spaces count, so 'a' = 'a '
            // is false here, while SQL Server ignores trailing spaces and, under a
            // case-insensitive collation, folds other letters too.
            return (l.S, r.S, !num(lc) && !num(rc));
        }

        string Compare(E l, E r, string op)
        {
            var (a, b, nocase) = Operands(l, r);
            return $"({a} {op} {b}{(nocase ? " COLLATE NOCASE" : "")})";
        }

        string B(BooleanExpression b)
        {
            switch (b)
            {
                case BooleanComparisonExpression c: return Compare(X(c.FirstExpression), X(c.SecondExpression), Op(c.ComparisonType));
                case BooleanBinaryExpression bb:
                    return $"({B(bb.FirstExpression)} {(bb.BinaryExpressionType == BooleanBinaryExpressionType.And ? "AND" : "OR")} {B(bb.SecondExpression)})";
                case BooleanNotExpression n: return $"(NOT {B(n.Expression)})";
                case BooleanParenthesisExpression p: return $"({B(p.Expression)})";
                case BooleanIsNullExpression n: return $"({X(n.Expression).S} IS {(n.IsNot ? "NOT " : "")}NULL)";
                case InPredicate i:
                    {
                        var l = X(i.Expression);
                        string not = i.NotDefined ? "NOT " : "";
                        if (i.Subquery != null)
                        {
                            var q = Query(i.Subquery.QueryExpression);
                            var (a, _, _) = Operands(l, new E("", q.Cols[0].T));
                            return $"({a} {not}IN ({q.Sql}))";
                        }
                        var vs = i.Values.Select(X).ToList();
                        var ops = vs.Select(v => Operands(l, v)).ToList();
                        string left = Ty.Class(l.T) != 'D' && ops.Any(o => o.Item1 != l.S) ? ops.First(o => o.Item1 != l.S).Item1 : l.S;
                        if (Ty.Class(l.T) != 'D' && ops.Any(o => o.nocase)) left += " COLLATE NOCASE";
                        return $"({left} {not}IN ({string.Join(", ", ops.Select(o => o.Item2))}))";
                    }
                case LikePredicate lk:
                    {
                        E a = X(lk.FirstExpression), p = X(lk.SecondExpression);
                        string not = lk.NotDefined ? "NOT " : "";
                        // An ESCAPE clause is not read, so an escaped wildcard still acts as a
                        // wildcard.
                        if (lk.SecondExpression is StringLiteral s && !s.Value.Contains("[")) return $"({a.S} {not}LIKE {p.S})";
                        return $"({not}tlike({a.S}, {p.S}))";
                    }
                case ExistsPredicate e: return $"(EXISTS ({Query(e.Subquery.QueryExpression).Sql}))";
                default: throw Unsupported(b);
            }
        }

        // ---- statements ----

        void Select(SelectStatement s)
        {
            var qs = s.QueryExpression as QuerySpecification;
            var sets = qs?.SelectElements.OfType<SelectSetVariable>().ToList() ?? new List<SelectSetVariable>();
            bool perRow = sets.Any(sv => { var v = new VarRefs(); sv.Expression.Accept(v); return sets.Any(x => v.Names.Contains(x.Variable.Name)); });
            Fresh(perRow);
            var q = Query(s.QueryExpression);
            var rows = Rows(q.Sql);
            if (sets.Count > 0)
            {
                if (!perRow && rows.Count > 0)
                    for (int i = 0; i < sets.Count; i++)
                    {
                        var v = GetVar(sets[i].Variable.Name);
                        v.V = Ty.To(rows[rows.Count - 1][i], v.T);
                    }
                return;
            }
            var rs = ToResult(rows, q.Cols);
            if (s.Into == null)
            {
                results.Add(rs);
                return;
            }
            var (sch, tbl) = TableName(s.Into);
            if (rs.Columns.Any(c => c.Name.Length == 0))
                throw new TsqlException(1038, "An object or column name is missing or empty. For SELECT INTO statements, verify each column has a name.");
            Atomic(() =>
            {
                Create(sch, tbl, rs.Columns.Select(c => Qi(c.Name) + " " + Ty.Decl(c)));
                var insert = $"INSERT INTO {Qi(sch)}.{Qi(tbl)} VALUES ({string.Join(", ", rs.Columns.Select((c, i) => "$p" + i))})";
                foreach (var row in rs.Rows)
                {
                    args = row.Select((v, i) => new KeyValuePair<string, object>("$p" + i, Ty.Bind(v is DBNull ? null : v))).ToList();
                    NonQuery(insert);
                }
            });
            Done(rs.Rows.Count);
        }

        ResultSet ToResult(List<object[]> rows, List<QCol> cols)
        {
            var rs = new ResultSet();
            var data = new object[cols.Count][];
            for (int i = 0; i < cols.Count; i++)
            {
                var qc = cols[i];
                Column t = null;
                if (qc.T != null)
                    try { t = Ty.Result(qc.T, qc.Name); data[i] = rows.Select(r => Ty.Clr(r[i], t)).ToArray(); }
                    catch (Exception e) when (e is TsqlException || e is OverflowException || e is FormatException) { t = null; }
                if (t == null)
                {
                    t = Ty.Result(Ty.Infer(rows.Select(r => r[i])), qc.Name);
                    data[i] = rows.Select(r => Ty.Clr(r[i], t)).ToArray();
                }
                if (Ty.Class(t) == 'S')
                {
                    int max = data[i].OfType<string>().Select(x => x.Length).DefaultIfEmpty(1).Max();
                    t.Length = t.Length < 0 ? (max <= 4000 ? 4000 : -1) : Math.Max(t.Length, max);
                }
                rs.Columns.Add(t);
            }
            for (int r = 0; r < rows.Count; r++) rs.Rows.Add(data.Select(c => c[r]).ToArray());
            return rs;
        }

        void Insert(InsertStatement st)
        {
            var sp = st.InsertSpecification;
            Fresh();
            var (sch, tbl, cols) = Target(sp.Target);
            // Without a column list, names is empty, so any VALUES row fails with 110 and an
            // INSERT ... SELECT fails with 120, where SQL Server fills the table's columns in
            // order.
            var names = sp.Columns.Select(c => c.MultiPartIdentifier.Identifiers.Last().Value).ToList();
            var types = names.Select(n => (cols.FirstOrDefault(c => c.Name.Equals(n, OIC)) ?? throw new TsqlException(207, $"Invalid column name '{n}'.")).T).ToList();
            string src;
            switch (sp.InsertSource)
            {
                case ValuesInsertSource v:
                    src = "VALUES " + string.Join(", ", v.RowValues.Select(rv =>
                    {
                        if (rv.ColumnValues.Count != names.Count)
                            throw new TsqlException(rv.ColumnValues.Count > names.Count ? 110 : 109, $"There are {(rv.ColumnValues.Count > names.Count ? "fewer" : "more")} columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement.");
                        return "(" + string.Join(", ", rv.ColumnValues.Select((e, i) => Fit(X(e), types[i]))) + ")";
                    }));
                    break;
                case SelectInsertSource ss:
                    {
                        var force = names.Select((_, i) => "__i" + i).ToList();
                        var q = Query(ss.Select, force);
                        if (q.Cols.Count != names.Count)
                            throw new TsqlException(120, $"The select list for the INSERT statement contains {(q.Cols.Count < names.Count ? "fewer" : "more")} items than the insert list. The number of SELECT values must match the number of INSERT columns.");
                        var fitted = force.Select((f, i) => Fit(new E(Qi(f), q.Cols[i].T), types[i])).ToList();
                        src = fitted.SequenceEqual(force.Select(Qi)) ? q.Sql : $"SELECT {string.Join(", ", fitted)} FROM ({q.Sql})";
                        break;
                    }
                default: throw Unsupported(sp.InsertSource);
            }
            Done(NonQuery($"INSERT INTO {Qi(sch)}.{Qi(tbl)} ({string.Join(", ", names.Select(Qi))}) {src}"));
        }

        /// <summary>The FROM of an UPDATE/DELETE: the target is an alias or table of the FROM clause, else joined to it.</summary>
        (string, List<QCol>, string, string) DmlFrom(TableReference target, FromClause fc)
        {
            string tname = (target as NamedTableReference ?? throw Unsupported(target)).SchemaObject.BaseIdentifier.Value;
            var scope = scopes[scopes.Count - 1];
            string from = fc == null ? null : string.Join(", ", fc.TableReferences.Select(From));
            var hit = scope.FirstOrDefault(s => s.Table != null && s.Alias.Equals(tname, OIC)) ?? scope.FirstOrDefault(s => s.Table != null && s.Table.Equals(tname, OIC));
            if (hit != null) return ($"{Qi(hit.Schema)}.{Qi(hit.Table)}", hit.Cols, hit.Alias, " FROM " + from);
            var (sch, tbl, cols) = Target(target);
            scope.Add(new Src { Alias = tname, Cols = cols, Schema = sch, Table = tbl });
            var own = $"{Qi(sch)}.{Qi(tbl)}";
            return (own, cols, tname, $" FROM {own} AS {Qi(tname)}" + (from == null ? "" : ", " + from));
        }

        void Update(UpdateStatement st)
        {
            // TOP and OUTPUT of the UPDATE are not read, so every matching row changes and no rows
            // come back.
            var sp = st.UpdateSpecification;
            var clauses = sp.SetClauses.Select(c => c as AssignmentSetClause ?? throw Unsupported(c)).ToList();
            Fresh(clauses.Any(c => c.Variable != null));
            scopes.Add(new List<Src>());
            var (tsql, cols, alias, from) = DmlFrom(sp.Target, sp.FromClause);
            var items = new List<string> { $"{Qi(alias)}.rowid AS __rid" };
            var sets = new List<string>();
            foreach (var c in clauses.Where(c => c.Column == null))
                items.Add($"tset({Lit(c.Variable.Name)}, {X(c.NewValue).S})");
            foreach (var c in clauses.Where(c => c.Column != null))
            {
                string col = c.Column.MultiPartIdentifier.Identifiers.Last().Value;
                var ct = cols.FirstOrDefault(x => x.Name.Equals(col, OIC)) ?? throw new TsqlException(207, $"Invalid column name '{col}'.");
                string v = Fit(X(c.NewValue), ct.T);
                if (c.Variable != null) v = $"tset({Lit(c.Variable.Name)}, {v})";
                items.Add($"{v} AS __s{sets.Count}");
                sets.Add($"{Qi(ct.Name)} = __u.__s{sets.Count}");
            }
            string sel = $"SELECT {string.Join(", ", items)}{from}{Where(sp.WhereClause)}";
            scopes.RemoveAt(scopes.Count - 1);
            Done(NonQuery($"WITH __u AS MATERIALIZED ({sel}) UPDATE {tsql} AS __t SET {string.Join(", ", sets)} FROM __u WHERE __t.rowid = __u.__rid"));
        }

        void Delete(DeleteStatement st)
        {
            // TOP and OUTPUT of the DELETE are not read, so every matching row is deleted and no
            // rows come back.
            var sp = st.DeleteSpecification;
            Fresh();
            scopes.Add(new List<Src>());
            var (tsql, _, alias, from) = DmlFrom(sp.Target, sp.FromClause);
            string sel = $"SELECT {Qi(alias)}.rowid{from}{Where(sp.WhereClause)}";
            scopes.RemoveAt(scopes.Count - 1);
            Done(NonQuery($"DELETE FROM {tsql} WHERE rowid IN ({sel})"));
        }

        string ColumnDecl(ColumnDefinition cd, bool constantDefaultOnly)
        {
            var sb = new StringBuilder(Qi(cd.ColumnIdentifier.Value)).Append(' ');
            // IDENTITY becomes SQLite's AUTOINCREMENT key: seed and step are not read, the column
            // turns into the primary key, and explicit values go in without IDENTITY_INSERT, which
            // SQL Server refuses with error 544.
            if (cd.IdentityOptions != null) return sb.Append("INTEGER PRIMARY KEY AUTOINCREMENT").ToString();
            sb.Append(Ty.Decl(TypeOf(cd.DataType, true)));
            // Only NULL, NOT NULL, PRIMARY KEY and UNIQUE column constraints are kept; CHECK and
            // FOREIGN KEY constraints are dropped without error.
            foreach (var c in cd.Constraints)
            {
                if (c is NullableConstraintDefinition nn && !nn.Nullable) sb.Append(" NOT NULL");
                if (c is UniqueConstraintDefinition u) sb.Append(u.IsPrimaryKey ? " PRIMARY KEY" : " UNIQUE");
            }
            var d = cd.DefaultConstraint?.Expression;
            while (d is ParenthesisExpression p) d = p.Expression;
            // With constantDefaultOnly, as for ALTER TABLE ADD, a default other than a literal,
            // such as GETDATE(), is left out without error, while SQL Server keeps it.
            if (d != null && (!constantDefaultOnly || d is Literal || d is UnaryExpression u2 && u2.Expression is Literal))
            {
                Fresh();
                sb.Append(" DEFAULT (").Append(X(d).S).Append(')');
            }
            return sb.ToString();
        }

        void CreateTable(string tbl, string sch, TableDefinition def)
        {
            // Table-level constraints are not read, so a PRIMARY KEY or UNIQUE declared apart from
            // its column, as a composite key is, is not enforced here.
            var defs = def.ColumnDefinitions.Select(cd => ColumnDecl(cd, false)).ToList();
            Fresh();
            Create(sch, tbl, defs);
        }

        void Create(string sch, string tbl, IEnumerable<string> defs)
        {
            if (Table(sch, tbl) != null) throw new TsqlException(2714, $"There is already an object named '{tbl}' in the database.");
            // A ##global table is made like a #table on this session's connection, so other
            // sessions cannot see it, unlike in SQL Server.
            Exec($"CREATE {(sch == "temp" ? "TEMP TABLE " : "TABLE " + Qi(sch) + ".")}{Qi(tbl)} ({string.Join(", ", defs)})");
        }

        void AlterAdd(AlterTableAddTableElementStatement a)
        {
            var (sch, tbl) = TableName(a.SchemaObjectName);
            if (Table(sch, tbl) == null) throw Invalid(tbl);
            foreach (var cd in a.Definition.ColumnDefinitions)
            {
                Fresh();
                if (Table(sch, tbl).Any(c => c.Name.Equals(cd.ColumnIdentifier.Value, OIC)))
                    throw new TsqlException(2705, $"Column names in each table must be unique. Column name '{cd.ColumnIdentifier.Value}' in table '{tbl}' is specified more than once.");
                Exec($"ALTER TABLE {Qi(sch)}.{Qi(tbl)} ADD COLUMN {ColumnDecl(cd, true)}");
            }
        }
    }
}
