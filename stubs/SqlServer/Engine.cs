/*
 * ERP database stand-in: the T-SQL engine. One SQLite file per database; each batch is parsed with ScriptDom,
 * control flow (variables, IF, procedures) runs here and each data statement runs on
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
                    // Readers here see the last committed data without waiting on another
                    // session's open write, while SQL Server under its default locking READ
                    // COMMITTED makes them wait.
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
        sealed class Var { public Column T; public object V = DBNull.Value; }

        readonly SqliteConnection cn;
        readonly string name;
        bool tran;
        string text = "";                      // the SQL being run, for the text of CREATE PROCEDURE
        Dictionary<string, Var> vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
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
        public bool InTransaction => tran;

        // the front end's transaction requests
        public void Begin() { lock (this) if (!tran) { tran = true; Exec("BEGIN IMMEDIATE"); } }
        public void Commit() { lock (this) if (tran) { tran = false; Exec("COMMIT"); } }
        public void Rollback() { lock (this) if (tran) { tran = false; Exec("ROLLBACK"); } }

        public void Dispose()
        {
            if (tran) { tran = false; try { Exec("ROLLBACK"); } catch (TsqlException) { } }
            cn.Dispose();
        }

        public List<Result> Execute(string sql, IList<Parameter> parameters)
        {
            lock (this)
            {
                results = new List<Result>();
                text = sql;
                var script = (TSqlScript)new TSql160Parser(false).Parse(new StringReader(sql), out var errors);
                if (errors.Count > 0)
                {
                    // Every parse error becomes 102 here, where SQL Server has a number for each
                    // kind of syntax error.
                    results.Add(new SqlError { Number = 102, Class = 15, Message = errors[0].Message });
                    return results;
                }
                // ScriptDom splits the text at GO lines, so GO works here, while SQL Server, which
                // leaves GO to client tools, answers it with a syntax error.
                foreach (var batch in script.Batches)
                {
                    vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
                    foreach (var p in parameters ?? new Parameter[0])
                        vars[p.Name] = new Var { T = Ty.Of(p.Type), V = Ty.Bind(p.Value) };
                    try
                    {
                        Run(batch.Statements);
                    }
                    catch (Exception e)
                    {
                        var t = e as TsqlException;
                        results.Add(new SqlError { Number = t?.Number ?? 50000, Class = t?.Class ?? 16, Message = e.Message });
                        // Any error ends the whole request here; SQL Server goes on after a
                        // statement-ending error such as a duplicate key, unless XACT_ABORT is on.
                        break;
                    }
                }
                // the final values of the request's parameters, for the front end's output parameters
                foreach (var p in parameters ?? new Parameter[0])
                    if (vars.TryGetValue(p.Name, out var v))
                        try { p.Value = Ty.Clr(v.V, Ty.Result(v.T, p.Name)); } catch (Exception e) when (e is TsqlException || e is FormatException || e is OverflowException) { }
                return results;
            }
        }

        void Run(IList<TSqlStatement> statements)
        {
            foreach (var st in statements) Exec(st);
        }

        void Exec(TSqlStatement st)
        {
            switch (st)
            {
                case BeginEndBlockStatement b: Run(b.StatementList.Statements); break;
                case IfStatement i:
                    if (Cond(i.Predicate)) Exec(i.ThenStatement);
                    else if (i.ElseStatement != null) Exec(i.ElseStatement);
                    break;
                case DeclareVariableStatement d:
                    foreach (var el in d.Declarations)
                    {
                        if (!vars.TryGetValue(el.VariableName.Value, out var v))
                            vars[el.VariableName.Value] = v = new Var { T = TypeOf(el.DataType, true) };
                        if (el.Value != null) v.V = Ty.To(Eval(el.Value), v.T);
                    }
                    break;
                case SetVariableStatement s:
                    {
                        var v = GetVar(s.Variable.Name);
                        v.V = Ty.To(Eval(s.Expression), v.T);
                        break;
                    }
                case SelectStatement s: Select(s); break;
                case InsertStatement s: Insert(s); break;
                case UpdateStatement s: Update(s); break;
                case DeleteStatement s: Delete(s); break;
                case CreateTableStatement c:
                    {
                        var (sch, tbl) = TableName(c.SchemaObjectName);
                        CreateTable(tbl, sch, c.Definition);
                        break;
                    }
                case DropTableStatement d:
                    foreach (var o in d.Objects)
                    {
                        var (sch, tbl) = TableName(o);
                        // IF EXISTS is not read, so a missing table still raises 3701, where SQL
                        // Server does nothing.
                        if (Table(sch, tbl) != null) Exec($"DROP TABLE {Qi(sch)}.{Qi(tbl)}");
                        else throw new TsqlException(3701, $"Cannot drop the table '{tbl}', because it does not exist or you do not have permission.");
                    }
                    break;
                case AlterTableAddTableElementStatement a: AlterAdd(a); break;
                case ExecuteStatement e when e.ExecuteSpecification.ExecutableEntity is ExecutableProcedureReference p: Call(p); break;
                case CreateProcedureStatement cp:
                    {
                        string pn = cp.ProcedureReference.Name.BaseIdentifier.Value;
                        Exec("CREATE TABLE IF NOT EXISTS main.__procedures (name TEXT PRIMARY KEY COLLATE NOCASE, body TEXT)");
                        if (Proc(pn) != null) throw new TsqlException(2714, $"There is already an object named '{pn}' in the database.");
                        Fresh();
                        args.Add(new KeyValuePair<string, object>("$n", pn));
                        args.Add(new KeyValuePair<string, object>("$b", text.Substring(cp.StartOffset, cp.FragmentLength)));
                        NonQuery("INSERT INTO main.__procedures (name, body) VALUES ($n, $b)");
                        break;
                    }
                case SetTransactionIsolationLevelStatement _:
                    break;
                default:
                    // WHILE, PRINT, RETURN, ALTER PROCEDURE and a T-SQL BEGIN TRANSACTION all land
                    // here and fail, though SQL Server runs them.
                    throw new TsqlException(40000, $"The database stand-in does not run {st.GetType().Name} statements.");
            }
        }

        Var GetVar(string n) => vars.TryGetValue(n, out var v) ? v : throw new TsqlException(137, $"Must declare the scalar variable \"{n}\".");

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

        string Proc(string procName)
        {
            Fresh();
            if (Scalar("SELECT name FROM main.sqlite_master WHERE name = '__procedures'") is DBNull) return null;
            args.Add(new KeyValuePair<string, object>("$n", procName));
            return Scalar("SELECT body FROM main.__procedures WHERE name = $n") as string;
        }

        /// <summary>EXEC of a procedure that a script created: parameters by name or position, OUTPUT ones copied back.</summary>
        void Call(ExecutableProcedureReference p)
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
                // An argument neither passed nor defaulted becomes NULL, and extra arguments are
                // ignored; SQL Server raises 201 or 8144 for these.
                var value = arg != null ? Eval(arg.ParameterValue) : decl.Value != null ? Eval(decl.Value) : DBNull.Value;
                inner[pname] = new Var { T = t, V = Ty.To(value, t) };
                if (arg != null && arg.IsOutput && arg.ParameterValue is VariableReference vr) outputs.Add((pname, vr.Name));
            }
            var (outer, outerText) = (vars, text);
            (vars, text) = (inner, body);
            // Temporary tables created inside the procedure outlive it here, while SQL Server
            // drops them when the procedure ends.
            try { Run(cp.StatementList.Statements); }
            finally { (vars, text) = (outer, outerText); }
            foreach (var (from, to) in outputs) { var v = GetVar(to); v.V = Ty.To(inner[from].V, v.T); }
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

        List<object[]> Rows(string sql) => Sqlite(() =>
        {
            using (var c = Cmd(sql))
            using (var r = c.ExecuteReader())
            {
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
            // After the 30-second wait a busy database becomes 1222; SQL Server by default waits
            // without limit (LOCK_TIMEOUT -1).
            if (e.SqliteErrorCode == 5 || e.SqliteErrorCode == 6) return new TsqlException(1222, "Lock request time out period exceeded.");
            return new TsqlException(50000, msg);
        }

        static TsqlException Invalid(string obj) => new TsqlException(208, $"Invalid object name '{obj}'.");
    }
}
