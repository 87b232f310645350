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
        sealed class TableInfo { public string Schema, Name, Identity; public List<QCol> Cols; }
        sealed class Src { public string Alias, Sql, Schema, Table; public List<QCol> Cols; public TableInfo Info; }
        sealed class Q { public string Sql; public List<QCol> Cols; public double? Percent; }
        struct E { public string S; public Column T; public E(string s, Column t) { S = s; T = t; } }
        sealed class VarRefs : TSqlFragmentVisitor
        {
            public readonly HashSet<string> Names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public override void Visit(VariableReference node) => Names.Add(node.Name);
        }

        // state of the statement being translated
        List<KeyValuePair<string, object>> args = new List<KeyValuePair<string, object>>();
        bool varFn;
        Dictionary<string, List<QCol>> ctes = new Dictionary<string, List<QCol>>(StringComparer.OrdinalIgnoreCase);
        List<string> cteSql = new List<string>();
        List<List<Src>> scopes = new List<List<Src>>();

        void Fresh(bool varFunctions = false)
        {
            args = new List<KeyValuePair<string, object>>();
            varFn = varFunctions;
            ctes = new Dictionary<string, List<QCol>>(StringComparer.OrdinalIgnoreCase);
            cteSql = new List<string>();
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
        string With() => cteSql.Count == 0 ? "" : "WITH RECURSIVE " + string.Join(", ", cteSql) + " ";
        void Done(long n)
        {
            rowCount = n;
            if (!noCount) results.Add(new RowCount { Count = n });
        }

        // ---- catalog ----

        Column TypeOf(DataTypeReference dt, bool declared) =>
            Ty.Parse(dt.Name.BaseIdentifier.Value, (dt as ParameterizedDataTypeReference)?.Parameters.Select(p => p.Value).ToList(), declared)
            ?? throw new TsqlException(2715, $"Column, parameter, or variable #1: Cannot find data type {dt.Name.BaseIdentifier.Value}.");

        (string, string) TableName(SchemaObjectName n)
        {
            string db = n.DatabaseIdentifier?.Value, t = n.BaseIdentifier.Value;
            if (t.StartsWith("#") || "tempdb".Equals(db, OIC)) return ("temp", t);
            return ("main", t);                 // a database name other than tempdb is taken as this database
        }

        TableInfo Table(string sch, string tbl)
        {
            var saved = args;
            args = new List<KeyValuePair<string, object>>();
            try
            {
                var sql = Scalar($"SELECT sql FROM {Qi(sch)}.sqlite_master WHERE type = 'table' AND name = {Lit(tbl)} COLLATE NOCASE") as string;
                if (sql == null) return null;
                var rows = Rows($"PRAGMA {Qi(sch)}.table_info({Qi(tbl)})", out _);
                return new TableInfo
                {
                    Schema = sch, Name = tbl,
                    Cols = rows.Select(r => new QCol { Name = (string)r[1], T = Ty.FromDecl(r[2] as string) }).ToList(),
                    Identity = sql.IndexOf("AUTOINCREMENT", OIC) >= 0 ? rows.Where(r => (long)r[5] == 1).Select(r => (string)r[1]).FirstOrDefault() : null
                };
            }
            finally { args = saved; }
        }

        (string, string, TableInfo) Target(TableReference t)
        {
            string sch, tbl;
            if (t is NamedTableReference n) (sch, tbl) = TableName(n.SchemaObject);
            else if (t is VariableTableReference v) (sch, tbl) = ("temp", v.Variable.Name);
            else throw Unsupported(t);
            return (sch, tbl, Table(sch, tbl) ?? throw Invalid(tbl));
        }

        /// <summary>The system views the code reads (sysobjects, syscolumns, sys.*, INFORMATION_SCHEMA), over SQLite's catalog.</summary>
        Src SysView(SchemaObjectName so, string alias)
        {
            string db = so.DatabaseIdentifier?.Value, sc = so.SchemaIdentifier?.Value?.ToLowerInvariant();
            string s = "tempdb".Equals(db, OIC) ? "temp" : "main", sl = Lit(s);
            string key = (sc == "sys" || sc == "information_schema" ? sc + "." : "") + so.BaseIdentifier.Value.ToLowerInvariant();
            QCol C(string n, SqlType t, int len = 4000) => new QCol { Name = n, T = Ty.Of(t, len) };
            string sql; List<QCol> cols;
            switch (key)
            {
                case "sysobjects": case "sys.objects": case "sys.tables": case "sys.all_objects":
                    sql = $"SELECT rowid AS id, rowid AS object_id, name, CASE type WHEN 'view' THEN 'V' ELSE 'U' END AS xtype, CASE type WHEN 'view' THEN 'V' ELSE 'U' END AS type, 1 AS uid, 1 AS schema_id FROM {s}.sqlite_master WHERE type IN ('table'{(key == "sys.tables" ? "" : ", 'view'")}) AND name NOT LIKE 'sqlite%' AND name NOT LIKE '!_!_%' ESCAPE '!'";
                    cols = new List<QCol> { C("id", SqlType.Int), C("object_id", SqlType.Int), C("name", SqlType.NVarChar, 128), C("xtype", SqlType.VarChar, 2), C("type", SqlType.VarChar, 2), C("uid", SqlType.Int), C("schema_id", SqlType.Int) };
                    break;
                case "syscolumns": case "sys.columns": case "sys.all_columns":
                    sql = $"SELECT m.rowid AS id, m.rowid AS object_id, p.name AS name, p.cid + 1 AS colid, p.cid + 1 AS column_id FROM {s}.sqlite_master m JOIN pragma_table_info(m.name, {sl}) p WHERE m.type = 'table'";
                    cols = new List<QCol> { C("id", SqlType.Int), C("object_id", SqlType.Int), C("name", SqlType.NVarChar, 128), C("colid", SqlType.Int), C("column_id", SqlType.Int) };
                    break;
                case "information_schema.tables":
                    sql = $"SELECT {Lit(name)} AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME, 'BASE TABLE' AS TABLE_TYPE FROM {s}.sqlite_master WHERE type = 'table'";
                    cols = new List<QCol> { C("TABLE_CATALOG", SqlType.NVarChar, 128), C("TABLE_SCHEMA", SqlType.NVarChar, 128), C("TABLE_NAME", SqlType.NVarChar, 128), C("TABLE_TYPE", SqlType.VarChar, 10) };
                    break;
                case "information_schema.columns":
                    sql = $"SELECT {Lit(name)} AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name AS TABLE_NAME, p.name AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION, ttypename(p.type) AS DATA_TYPE, CASE WHEN p.\"notnull\" THEN 'NO' ELSE 'YES' END AS IS_NULLABLE, p.dflt_value AS COLUMN_DEFAULT FROM {s}.sqlite_master m JOIN pragma_table_info(m.name, {sl}) p WHERE m.type = 'table'";
                    cols = new List<QCol> { C("TABLE_CATALOG", SqlType.NVarChar, 128), C("TABLE_SCHEMA", SqlType.NVarChar, 128), C("TABLE_NAME", SqlType.NVarChar, 128), C("COLUMN_NAME", SqlType.NVarChar, 128),
                        C("ORDINAL_POSITION", SqlType.Int), C("DATA_TYPE", SqlType.NVarChar, 128), C("IS_NULLABLE", SqlType.VarChar, 3), C("COLUMN_DEFAULT", SqlType.NVarChar) };
                    break;
                default: return null;
            }
            return new Src { Alias = alias, Cols = cols, Sql = $"({sql}) AS {Qi(alias)}" };
        }

        // ---- queries ----

        Src Named(NamedTableReference n)
        {
            var so = n.SchemaObject;
            string b = so.BaseIdentifier.Value, alias = n.Alias?.Value ?? b;
            if (so.SchemaIdentifier == null && so.DatabaseIdentifier == null && ctes.TryGetValue(b, out var cc))
                return new Src { Alias = alias, Cols = cc, Sql = $"{Qi(b)} AS {Qi(alias)}" };
            var sys = SysView(so, alias);
            if (sys != null) return sys;
            var (sch, tbl) = TableName(so);
            var info = Table(sch, tbl) ?? throw Invalid(so.BaseIdentifier.Value);
            return new Src { Alias = alias, Cols = info.Cols, Sql = $"{Qi(sch)}.{Qi(tbl)} AS {Qi(alias)}", Schema = sch, Table = tbl, Info = info };
        }

        string From(TableReference r)
        {
            var scope = scopes[scopes.Count - 1];
            switch (r)
            {
                case NamedTableReference n: { var s = Named(n); scope.Add(s); return s.Sql; }
                case VariableTableReference v:
                    {
                        var info = Table("temp", v.Variable.Name) ?? throw new TsqlException(1087, $"Must declare the table variable \"{v.Variable.Name}\".");
                        var s = new Src { Alias = v.Alias?.Value ?? v.Variable.Name, Cols = info.Cols, Schema = "temp", Table = v.Variable.Name, Info = info };
                        s.Sql = $"temp.{Qi(s.Table)} AS {Qi(s.Alias)}";
                        scope.Add(s);
                        return s.Sql;
                    }
                case QueryDerivedTable d:
                    {
                        var q = Query(d.QueryExpression, d.Columns.Count > 0 ? d.Columns.Select(c => c.Value).ToList() : null);
                        var s = new Src { Alias = d.Alias.Value, Cols = q.Cols, Sql = $"({q.Sql}) AS {Qi(d.Alias.Value)}" };
                        scope.Add(s);
                        return s.Sql;
                    }
                case QualifiedJoin j:
                    {
                        string a = From(j.FirstTableReference), b = From(j.SecondTableReference);
                        string kw = j.QualifiedJoinType == QualifiedJoinType.LeftOuter ? "LEFT JOIN" : j.QualifiedJoinType == QualifiedJoinType.RightOuter ? "RIGHT JOIN"
                            : j.QualifiedJoinType == QualifiedJoinType.FullOuter ? "FULL JOIN" : "JOIN";
                        return $"{a} {kw} {b} ON {B(j.SearchCondition)}";
                    }
                case UnqualifiedJoin u when u.UnqualifiedJoinType == UnqualifiedJoinType.CrossJoin:
                    return From(u.FirstTableReference) + " CROSS JOIN " + From(u.SecondTableReference);
                case JoinParenthesisTableReference p: return "(" + From(p.Join) + ")";
                default: throw Unsupported(r);
            }
        }

        Q Query(QueryExpression qe, List<string> force = null)
        {
            switch (qe)
            {
                case QuerySpecification qs: return Spec(qs, force);
                case QueryParenthesisExpression p: return Query(p.QueryExpression, force);
                case BinaryQueryExpression b:
                    {
                        Q l = Query(b.FirstQueryExpression, force), r = Query(b.SecondQueryExpression);
                        string Member(Q q, QueryExpression e, bool right) =>
                            e is QuerySpecification s && s.TopRowFilter == null && s.OrderByClause == null || e is BinaryQueryExpression && !right ? q.Sql : $"SELECT * FROM ({q.Sql})";
                        string op = b.BinaryQueryExpressionType == BinaryQueryExpressionType.Except ? "EXCEPT"
                            : b.BinaryQueryExpressionType == BinaryQueryExpressionType.Intersect ? "INTERSECT" : b.All ? "UNION ALL" : "UNION";
                        var sql = $"{Member(l, b.FirstQueryExpression, false)} {op} {Member(r, b.SecondQueryExpression, true)}";
                        if (b.OrderByClause != null)
                            sql += " ORDER BY " + string.Join(", ", b.OrderByClause.OrderByElements.Select(o =>
                                (o.Expression is ColumnReferenceExpression c ? Qi(c.MultiPartIdentifier.Identifiers.Last().Value) : X(o.Expression).S) + (o.SortOrder == SortOrder.Descending ? " DESC" : "")));
                        var cols = l.Cols == null || r.Cols == null || l.Cols.Count != r.Cols.Count ? l.Cols
                            : l.Cols.Select((c, i) => new QCol { Name = c.Name, T = Pick(c.T, r.Cols[i].T) }).ToList();
                        return new Q { Sql = sql, Cols = cols };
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
                bool known = true;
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
                                if (s.Cols == null) { items.Add(Qi(s.Alias) + ".*"); known = false; }
                                else foreach (var c in s.Cols) Add(new E($"{Qi(s.Alias)}.{Qi(c.Name)}", c.T), c.Name);
                            break;
                        case SelectScalarExpression se:
                            Add(X(se.Expression), se.ColumnName?.Value ??
                                (se.Expression is ColumnReferenceExpression cr && cr.ColumnType == ColumnType.Regular ? cr.MultiPartIdentifier.Identifiers.Last().Value : ""));
                            break;
                        case SelectSetVariable sv:
                            var v = GetVar(sv.Variable.Name);
                            var e = X(Compound(sv.Variable, sv.AssignmentKind, sv.Expression));
                            Add(varFn ? new E($"tset({Lit(sv.Variable.Name)}, {e.S})", v.T) : e, sv.Variable.Name);
                            break;
                        default: throw Unsupported(el);
                    }
                var sb = new StringBuilder("SELECT ");
                if (qs.UniqueRowFilter == UniqueRowFilter.Distinct) sb.Append("DISTINCT ");
                sb.Append(string.Join(", ", items)).Append(from).Append(Where(qs.WhereClause));
                if (qs.GroupByClause != null)
                    sb.Append(" GROUP BY ").Append(string.Join(", ", qs.GroupByClause.GroupingSpecifications.Select(g =>
                        g is ExpressionGroupingSpecification eg ? X(eg.Expression).S : throw Unsupported(g))));
                if (qs.HavingClause != null) sb.Append(" HAVING ").Append(B(qs.HavingClause.SearchCondition));
                if (qs.OrderByClause != null) sb.Append(OrderBy(qs.OrderByClause));
                double? pct = null;
                if (qs.TopRowFilter?.Percent == true) pct = Ty.ToDouble(Literal(qs.TopRowFilter.Expression));
                else if (qs.TopRowFilter != null) sb.Append(" LIMIT ").Append(X(qs.TopRowFilter.Expression).S);
                else if (qs.OffsetClause != null)
                    sb.Append(" LIMIT ").Append(qs.OffsetClause.FetchExpression != null ? X(qs.OffsetClause.FetchExpression).S : "-1").Append(" OFFSET ").Append(X(qs.OffsetClause.OffsetExpression).S);
                return new Q { Sql = sb.ToString(), Cols = known ? cols : null, Percent = pct };
            }
            finally { scopes.RemoveAt(scopes.Count - 1); }
        }

        object Literal(ScalarExpression e)
        {
            switch (e)
            {
                case ParenthesisExpression p: return Literal(p.Expression);
                case Literal l: return l.Value;
                case VariableReference v: return GetVar(v.Name).V;
                default: throw Unsupported(e);
            }
        }

        string OrderBy(OrderByClause o) => " ORDER BY " + string.Join(", ", o.OrderByElements.Select(x => X(x.Expression).S + (x.SortOrder == SortOrder.Descending ? " DESC" : "")));
        string Where(WhereClause w) => w?.SearchCondition == null ? "" : " WHERE " + B(w.SearchCondition);

        void Ctes(WithCtesAndXmlNamespaces w)
        {
            if (w == null) return;
            foreach (var c in w.CommonTableExpressions)
            {
                ctes[c.ExpressionName.Value] = null;
                var q = Query(c.QueryExpression, c.Columns.Count > 0 ? c.Columns.Select(x => x.Value).ToList() : null);
                ctes[c.ExpressionName.Value] = q.Cols;
                cteSql.Add($"{Qi(c.ExpressionName.Value)} AS ({q.Sql})");
            }
        }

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
            if (c.ColumnType == ColumnType.Wildcard) return new E("*", null);
            var ids = c.MultiPartIdentifier.Identifiers;
            string col = ids[ids.Count - 1].Value, q = ids.Count > 1 ? ids[ids.Count - 2].Value : null;
            string sql = (q == null ? "" : Qi(q) + ".") + Qi(col);
            for (int i = scopes.Count - 1; i >= 0; i--)
                foreach (var s in scopes[i])
                    if (q == null || s.Alias.Equals(q, OIC))
                    {
                        var m = s.Cols?.FirstOrDefault(x => x.Name.Equals(col, OIC));
                        if (m != null || q != null) return new E(sql, m?.T);
                    }
            return new E(sql, null);
        }

        E VarRef(string n)
        {
            var v = GetVar(n);
            return new E(varFn ? $"tget({Lit(n)})" : Arg(v.V), v.T);
        }

        E Global(string n)
        {
            switch (n.ToLowerInvariant())
            {
                case "@@rowcount": return new E(Arg(rowCount), Ty.Of(SqlType.Int));
                case "@@identity": return new E(Arg(identity), Ty.Of(SqlType.Decimal, 0, 38, 0));
                case "@@error": return new E("0", Ty.Of(SqlType.Int));
                case "@@trancount": return new E(Arg((long)tran), Ty.Of(SqlType.Int));
                case "@@fetch_status": return new E(Arg(fetchStatus), Ty.Of(SqlType.Int));
                case "@@spid": return new E("51", Ty.Of(SqlType.Int));
                case "@@datefirst": return new E("7", Ty.Of(SqlType.Int));
                case "@@servername": return new E("'STANDIN'", Ty.Of(SqlType.NVarChar, 128));
                case "@@version": return new E("'Microsoft SQL Server (ERP database stand-in on SQLite)'", Ty.Of(SqlType.NVarChar, 128));
                default: throw new TsqlException(137, $"Must declare the scalar variable \"{n}\".");
            }
        }

        static E Now(bool utc = false) => new E($"strftime('%Y-%m-%d %H:%M:%f', 'now'{(utc ? "" : ", 'localtime'")})", Ty.Of(SqlType.DateTime));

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
                    return new E(i.Value, long.TryParse(i.Value, out var l) && l <= int.MaxValue ? Ty.Of(SqlType.Int) : Ty.Of(SqlType.BigInt));
                case NumericLiteral n:
                    {
                        var v = n.Value;
                        int dot = v.IndexOf('.'), s = dot < 0 ? 0 : v.Length - dot - 1;
                        return new E(dot == 0 ? "0" + v : v, Ty.Of(SqlType.Decimal, 0, Math.Max(v.Count(char.IsDigit), Math.Max(s, 1)), s));
                    }
                case RealLiteral r: return new E(r.Value, Ty.Of(SqlType.Float));
                case MoneyLiteral m: return new E(m.Value.TrimStart('$'), Ty.Of(SqlType.Money, 0, 19, 4));
                case StringLiteral s: return new E(Lit(s.Value), Ty.Of(s.IsNational ? SqlType.NVarChar : SqlType.VarChar, Math.Max(s.Value.Length, 1)));
                case NullLiteral _: return new E("NULL", null);
                case VariableReference v: return VarRef(v.Name);
                case GlobalVariableExpression g: return Global(g.Name);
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
                case TryCastCall c: return Conv(X(c.Parameter), TypeOf(c.DataType, false), null);
                case TryConvertCall c: return Conv(X(c.Parameter), TypeOf(c.DataType, false), c.Style);
                case LeftFunctionCall lf: { var a = X(lf.Parameters[0]); return new E($"tleft({a.S}, {X(lf.Parameters[1]).S})", StrT(a.T)); }
                case RightFunctionCall rf: { var a = X(rf.Parameters[0]); return new E($"tright({a.S}, {X(rf.Parameters[1]).S})", StrT(a.T)); }
                case CoalesceExpression c:
                    {
                        var xs = c.Expressions.Select(X).ToList();
                        return new E($"coalesce({string.Join(", ", xs.Select(x => x.S))})", xs.Select(x => x.T).Aggregate(Pick));
                    }
                case NullIfExpression ni: { var a = X(ni.FirstExpression); return new E($"nullif({a.S}, {X(ni.SecondExpression).S})", a.T); }
                case IIfCall ii:
                    {
                        E a = X(ii.ThenExpression), b = X(ii.ElseExpression);
                        return new E($"CASE WHEN {B(ii.Predicate)} THEN {a.S} ELSE {b.S} END", Pick(a.T, b.T));
                    }
                case SearchedCaseExpression c:
                    return Case(c.WhenClauses.Select(w => (B(w.WhenExpression), X(w.ThenExpression))), c.ElseExpression);
                case SimpleCaseExpression c:
                    {
                        var input = X(c.InputExpression);
                        return Case(c.WhenClauses.Select(w => (Compare(input, X(w.WhenExpression), "="), X(w.ThenExpression))), c.ElseExpression);
                    }
                case ScalarSubquery sq:
                    {
                        if (sq.QueryExpression.ForClause is XmlForClause xf && xf.Options.Any(o => o.OptionKind == XmlForClauseOptions.Path))
                        {
                            var xq = Query(sq.QueryExpression, new List<string> { "__x" });
                            return new E($"(SELECT group_concat(`__x`, '') FROM ({xq.Sql}))", Ty.Of(SqlType.NVarChar, -1));
                        }
                        var q = Query(sq.QueryExpression);
                        return new E("(" + q.Sql + ")", q.Cols?.FirstOrDefault()?.T);
                    }
                case ParameterlessCall pc:
                    return pc.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp ? Now() : new E("'dbo'", Ty.Of(SqlType.NVarChar, 128));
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
                    if (lc == 'D' && num(rc)) return new E($"tdateadd('day', {r.S}, {l.S})", l.T);
                    if (rc == 'D' && num(lc)) return new E($"tdateadd('day', {l.S}, {r.S})", r.T);
                    if (num(lc) && num(rc)) return new E($"({l.S} + {r.S})", Ty.Arith(l.T, r.T, '+'));
                    return new E($"tadd({l.S}, {r.S})", Ty.Arith(l.T, r.T, '+'));
                case BinaryExpressionType.Subtract:
                    if (lc == 'D' && num(rc)) return new E($"tdateadd('day', -({r.S}), {l.S})", l.T);
                    if (lc == 'D' && rc == 'D') return new E($"(julianday({l.S}) - julianday({r.S}))", Ty.Of(SqlType.Float));
                    return new E($"({l.S} - {r.S})", Ty.Arith(l.T, r.T, '-'));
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
                case BinaryExpressionType.BitwiseXor: return new E($"(({l.S} | {r.S}) - ({l.S} & {r.S}))", Ty.Arith(l.T, r.T, '^'));
                default: throw Unsupported(b);
            }
        }

        static string PartName(ScalarExpression e) =>
            e is ColumnReferenceExpression c ? c.MultiPartIdentifier.Identifiers.Last().Value : e is Literal s ? s.Value : throw Unsupported(e);

        E Func(FunctionCall f)
        {
            string n = f.FunctionName.Value.ToLowerInvariant();
            if (f.CallTarget is ExpressionCallTarget ect && (n == "value" || n == "query")) return X(ect.Expression);
            if (f.CallTarget != null)
                throw new TsqlException(4121, $"Cannot find either column or the user-defined function or aggregate \"{f.FunctionName.Value}\", or the name is ambiguous.");
            var ps = f.Parameters;
            E P(int i) => X(ps[i]);
            string All() => string.Join(", ", ps.Select(p => X(p).S));
            string distinct = f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "";
            Column I = Ty.Of(SqlType.Int), DT = Ty.Of(SqlType.DateTime);
            switch (n)
            {
                case "isnull":
                    {
                        E a = P(0), b = P(1);
                        return new E($"ifnull({a.S}, {(a.T != null && b.S != "NULL" && Ty.Class(b.T) != Ty.Class(a.T) ? Conv(b, a.T, null).S : b.S)})", a.T ?? b.T);
                    }
                case "len": case "datalength": return new E($"tlen({P(0).S})", I);
                case "substring": { var a = P(0); return new E($"tsubstring({a.S}, {P(1).S}, {P(2).S})", StrT(a.T)); }
                case "left": case "right": { var a = P(0); return new E($"t{n}({a.S}, {P(1).S})", StrT(a.T)); }
                case "upper": case "lower": case "ltrim": case "rtrim": case "trim": { var a = P(0); return new E($"{n}({a.S})", StrT(a.T)); }
                case "replace": case "stuff": case "replicate": case "reverse": return new E($"t{n}({All()})", StrT(P(0).T));
                case "space": return new E($"treplicate(' ', {P(0).S})", Ty.Of(SqlType.VarChar));
                case "str": return new E($"tstr({All()})", Ty.Of(SqlType.VarChar, 10));
                case "concat": return new E($"tconcat({All()})", Ty.Of(SqlType.NVarChar));
                case "string_agg": return new E($"group_concat({All()})", Ty.Of(SqlType.NVarChar, -1));
                case "charindex": case "patindex": return new E($"t{n}({All()})", I);
                case "char": case "nchar": return new E($"tchar({P(0).S})", Ty.Of(n == "char" ? SqlType.VarChar : SqlType.NVarChar, 1));
                case "ascii": case "unicode": return new E($"unicode({P(0).S})", I);
                case "getdate": case "sysdatetime": return Now();
                case "getutcdate": case "sysutcdatetime": return Now(true);
                case "dateadd": return new E($"tdateadd({Lit(PartName(ps[0]))}, {P(1).S}, {P(2).S})", DT);
                case "datediff": return new E($"tdatediff({Lit(PartName(ps[0]))}, {P(1).S}, {P(2).S})", I);
                case "datepart": return new E($"tdatepart({Lit(PartName(ps[0]))}, {P(1).S})", I);
                case "datename": return new E($"tdatename({Lit(PartName(ps[0]))}, {P(1).S})", Ty.Of(SqlType.NVarChar, 30));
                case "year": case "month": case "day": return new E($"tdatepart('{n}', {P(0).S})", I);
                case "isdate": case "isnumeric": return new E($"t{n}({P(0).S})", I);
                case "round": return new E($"tround({All()})", P(0).T);
                case "abs": return new E($"abs({P(0).S})", P(0).T);
                case "ceiling": case "floor": { var a = P(0); return new E($"t{n}({a.S})", a.T?.Type == SqlType.Decimal ? Ty.Of(SqlType.Decimal, 0, a.T.Precision, 0) : a.T); }
                case "power": case "sign": return new E($"t{n}({All()})", P(0).T);
                case "sqrt": return new E($"tsqrt({P(0).S})", Ty.Of(SqlType.Float));
                case "count": case "count_big":
                    return new E($"count({distinct}{(ps.Count == 0 || ps[0] is ColumnReferenceExpression c && c.ColumnType == ColumnType.Wildcard ? "*" : P(0).S)}){Over(f)}",
                        Ty.Of(n == "count" ? SqlType.Int : SqlType.BigInt));
                case "sum":
                    {
                        var a = P(0);
                        var t = a.T == null ? null : Ty.IsInt(a.T) ? Ty.Of(a.T.Type == SqlType.BigInt ? SqlType.BigInt : SqlType.Int)
                            : a.T.Type == SqlType.Decimal ? Ty.Of(SqlType.Decimal, 0, 38, a.T.Scale) : a.T;
                        return new E($"sum({distinct}{a.S}){Over(f)}", t);
                    }
                case "avg":
                    {
                        var a = P(0);
                        return Ty.IsInt(a.T) ? new E($"CAST(avg({distinct}{a.S}){Over(f)} AS INTEGER)", a.T)
                            : new E($"avg({distinct}{a.S}){Over(f)}", a.T?.Type == SqlType.Decimal ? Ty.Of(SqlType.Decimal, 0, 38, Math.Max(6, (int)a.T.Scale)) : a.T);
                    }
                case "min": case "max": { var a = P(0); return new E($"{n}({a.S}){Over(f)}", a.T); }
                case "row_number": case "rank": case "dense_rank": return new E($"{n}(){Over(f)}", Ty.Of(SqlType.BigInt));
                case "newid": return new E("tnewid()", Ty.Of(SqlType.UniqueIdentifier, 36));
                case "object_id": return ObjectId(ps[0]);
                case "objectproperty": case "columnproperty": return new E($"CASE WHEN {P(0).S} IS NULL THEN NULL ELSE 1 END", I);
                case "db_name": return new E(Lit(name), Ty.Of(SqlType.NVarChar, 128));
                case "scope_identity": return new E(Arg(identity), Ty.Of(SqlType.Decimal, 0, 38, 0));
                case "ident_current": return new E($"(SELECT seq FROM sqlite_sequence WHERE name = {P(0).S})", Ty.Of(SqlType.Decimal, 0, 38, 0));
                case "error_message": return new E(Arg(caught?.Message), Ty.Of(SqlType.NVarChar));
                case "error_number": return new E(Arg(caught == null ? null : (object)(long)caught.Number), I);
                case "error_severity": return new E(Arg(caught == null ? null : (object)(long)caught.Class), I);
                case "error_state": case "error_line": return new E(caught == null ? "NULL" : "1", I);
                case "user_name": case "suser_sname": case "suser_name": return new E("'sa'", Ty.Of(SqlType.NVarChar, 128));
                case "host_name": case "app_name": return new E("''", Ty.Of(SqlType.NVarChar, 128));
                default: throw new TsqlException(195, $"'{f.FunctionName.Value}' is not a recognized built-in function name.");
            }
        }

        string Over(FunctionCall f)
        {
            var o = f.OverClause;
            if (o == null) return "";
            var parts = new List<string>();
            if (o.Partitions.Count > 0) parts.Add("PARTITION BY " + string.Join(", ", o.Partitions.Select(p => X(p).S)));
            if (o.OrderByClause != null) parts.Add(OrderBy(o.OrderByClause).Trim());
            return " OVER (" + string.Join(" ", parts) + ")";
        }

        E ObjectId(ScalarExpression a)
        {
            var txt = Ty.ToStr(Literal(a));
            var parts = txt.Split('.').Select(p => p.Trim().Trim('[', ']')).ToArray();
            string t = parts[parts.Length - 1], db = parts.Length >= 3 ? parts[0] : null;
            string sch = t.StartsWith("#") || "tempdb".Equals(db, OIC) ? "temp" : "main";
            return new E($"(SELECT rowid FROM {Qi(sch)}.sqlite_master WHERE type IN ('table', 'view') AND name = {Lit(t)} COLLATE NOCASE)", Ty.Of(SqlType.Int));
        }

        // ---- conditions ----

        static string Op(BooleanComparisonType t)
        {
            switch (t)
            {
                case BooleanComparisonType.Equals: return "=";
                case BooleanComparisonType.NotEqualToBrackets: case BooleanComparisonType.NotEqualToExclamation: return "<>";
                case BooleanComparisonType.GreaterThan: return ">";
                case BooleanComparisonType.LessThan: return "<";
                case BooleanComparisonType.GreaterThanOrEqualTo: case BooleanComparisonType.NotLessThan: return ">=";
                case BooleanComparisonType.LessThanOrEqualTo: case BooleanComparisonType.NotGreaterThan: return "<=";
                default: throw new TsqlException(40000, $"The database stand-in does not run the {t} comparison.");
            }
        }

        /// <summary>Operands as SQL Server compares them: a string against a datetime as a date, strings case-insensitively.</summary>
        (string, string) Operands(E l, E r)
        {
            char lc = Ty.Class(l.T), rc = Ty.Class(r.T);
            bool num(char c) => c == 'N' || c == 'B';
            Column To(Column t) => Ty.IsInt(t) ? Ty.Of(SqlType.BigInt) : Ty.Of(SqlType.Float);
            if (lc == 'D' && rc != 'D') return (l.S, $"tdate({r.S})");
            if (rc == 'D' && lc != 'D') return ($"tdate({l.S})", r.S);
            if (num(lc) && rc == 'S') return (l.S, Conv(r, To(l.T), null).S);
            if (num(rc) && lc == 'S') return (Conv(l, To(r.T), null).S, r.S);
            if (!num(lc) && !num(rc)) return (l.S, r.S + " COLLATE NOCASE");
            return (l.S, r.S);
        }

        string Compare(E l, E r, string op)
        {
            var (a, b) = Operands(l, r);
            return $"({a} {op} {b})";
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
                            var (a, _) = Operands(l, new E("", q.Cols?.FirstOrDefault()?.T));
                            return $"({a} {not}IN ({q.Sql}))";
                        }
                        var vs = i.Values.Select(X).ToList();
                        var ops = vs.Select(v => Operands(l, v)).ToList();
                        string left = Ty.Class(l.T) != 'D' && ops.Any(o => o.Item1 != l.S) ? ops.First(o => o.Item1 != l.S).Item1 : l.S;
                        string right = string.Join(", ", ops.Select(o => o.Item2.EndsWith(" COLLATE NOCASE") ? o.Item2.Substring(0, o.Item2.Length - 15) : o.Item2));
                        if (Ty.Class(l.T) != 'N' && Ty.Class(l.T) != 'B' && Ty.Class(l.T) != 'D' && ops.Any(o => o.Item2.EndsWith(" COLLATE NOCASE"))) left += " COLLATE NOCASE";
                        return $"({left} {not}IN ({right}))";
                    }
                case LikePredicate lk:
                    {
                        E a = X(lk.FirstExpression), p = X(lk.SecondExpression);
                        string not = lk.NotDefined ? "NOT " : "";
                        if (lk.EscapeExpression != null) return $"({a.S} {not}LIKE {p.S} ESCAPE {X(lk.EscapeExpression).S})";
                        if (lk.SecondExpression is StringLiteral s && !s.Value.Contains("[")) return $"({a.S} {not}LIKE {p.S})";
                        return $"({not}tlike({a.S}, {p.S}))";
                    }
                case BooleanTernaryExpression t:
                    {
                        E a = X(t.FirstExpression), lo = X(t.SecondExpression), hi = X(t.ThirdExpression);
                        var (x, l) = Operands(a, lo);
                        var (_, h) = Operands(a, hi);
                        return $"({x} {(t.TernaryExpressionType == BooleanTernaryExpressionType.NotBetween ? "NOT " : "")}BETWEEN {l} AND {h})";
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
            bool perRow = sets.Any(sv => { var v = new VarRefs(); sv.Expression.Accept(v); return sv.AssignmentKind != AssignmentKind.Equals || sets.Any(x => v.Names.Contains(x.Variable.Name)); });
            Fresh(perRow);
            Ctes(s.WithCtesAndXmlNamespaces);
            var q = Query(s.QueryExpression);
            var rows = Rows(With() + q.Sql, out var names);
            if (sets.Count > 0)
            {
                if (!perRow && rows.Count > 0)
                    for (int i = 0; i < sets.Count; i++)
                    {
                        var v = GetVar(sets[i].Variable.Name);
                        v.V = Ty.To(rows[rows.Count - 1][i], v.T);
                    }
                rowCount = rows.Count;
                return;
            }
            var rs = ToResult(rows, names, q.Cols, q.Percent);
            if (s.Into == null)
            {
                results.Add(rs);
                rowCount = rs.Rows.Count;
                return;
            }
            var (sch, tbl) = TableName(s.Into);
            if (rs.Columns.Any(c => c.Name.Length == 0))
                throw new TsqlException(1038, "An object or column name is missing or empty. For SELECT INTO statements, verify each column has a name.");
            if (Table(sch, tbl) != null) throw new TsqlException(2714, $"There is already an object named '{tbl}' in the database.");
            Atomic(() =>
            {
                var defs = rs.Columns.Select(c => Qi(c.Name) + " " + Ty.Decl(c));
                Exec($"CREATE {(sch == "temp" ? "TEMP TABLE " : "TABLE " + Qi(sch) + ".")}{Qi(tbl)} ({string.Join(", ", defs)})");
                var insert = $"INSERT INTO {Qi(sch)}.{Qi(tbl)} VALUES ({string.Join(", ", rs.Columns.Select((c, i) => "$p" + i))})";
                foreach (var row in rs.Rows)
                {
                    args = row.Select((v, i) => new KeyValuePair<string, object>("$p" + i, Ty.Bind(v is DBNull ? null : v))).ToList();
                    NonQuery(insert);
                }
            });
            Done(rs.Rows.Count);
        }

        ResultSet ToResult(List<object[]> rows, string[] names, List<QCol> cols, double? percent)
        {
            if (percent != null) rows = rows.Take((int)Math.Ceiling(rows.Count * percent.Value / 100)).ToList();
            var rs = new ResultSet();
            var data = new object[names.Length][];
            for (int i = 0; i < names.Length; i++)
            {
                var qc = cols != null && cols.Count == names.Length ? cols[i] : null;
                string nm = qc?.Name ?? (names[i].StartsWith("__c") ? "" : names[i]);
                Column t = null;
                if (qc?.T != null)
                    try { t = Ty.Result(qc.T, nm); data[i] = rows.Select(r => Ty.Clr(r[i], t)).ToArray(); }
                    catch (Exception e) when (e is TsqlException || e is OverflowException || e is FormatException) { t = null; }
                if (t == null)
                {
                    t = Ty.Result(Ty.Infer(rows.Select(r => r[i])), nm);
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
            if (sp.OutputClause != null || sp.OutputIntoClause != null) throw Unsupported(sp.OutputClause ?? (TSqlFragment)sp.OutputIntoClause);
            Fresh();
            Ctes(st.WithCtesAndXmlNamespaces);
            var (sch, tbl, info) = Target(sp.Target);
            var names = sp.Columns.Count > 0 ? sp.Columns.Select(c => c.MultiPartIdentifier.Identifiers.Last().Value).ToList()
                : info.Cols.Where(c => !c.Name.Equals(info.Identity, OIC)).Select(c => c.Name).ToList();
            var types = names.Select(n => (info.Cols.FirstOrDefault(c => c.Name.Equals(n, OIC)) ?? throw new TsqlException(207, $"Invalid column name '{n}'.")).T).ToList();
            string src;
            switch (sp.InsertSource)
            {
                case ValuesInsertSource v when v.IsDefaultValues: src = "DEFAULT VALUES"; names.Clear(); break;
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
                        if (q.Cols != null && q.Cols.Count != names.Count)
                            throw new TsqlException(120, $"The select list for the INSERT statement contains {(q.Cols.Count < names.Count ? "fewer" : "more")} items than the insert list. The number of SELECT values must match the number of INSERT columns.");
                        var fitted = q.Cols == null ? null : force.Select((f, i) => Fit(new E(Qi(f), q.Cols[i].T), types[i])).ToList();
                        src = fitted == null || fitted.SequenceEqual(force.Select(Qi)) ? With() + q.Sql : $"{With()}SELECT {string.Join(", ", fitted)} FROM ({q.Sql})";
                        break;
                    }
                default: throw Unsupported(sp.InsertSource);
            }
            long n = NonQuery($"INSERT INTO {Qi(sch)}.{Qi(tbl)} {(names.Count > 0 ? "(" + string.Join(", ", names.Select(Qi)) + ") " : "")}{src}");
            if (info.Identity != null && n > 0) identity = Scalar("SELECT last_insert_rowid()");
            Done(n);
        }

        /// <summary>The FROM of an UPDATE/DELETE: the target is an alias or table of the FROM clause, else joined to it.</summary>
        (string, TableInfo, string, string) DmlFrom(TableReference target, FromClause fc)
        {
            string tname = target is NamedTableReference nt ? nt.SchemaObject.BaseIdentifier.Value : (target as VariableTableReference)?.Variable.Name ?? throw Unsupported(target);
            var scope = scopes[scopes.Count - 1];
            string from = fc == null ? null : string.Join(", ", fc.TableReferences.Select(From));
            var hit = scope.FirstOrDefault(s => s.Info != null && s.Alias.Equals(tname, OIC)) ?? scope.FirstOrDefault(s => s.Info != null && s.Table.Equals(tname, OIC));
            if (hit != null) return ($"{Qi(hit.Schema)}.{Qi(hit.Table)}", hit.Info, hit.Alias, " FROM " + from);
            var (sch, tbl, info) = Target(target);
            scope.Add(new Src { Alias = tname, Cols = info.Cols, Schema = sch, Table = tbl, Info = info });
            var own = $"{Qi(sch)}.{Qi(tbl)}";
            return (own, info, tname, $" FROM {own} AS {Qi(tname)}" + (from == null ? "" : ", " + from));
        }

        void Update(UpdateStatement st)
        {
            var sp = st.UpdateSpecification;
            if (sp.OutputClause != null || sp.OutputIntoClause != null) throw Unsupported(sp.OutputClause ?? (TSqlFragment)sp.OutputIntoClause);
            var clauses = sp.SetClauses.Select(c => c as AssignmentSetClause ?? throw Unsupported(c)).ToList();
            Fresh(clauses.Any(c => c.Variable != null));
            Ctes(st.WithCtesAndXmlNamespaces);
            scopes.Add(new List<Src>());
            var (tsql, info, alias, from) = DmlFrom(sp.Target, sp.FromClause);
            var items = new List<string> { $"{Qi(alias)}.rowid AS __rid" };
            var sets = new List<string>();
            foreach (var c in clauses.Where(c => c.Column == null))
                items.Add($"tset({Lit(c.Variable.Name)}, {X(Compound(c.Variable, c.AssignmentKind, c.NewValue)).S})");
            foreach (var c in clauses.Where(c => c.Column != null))
            {
                string col = c.Column.MultiPartIdentifier.Identifiers.Last().Value;
                var ct = info.Cols.FirstOrDefault(x => x.Name.Equals(col, OIC)) ?? throw new TsqlException(207, $"Invalid column name '{col}'.");
                var value = c.AssignmentKind == AssignmentKind.Equals ? c.NewValue
                    : new BinaryExpression { FirstExpression = c.Column, SecondExpression = c.NewValue, BinaryExpressionType = ((BinaryExpression)Compound(null, c.AssignmentKind, c.NewValue)).BinaryExpressionType };
                string v = Fit(X(value), ct.T);
                if (c.Variable != null) v = $"tset({Lit(c.Variable.Name)}, {v})";
                items.Add($"{v} AS __s{sets.Count}");
                sets.Add($"{Qi(ct.Name)} = __u.__s{sets.Count}");
            }
            string sel = $"SELECT {string.Join(", ", items)}{from}{Where(sp.WhereClause)}{(sp.TopRowFilter != null ? " LIMIT " + X(sp.TopRowFilter.Expression).S : "")}";
            scopes.RemoveAt(scopes.Count - 1);
            if (sets.Count == 0) { rowCount = Rows(With() + sel, out _).Count; if (!noCount) results.Add(new RowCount { Count = rowCount }); return; }
            var with = With();
            Done(NonQuery($"{(with.Length == 0 ? "WITH " : with.TrimEnd() + ", ")}__u AS MATERIALIZED ({sel}) UPDATE {tsql} AS __t SET {string.Join(", ", sets)} FROM __u WHERE __t.rowid = __u.__rid"));
        }

        void Delete(DeleteStatement st)
        {
            var sp = st.DeleteSpecification;
            if (sp.OutputClause != null || sp.OutputIntoClause != null) throw Unsupported(sp.OutputClause ?? (TSqlFragment)sp.OutputIntoClause);
            Fresh();
            Ctes(st.WithCtesAndXmlNamespaces);
            scopes.Add(new List<Src>());
            var (tsql, _, alias, from) = DmlFrom(sp.Target, sp.FromClause);
            string sel = $"SELECT {Qi(alias)}.rowid{from}{Where(sp.WhereClause)}{(sp.TopRowFilter != null ? " LIMIT " + X(sp.TopRowFilter.Expression).S : "")}";
            scopes.RemoveAt(scopes.Count - 1);
            Done(NonQuery($"{With()}DELETE FROM {tsql} WHERE rowid IN ({sel})"));
        }

        string ColumnDecl(ColumnDefinition cd, bool identityTable, bool constantDefaultOnly)
        {
            if (cd.DataType == null) throw Unsupported(cd);
            var sb = new StringBuilder(Qi(cd.ColumnIdentifier.Value)).Append(' ');
            if (cd.IdentityOptions != null) return sb.Append("INTEGER PRIMARY KEY AUTOINCREMENT").ToString();
            sb.Append(Ty.Decl(TypeOf(cd.DataType, true)));
            foreach (var c in cd.Constraints)
            {
                if (c is NullableConstraintDefinition nn && !nn.Nullable) sb.Append(" NOT NULL");
                if (c is UniqueConstraintDefinition u) sb.Append(u.IsPrimaryKey && !identityTable ? " PRIMARY KEY" : " UNIQUE");
            }
            var d = cd.DefaultConstraint?.Expression;
            while (d is ParenthesisExpression p) d = p.Expression;
            if (d != null && (!constantDefaultOnly || d is Literal || d is UnaryExpression u2 && u2.Expression is Literal))
            {
                Fresh();
                sb.Append(" DEFAULT (").Append(X(d).S).Append(')');
            }
            return sb.ToString();
        }

        void CreateTable(string tbl, string sch, TableDefinition def)
        {
            bool identity = def.ColumnDefinitions.Any(c => c.IdentityOptions != null);
            var defs = def.ColumnDefinitions.Select(cd => ColumnDecl(cd, identity, false)).ToList();
            foreach (var tc in def.TableConstraints.OfType<UniqueConstraintDefinition>())
                defs.Add((tc.IsPrimaryKey && !identity ? "PRIMARY KEY (" : "UNIQUE (") + string.Join(", ", tc.Columns.Select(c => Qi(c.Column.MultiPartIdentifier.Identifiers.Last().Value))) + ")");
            Fresh();
            if (Table(sch, tbl) != null) throw new TsqlException(2714, $"There is already an object named '{tbl}' in the database.");
            Exec($"CREATE {(sch == "temp" ? "TEMP TABLE " : "TABLE " + Qi(sch) + ".")}{Qi(tbl)} ({string.Join(", ", defs)})");
            var seed = def.ColumnDefinitions.FirstOrDefault(c => c.IdentityOptions?.IdentitySeed != null)?.IdentityOptions.IdentitySeed;
            if (seed != null && Ty.ToLong(Eval(seed)) != 1)
                Exec($"INSERT INTO {Qi(sch)}.sqlite_sequence (name, seq) VALUES ({Lit(tbl)}, {Ty.ToLong(Eval(seed)) - 1})");
        }

        void AlterAdd(AlterTableAddTableElementStatement a)
        {
            var (sch, tbl) = TableName(a.SchemaObjectName);
            if (Table(sch, tbl) == null) throw Invalid(tbl);
            foreach (var cd in a.Definition.ColumnDefinitions)
            {
                Fresh();
                if (Table(sch, tbl).Cols.Any(c => c.Name.Equals(cd.ColumnIdentifier.Value, OIC)))
                    throw new TsqlException(2705, $"Column names in each table must be unique. Column name '{cd.ColumnIdentifier.Value}' in table '{tbl}' is specified more than once.");
                Exec($"ALTER TABLE {Qi(sch)}.{Qi(tbl)} ADD COLUMN {ColumnDecl(cd, true, true)}");
            }
        }
    }
}
