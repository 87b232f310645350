/*
 * ERP database stand-in: the seam between the TDS front end (Tds*.cs) and the T-SQL engine
 * (Engine*.cs). The front end decodes requests and encodes these results as TDS tokens.
 */
using System;
using System.Collections.Generic;

namespace SqlServerStandIn
{
    /// <summary>SQL Server column types the stand-in reports in COLMETADATA.</summary>
    public enum SqlType { Int, BigInt, Bit, Decimal, Float, DateTime, NVarChar, VarChar, UniqueIdentifier, VarBinary }  // VarBinary: byte[] (binary, varbinary, image)

    public sealed class Column
    {
        public string Name = "";
        public SqlType Type;
        public int Length = 4000;      // characters, for NVarChar/VarChar
        public byte Precision = 28;    // for Decimal
        public byte Scale = 10;        // for Decimal
    }

    /// <summary>A value of a request parameter (RPC sp_executesql or a procedure), already decoded to a CLR value or DBNull.</summary>
    public sealed class Parameter
    {
        public string Name = "";       // with its leading @
        public SqlType Type;
        public object Value = DBNull.Value;
        public bool Output;            // by-reference (OUTPUT): its final value goes back in a RETURNVALUE token
    }

    /// <summary>One item of a batch's reply, in order.</summary>
    public abstract class Result { }
    public sealed class ResultSet : Result
    {
        public List<Column> Columns = new List<Column>();
        public List<object[]> Rows = new List<object[]>();   // CLR values (int, long, decimal, double, bool, DateTime, string, Guid) or DBNull
    }
    /// <summary>A statement that changed rows (INSERT/UPDATE/DELETE): DONE with its count.</summary>
    public sealed class RowCount : Result { public long Count; }
    /// <summary>A failing statement: an ERROR token; the batch stops after it.</summary>
    public sealed class SqlError : Result { public int Number = 50000; public byte Class = 16; public string Message = ""; }

    public interface ISession : IDisposable
    {
        string Database { get; }
        bool InTransaction { get; }
        List<Result> Execute(string sql, IList<Parameter> parameters);
        void Begin();
        void Commit();
        void Rollback();
    }

    public interface IEngine
    {
        /// <summary>Opens a session on a database; null when the database does not exist.</summary>
        ISession Open(string database);
    }
}
