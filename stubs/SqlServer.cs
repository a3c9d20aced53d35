// Stand-in for the trading server's SQL Server: a DbProviderFactory that hands the SQL to SQLite
// (Mono.Data.Sqlite), rewriting only the T-SQL forms the project's SQL uses. The server's functions
// dbo.[Name] () answer from the table StubSwitch (Name, Value); a name with no row answers false.
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Stubs
{
    public class SqlServer : DbProviderFactory
    {
        public static readonly SqlServer Instance = new SqlServer();

        static readonly string[,] Forms =
        {
            { @"\bgetdate\(\)", "datetime('now','localtime')" },
            { @"\bisnull\(", "ifnull(" },
            { @"@@IDENTITY", "last_insert_rowid()" },
            { @"\bint\s+identity\(1,\s*1\)", "integer" },
            { @"\bdbo\.\[?(\w+)\]?\s*\(\)", "(select ifnull(max(Value),0) from StubSwitch where Name='$1')" },
        };

        public override DbConnection CreateConnection() { return new SqliteConnection(); }
        public override DbCommand CreateCommand() { return new Command(); }
        public override DbParameter CreateParameter() { return new SqliteParameter(); }
        public override DbDataAdapter CreateDataAdapter() { return new Adapter(); }

        public static string Rewrite(string sql)
        {
            // Only the first TOP becomes a LIMIT, appended to the end of the whole statement,
            // unlike SQL Server, where each TOP limits its own query.
            Match top = Regex.Match(sql, @"\btop\s+\(?(@?\w+)\)?", RegexOptions.IgnoreCase);
            if (top.Success)
                sql = sql.Remove(top.Index, top.Length) + " limit " + top.Groups[1].Value;
            for (int i = 0; i < Forms.GetLength(0); i++)
                sql = Regex.Replace(sql, Forms[i, 0], Forms[i, 1], RegexOptions.IgnoreCase);
            return sql;
        }

        // makes the database file from the schema, with the switch table
        public static void Create(string file, string schema)
        {
            SqliteConnection.CreateFile(file);
            using (var conn = new SqliteConnection("Data Source=" + file))
            using (var cmd = new Command { CommandText = File.ReadAllText(schema) + ";create table StubSwitch (Name varchar(50), Value int)" })
            {
                conn.Open();
                cmd.Connection = conn;
                cmd.ExecuteNonQuery();
            }
        }

        class Adapter : DbDataAdapter { }

        class Command : DbCommand
        {
            readonly SqliteCommand inner = new SqliteCommand();

            public override string CommandText { get { return inner.CommandText; } set { inner.CommandText = Rewrite(value); } }
            /// <summary>
            /// A timeout set here never reaches the SQLite command, unlike SqlCommand, which
            /// applies it.
            /// </summary>
            public override int CommandTimeout { get; set; }
            public override CommandType CommandType { get; set; }
            public override bool DesignTimeVisible { get; set; }
            public override UpdateRowSource UpdatedRowSource { get; set; }
            protected override DbConnection DbConnection { get { return inner.Connection; } set { inner.Connection = (SqliteConnection)value; } }
            protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }
            /// <summary>
            /// The transaction is kept but not passed on, so commands run outside it, unlike
            /// SqlCommand.
            /// </summary>
            protected override DbTransaction DbTransaction { get; set; }
            public override void Cancel() { inner.Cancel(); }
            public override void Prepare() { }
            protected override DbParameter CreateDbParameter() { return inner.CreateParameter(); }
            protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return inner.ExecuteReader(behavior); }
            public override int ExecuteNonQuery() { return inner.ExecuteNonQuery(); }
            public override object ExecuteScalar() { return inner.ExecuteScalar(); }
            protected override void Dispose(bool disposing) { inner.Dispose(); base.Dispose(disposing); }
        }
    }
}
