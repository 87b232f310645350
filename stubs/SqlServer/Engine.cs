/*
 * ERP database stand-in: the T-SQL engine. One SQLite file per database; each batch is parsed with ScriptDom,
 * control flow (variables, IF, WHILE, TRY, transactions, cursors) runs here and each data statement runs on
 * SQLite as SQL translated from its syntax tree (EngineSql.cs). Sessions of one database share the file:
 * SQLite's own lock serializes writers (an explicit transaction holds it until COMMIT/ROLLBACK, others wait
 * up to 30 s), readers see committed data (WAL), and temp tables live on the session's own connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    public sealed class Engine : IEngine
    {
        readonly Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Engine(string dataDir, string scriptsDir, bool reset)
        {
            Directory.CreateDirectory(dataDir);
            foreach (var dir in Directory.GetDirectories(scriptsDir).OrderBy(d => d, StringComparer.Ordinal))
            {
                string name = Path.GetFileName(dir), file = Path.Combine(dataDir, name + ".db");
                bool create = reset || !File.Exists(file);
                if (create)
                    foreach (var f in new[] { file, file + "-wal", file + "-shm" }) File.Delete(f);
                files[name] = file;
                if (!create) continue;
                using (var s = new Session(this, name))
                {
                    s.Exec("PRAGMA journal_mode=WAL");
                    s.Begin();
                    foreach (var script in Directory.GetFiles(dir, "*.sql").OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal))
                    {
                        var err = s.Execute(File.ReadAllText(script), null).OfType<SqlError>().FirstOrDefault();
                        if (err != null) throw new InvalidDataException($"{script}: {err.Message}");
                    }
                    s.Commit();
                }
            }
        }

        public ISession Open(string database) => database != null && files.ContainsKey(database) ? new Session(this, database) : null;

        internal string FileOf(string database) => files[database];
    }

    public sealed partial class Session : ISession
    {
        enum Flow { Next, Break, Continue, Return }
        sealed class Var { public Column T; public object V = DBNull.Value; }
        sealed class Cursor { public QueryExpression Query; public List<object[]> Rows; public int Pos; }

        readonly SqliteConnection cn;
        readonly string name;
        int tran, tryDepth;
        bool noCount;
        object identity = DBNull.Value;
        long rowCount, fetchStatus = -1;
        TsqlException caught;
        string text = "";                      // the SQL being run, for the text of CREATE PROCEDURE
        Dictionary<string, Var> vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Cursor> cursors = new Dictionary<string, Cursor>(StringComparer.OrdinalIgnoreCase);
        List<Result> results = new List<Result>();

        internal Session(Engine engine, string database)
        {
            name = database;
            cn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = engine.FileOf(database), Pooling = false, DefaultTimeout = 30 }.ToString());
            cn.Open();
            Exec("PRAGMA synchronous=NORMAL");
            Ty.Register(cn, n => GetVar(n).V, (n, v) => GetVar(n).V = Ty.To(v, GetVar(n).T));
        }

        public string Database => name;
        public bool InTransaction => tran > 0;

        // the front end's transaction requests; BEGIN/COMMIT/ROLLBACK TRAN in a batch do the same and fail without a transaction
        public void Begin() { lock (this) TranBegin(); }
        public void Commit() { lock (this) if (tran > 0) TranCommit(); }
        public void Rollback() { lock (this) if (tran > 0) TranRollback(); }

        void TranBegin() { if (tran++ == 0) Exec("BEGIN IMMEDIATE"); }
        void TranCommit()
        {
            if (tran == 0) throw new TsqlException(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            if (--tran == 0) Exec("COMMIT");
        }
        void TranRollback()
        {
            if (tran == 0) throw new TsqlException(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            tran = 0;
            Exec("ROLLBACK");
        }

        public void Dispose()
        {
            if (tran > 0) { tran = 0; try { Exec("ROLLBACK"); } catch (TsqlException) { } }
            cn.Dispose();
        }

        public List<Result> Execute(string sql, IList<Parameter> parameters)
        {
            lock (this)
            {
                results = new List<Result>();
                text = sql;
                tryDepth = 0;
                var script = (TSqlScript)new TSql160Parser(false).Parse(new StringReader(sql), out var errors);
                if (errors.Count > 0)
                {
                    results.Add(new SqlError { Number = 102, Class = 15, Message = errors[0].Message });
                    return results;
                }
                foreach (var batch in script.Batches)
                {
                    vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
                    foreach (var p in parameters ?? new Parameter[0])
                        vars[p.Name] = new Var { T = Ty.Of(p.Type), V = Ty.Bind(p.Value) };
                    try
                    {
                        if (Run(batch.Statements) == Flow.Return) break;
                    }
                    catch (Exception e)
                    {
                        var t = e as TsqlException;
                        results.Add(new SqlError { Number = t?.Number ?? 50000, Class = t?.Class ?? 16, Message = e.Message });
                        break;
                    }
                    finally
                    {
                        foreach (var t in vars.Keys.Where(k => vars[k].T == null).ToList()) Exec($"DROP TABLE IF EXISTS temp.{Qi(t)}");
                    }
                }
                // the final values of the request's parameters, for the front end's output parameters
                foreach (var p in parameters ?? new Parameter[0])
                    if (vars.TryGetValue(p.Name, out var v) && v.T != null)
                        try { p.Value = Ty.Clr(v.V, Ty.Result(v.T, p.Name)); } catch (Exception e) when (e is TsqlException || e is FormatException || e is OverflowException) { }
                return results;
            }
        }

        Flow Run(IList<TSqlStatement> statements)
        {
            foreach (var st in statements)
            {
                var f = Exec(st);
                if (f != Flow.Next) return f;
            }
            return Flow.Next;
        }

        Flow Exec(TSqlStatement st)
        {
            switch (st)
            {
                case BeginEndBlockStatement b: return Run(b.StatementList.Statements);
                case IfStatement i:
                    return Cond(i.Predicate) ? Exec(i.ThenStatement) : i.ElseStatement != null ? Exec(i.ElseStatement) : Flow.Next;
                case WhileStatement w:
                    while (Cond(w.Predicate))
                    {
                        var f = Exec(w.Statement);
                        if (f == Flow.Break) break;
                        if (f == Flow.Return) return f;
                    }
                    return Flow.Next;
                case BreakStatement _: return Flow.Break;
                case ContinueStatement _: return Flow.Continue;
                case ReturnStatement _: return Flow.Return;
                case TryCatchStatement tc:
                    {
                        Flow f;
                        tryDepth++;
                        try { f = Run(tc.TryStatements.Statements); }
                        catch (TsqlException e) { tryDepth--; caught = e; return Run(tc.CatchStatements.Statements); }
                        tryDepth--;
                        return f;
                    }
                case DeclareVariableStatement d:
                    foreach (var el in d.Declarations)
                    {
                        if (!vars.TryGetValue(el.VariableName.Value, out var v))
                            vars[el.VariableName.Value] = v = new Var { T = TypeOf(el.DataType, true) };
                        if (el.Value != null) { v.V = Ty.To(Eval(el.Value), v.T); rowCount = 1; }
                    }
                    return Flow.Next;
                case DeclareTableVariableStatement dt:
                    Exec($"DROP TABLE IF EXISTS temp.{Qi(dt.Body.VariableName.Value)}");
                    CreateTable(dt.Body.VariableName.Value, "temp", dt.Body.Definition);
                    vars[dt.Body.VariableName.Value] = new Var();
                    return Flow.Next;
                case SetVariableStatement s:
                    {
                        var v = GetVar(s.Variable.Name);
                        v.V = Ty.To(Eval(Compound(s.Variable, s.AssignmentKind, s.Expression)), v.T);
                        rowCount = 1;
                        return Flow.Next;
                    }
                case SelectStatement s: Select(s); return Flow.Next;
                case InsertStatement s: Insert(s); return Flow.Next;
                case UpdateStatement s: Update(s); return Flow.Next;
                case DeleteStatement s: Delete(s); return Flow.Next;
                case CreateTableStatement c:
                    {
                        var (sch, tbl) = TableName(c.SchemaObjectName);
                        CreateTable(tbl, sch, c.Definition);
                        return Flow.Next;
                    }
                case DropTableStatement d:
                    foreach (var o in d.Objects)
                    {
                        var (sch, tbl) = TableName(o);
                        if (Table(sch, tbl) != null) Exec($"DROP TABLE {Qi(sch)}.{Qi(tbl)}");
                        else if (!d.IsIfExists) throw new TsqlException(3701, $"Cannot drop the table '{tbl}', because it does not exist or you do not have permission.");
                    }
                    return Flow.Next;
                case TruncateTableStatement t:
                    {
                        var (sch, tbl) = TableName(t.TableName);
                        var info = Table(sch, tbl) ?? throw Invalid(tbl);
                        Exec($"DELETE FROM {Qi(sch)}.{Qi(tbl)}");
                        if (info.Identity != null) Exec($"DELETE FROM {Qi(sch)}.sqlite_sequence WHERE name = {Lit(info.Name)}");
                        return Flow.Next;
                    }
                case AlterTableAddTableElementStatement a: AlterAdd(a); return Flow.Next;
                case BeginTransactionStatement _: TranBegin(); return Flow.Next;
                case CommitTransactionStatement _: TranCommit(); return Flow.Next;
                case RollbackTransactionStatement _: TranRollback(); return Flow.Next;
                case PredicateSetStatement p:
                    if ((p.Options & SetOptions.NoCount) != 0) noCount = p.IsOn;
                    return Flow.Next;
                case RaiseErrorStatement r: return RaiseError(r);
                case ThrowStatement t:
                    if (t.ErrorNumber == null) throw caught ?? new TsqlException(10704, "To rethrow an error, a THROW statement must be used inside a CATCH block.");
                    throw new TsqlException((int)Ty.ToLong(Eval(t.ErrorNumber)), Ty.ToStr(Eval(t.Message)));
                case ExecuteStatement e: return Execute(e);
                case ProcedureStatementBody cp:
                    {
                        string pn = cp.ProcedureReference.Name.BaseIdentifier.Value;
                        Exec("CREATE TABLE IF NOT EXISTS main.__procedures (name TEXT PRIMARY KEY COLLATE NOCASE, body TEXT)");
                        if (cp is CreateProcedureStatement && Proc(pn) != null) throw new TsqlException(2714, $"There is already an object named '{pn}' in the database.");
                        Fresh();
                        args.Add(new KeyValuePair<string, object>("$n", pn));
                        args.Add(new KeyValuePair<string, object>("$b", text.Substring(cp.StartOffset, cp.FragmentLength)));
                        NonQuery("INSERT OR REPLACE INTO main.__procedures (name, body) VALUES ($n, $b)");
                        return Flow.Next;
                    }
                case DeclareCursorStatement dc:
                    cursors[dc.Name.Value] = new Cursor { Query = dc.CursorDefinition.Select.QueryExpression };
                    return Flow.Next;
                case OpenCursorStatement oc:
                    {
                        var c = GetCursor(oc.Cursor.Name.Value);
                        Fresh();
                        var q = Query(c.Query);
                        c.Rows = Rows(q.Sql, out _); c.Pos = 0;
                        return Flow.Next;
                    }
                case FetchCursorStatement fc:
                    {
                        var c = GetCursor(fc.Cursor.Name.Value);
                        if (c.Rows == null) throw new TsqlException(16917, "Cursor is not open.");
                        if (c.Pos >= c.Rows.Count) { fetchStatus = -1; return Flow.Next; }
                        var row = c.Rows[c.Pos++];
                        for (int i = 0; i < fc.IntoVariables.Count && i < row.Length; i++)
                        {
                            var v = GetVar(fc.IntoVariables[i].Name);
                            v.V = Ty.To(row[i], v.T);
                        }
                        fetchStatus = 0;
                        return Flow.Next;
                    }
                case CloseCursorStatement cc: GetCursor(cc.Cursor.Name.Value).Rows = null; return Flow.Next;
                case DeallocateCursorStatement dc: cursors.Remove(dc.Cursor.Name.Value); return Flow.Next;
                case PrintStatement _: case SetTransactionIsolationLevelStatement _: case SetIdentityInsertStatement _:
                case CreateIndexStatement _: case AlterTableAlterColumnStatement _: case SetCommandStatement _: case UseStatement _:
                case SetRowCountStatement _: case SetErrorLevelStatement _:
                    return Flow.Next;
                default:
                    throw new TsqlException(40000, $"The database stand-in does not run {st.GetType().Name} statements.");
            }
        }

        Var GetVar(string n) => vars.TryGetValue(n, out var v) && v.T != null ? v : throw new TsqlException(137, $"Must declare the scalar variable \"{n}\".");
        Cursor GetCursor(string n) => cursors.TryGetValue(n, out var c) ? c : throw new TsqlException(16916, $"A cursor with the name '{n}' does not exist.");

        static ScalarExpression Compound(VariableReference v, AssignmentKind kind, ScalarExpression e)
        {
            BinaryExpressionType t;
            switch (kind)
            {
                case AssignmentKind.AddEquals: t = BinaryExpressionType.Add; break;
                case AssignmentKind.SubtractEquals: t = BinaryExpressionType.Subtract; break;
                case AssignmentKind.MultiplyEquals: t = BinaryExpressionType.Multiply; break;
                case AssignmentKind.DivideEquals: t = BinaryExpressionType.Divide; break;
                case AssignmentKind.ModEquals: t = BinaryExpressionType.Modulo; break;
                default: return e;
            }
            return new BinaryExpression { FirstExpression = v, SecondExpression = e, BinaryExpressionType = t };
        }

        bool Cond(BooleanExpression b)
        {
            Fresh();
            return Scalar($"SELECT CASE WHEN {B(b)} THEN 1 ELSE 0 END") is long l && l == 1;
        }

        object Eval(ScalarExpression e)
        {
            Fresh();
            return Scalar("SELECT " + X(e).S);
        }

        Flow RaiseError(RaiseErrorStatement r)
        {
            var first = Eval(r.FirstParameter);
            int sev = (int)Ty.ToLong(Eval(r.SecondParameter));
            string msg = first is string s ? s : $"Error {first}";
            var args = r.OptionalParameters.Select(Eval).ToList();
            int k = 0;
            msg = Regex.Replace(msg, @"%[-+ 0#]*\d*(?:\.\d+)?(?:l|h|I64)?[sdiuxXo]", m => k < args.Count ? Ty.ToStr(args[k++]) ?? "(null)" : m.Value);
            rowCount = 0;
            if (sev < 11) return Flow.Next;
            var e = new TsqlException(50000, msg, (byte)Math.Min(sev, 25));
            if (tryDepth > 0) throw e;
            results.Add(new SqlError { Number = e.Number, Class = e.Class, Message = e.Message });
            return Flow.Next;
        }

        Flow Execute(ExecuteStatement e)
        {
            string sql; var inner = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
            switch (e.ExecuteSpecification.ExecutableEntity)
            {
                case ExecutableStringList l:
                    sql = string.Concat(l.Strings.Select(x => Ty.ToStr(Eval(x))));
                    break;
                case ExecutableProcedureReference p when p.ProcedureReference.ProcedureReference?.Name.BaseIdentifier.Value.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) == true:
                    sql = Ty.ToStr(Eval(p.Parameters[0].ParameterValue));
                    if (p.Parameters.Count > 1)
                    {
                        var decl = (TSqlScript)new TSql160Parser(false).Parse(new StringReader("DECLARE " + Ty.ToStr(Eval(p.Parameters[1].ParameterValue))), out _);
                        var els = decl.Batches[0].Statements.OfType<DeclareVariableStatement>().SelectMany(d => d.Declarations).ToList();
                        for (int i = 0; i < els.Count; i++)
                        {
                            var arg = p.Parameters.Skip(2).FirstOrDefault(x => x.Variable?.Name.Equals(els[i].VariableName.Value, StringComparison.OrdinalIgnoreCase) == true)
                                ?? (p.Parameters.Count > i + 2 && p.Parameters[i + 2].Variable == null ? p.Parameters[i + 2] : null);
                            var t = TypeOf(els[i].DataType, true);
                            inner[els[i].VariableName.Value] = new Var { T = t, V = arg == null ? DBNull.Value : Ty.To(Eval(arg.ParameterValue), t) };
                        }
                    }
                    break;
                case ExecutableProcedureReference p: return Call(p);
                default: throw new TsqlException(40000, "The database stand-in does not run this EXECUTE.");
            }
            var script = (TSqlScript)new TSql160Parser(false).Parse(new StringReader(sql), out var errors);
            if (errors.Count > 0) throw new TsqlException(102, errors[0].Message, 15);
            var (outer, outerText) = (vars, text);
            (vars, text) = (inner, sql);
            try { foreach (var b in script.Batches) Run(b.Statements); }
            finally { (vars, text) = (outer, outerText); }
            return Flow.Next;
        }

        string Proc(string procName)
        {
            Fresh();
            if (Scalar("SELECT name FROM main.sqlite_master WHERE name = '__procedures'") is DBNull) return null;
            args.Add(new KeyValuePair<string, object>("$n", procName));
            return Scalar("SELECT body FROM main.__procedures WHERE name = $n") as string;
        }

        /// <summary>EXEC of a procedure that a script created: parameters by name or position, OUTPUT ones copied back.</summary>
        Flow Call(ExecutableProcedureReference p)
        {
            string pn = p.ProcedureReference.ProcedureReference?.Name.BaseIdentifier.Value;
            var body = Proc(pn) ?? throw new TsqlException(2812, $"Could not find stored procedure '{pn}'.");
            var script = (TSqlScript)new TSql160Parser(false).Parse(new StringReader(body), out _);
            var cp = script.Batches[0].Statements.OfType<ProcedureStatementBody>().First();
            var inner = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
            var outputs = new List<(string, string)>();
            for (int i = 0; i < cp.Parameters.Count; i++)
            {
                var decl = cp.Parameters[i];
                string pname = decl.VariableName.Value;
                var arg = p.Parameters.FirstOrDefault(x => x.Variable?.Name.Equals(pname, StringComparison.OrdinalIgnoreCase) == true)
                    ?? (i < p.Parameters.Count && p.Parameters[i].Variable == null ? p.Parameters[i] : null);
                var t = TypeOf(decl.DataType, true);
                var value = arg != null && !(arg.ParameterValue is DefaultLiteral) ? Eval(arg.ParameterValue) : decl.Value != null ? Eval(decl.Value) : DBNull.Value;
                inner[pname] = new Var { T = t, V = Ty.To(value, t) };
                if (arg != null && arg.IsOutput && arg.ParameterValue is VariableReference vr) outputs.Add((pname, vr.Name));
            }
            var (outer, outerText, outerNoCount) = (vars, text, noCount);
            (vars, text) = (inner, body);
            try { Run(cp.StatementList.Statements); }
            finally { (vars, text, noCount) = (outer, outerText, outerNoCount); }
            foreach (var (from, to) in outputs) { var v = GetVar(to); v.V = Ty.To(inner[from].V, v.T); }
            return Flow.Next;
        }

        // ---- SQLite access ----

        internal void Exec(string sql) => NonQuery(sql);

        SqliteCommand Cmd(string sql)
        {
            var c = cn.CreateCommand();
            c.CommandText = sql;
            foreach (var a in args) c.Parameters.AddWithValue(a.Key, a.Value);
            return c;
        }

        T Sqlite<T>(Func<T> f)
        {
            try { Ty.LastFunctionError = null; return f(); }
            catch (SqliteException e) { throw Map(e); }
        }

        long NonQuery(string sql) => Sqlite(() => { using (var c = Cmd(sql)) return (long)c.ExecuteNonQuery(); });
        object Scalar(string sql) => Sqlite(() => { using (var c = Cmd(sql)) return c.ExecuteScalar() ?? DBNull.Value; });

        List<object[]> Rows(string sql, out string[] names)
        {
            string[] n = null;
            var rows = Sqlite(() =>
            {
                using (var c = Cmd(sql))
                using (var r = c.ExecuteReader())
                {
                    n = Enumerable.Range(0, r.FieldCount).Select(r.GetName).ToArray();
                    var list = new List<object[]>();
                    while (r.Read())
                    {
                        var row = new object[r.FieldCount];
                        r.GetValues(row);
                        list.Add(row);
                    }
                    return list;
                }
            });
            names = n;
            return rows;
        }

        /// <summary>Runs several SQLite commands as one statement: all or nothing.</summary>
        void Atomic(Action a)
        {
            Exec("SAVEPOINT stmt");
            try { a(); }
            catch { Exec("ROLLBACK TO stmt"); Exec("RELEASE stmt"); throw; }
            Exec("RELEASE stmt");
        }

        TsqlException Map(SqliteException e)
        {
            var m = Regex.Match(e.Message, @"^SQLite Error \d+: '(.*)'\.?$", RegexOptions.Singleline);
            string msg = m.Success ? m.Groups[1].Value : e.Message;
            if (Ty.LastFunctionError != null && msg.Contains(Ty.LastFunctionError.Message)) return Ty.LastFunctionError;
            Match x;
            if ((x = Regex.Match(msg, @"^no such table: (?:\w+\.)?(.+)$")).Success) return Invalid(x.Groups[1].Value);
            if ((x = Regex.Match(msg, @"^no such column: (?:.*\.)?(.+)$")).Success) return new TsqlException(207, $"Invalid column name '{x.Groups[1].Value}'.");
            if ((x = Regex.Match(msg, @"^ambiguous column name: (?:.*\.)?(.+)$")).Success) return new TsqlException(209, $"Ambiguous column name '{x.Groups[1].Value}'.");
            if ((x = Regex.Match(msg, @"^UNIQUE constraint failed: ([^.]+)\.")).Success)
                return new TsqlException(2627, $"Violation of PRIMARY KEY constraint 'PK_{x.Groups[1].Value}'. Cannot insert duplicate key in object 'dbo.{x.Groups[1].Value}'.", 14);
            if ((x = Regex.Match(msg, @"^NOT NULL constraint failed: ([^.]+)\.(.+)$")).Success)
                return new TsqlException(515, $"Cannot insert the value NULL into column '{x.Groups[2].Value}', table '{name}.dbo.{x.Groups[1].Value}'; column does not allow nulls. INSERT fails.");
            if ((x = Regex.Match(msg, @"^duplicate column name: (.+)$")).Success)
                return new TsqlException(2705, $"Column names in each table must be unique. Column name '{x.Groups[1].Value}' is specified more than once.");
            if ((x = Regex.Match(msg, @"^table (.+) already exists$")).Success)
                return new TsqlException(2714, $"There is already an object named '{x.Groups[1].Value.Trim('"')}' in the database.");
            if ((x = Regex.Match(msg, @"near ""(.*)"": syntax error")).Success) return new TsqlException(102, $"Incorrect syntax near '{x.Groups[1].Value}'.", 15);
            if (e.SqliteErrorCode == 5 || e.SqliteErrorCode == 6) return new TsqlException(1222, "Lock request time out period exceeded.");
            return new TsqlException(50000, msg);
        }

        static TsqlException Invalid(string obj) => new TsqlException(208, $"Invalid object name '{obj}'.");
    }
}
