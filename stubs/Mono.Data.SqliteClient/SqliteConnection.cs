// Stand-in for Mono.Data.SqliteClient.SqliteConnection (the SQLite client Unity games ship with).
// This is a stand-in: it hands on to a Microsoft.Data.Sqlite connection on the same file.
using System;
using System.Data;
using MS = Microsoft.Data.Sqlite;

namespace Mono.Data.SqliteClient
{
    public class SqliteConnection : IDbConnection
    {
        private string connectionString;
        private MS.SqliteConnection inner;

        public SqliteConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        // The Microsoft.Data.Sqlite connection behind this one.
        internal MS.SqliteConnection Inner
        {
            get { return inner; }
        }

        // The transaction begun on this connection and not yet ended.
        internal SqliteTransaction ActiveTransaction { get; set; }

        public string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }

        public int ConnectionTimeout
        {
            get { return inner != null ? inner.ConnectionTimeout : 30; }
        }

        public string Database
        {
            get { return inner != null ? inner.Database : "main"; }
        }

        public ConnectionState State
        {
            get { return inner != null ? inner.State : ConnectionState.Closed; }
        }

        public void Open()
        {
            if (inner == null)
            {
                // No pooling: a closed connection lets go of its file, so the game can swap the file.
                var builder = new MS.SqliteConnectionStringBuilder();
                builder.DataSource = ParseDataSource(connectionString);
                builder.Pooling = false;
                inner = new MS.SqliteConnection(builder.ToString());
            }
            if (inner.State != ConnectionState.Open)
            {
                SqliteErrors.Run(() => inner.Open());
            }
        }

        public void Close()
        {
            if (inner != null)
            {
                inner.Close();
            }
            ActiveTransaction = null;
        }

        public void Dispose()
        {
            if (inner != null)
            {
                inner.Dispose();
                inner = null;
            }
            ActiveTransaction = null;
        }

        public IDbCommand CreateCommand()
        {
            return new SqliteCommand(null, this, null);
        }

        public IDbTransaction BeginTransaction()
        {
            return BeginTransaction(IsolationLevel.Serializable);
        }

        public IDbTransaction BeginTransaction(IsolationLevel il)
        {
            if (inner == null || inner.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("The connection is not open.");
            }
            MS.SqliteTransaction tr = SqliteErrors.Run(() => inner.BeginTransaction(il));
            ActiveTransaction = new SqliteTransaction(this, tr);
            return ActiveTransaction;
        }

        public void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("SqliteConnection.ChangeDatabase");
        }

        // "URI=file:<path>" (the only form the game sends) -> <path>; the path is relative to the
        // current directory.
        private static string ParseDataSource(string cs)
        {
            return cs.Substring("URI=file:".Length);
        }
    }
}
