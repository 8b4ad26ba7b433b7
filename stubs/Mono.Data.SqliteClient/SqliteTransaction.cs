// Stand-in for Mono.Data.SqliteClient.SqliteTransaction.
// This is a stand-in: it hands on to a Microsoft.Data.Sqlite transaction.
using System;
using System.Data;
using MS = Microsoft.Data.Sqlite;

namespace Mono.Data.SqliteClient
{
    /// <summary>
    /// Wraps a Microsoft.Data.Sqlite transaction. Commit, Rollback and Dispose each pass the call
    /// on, then clear the connection's ActiveTransaction if it still refers to this transaction.
    /// </summary>
    public class SqliteTransaction : IDbTransaction
    {
        private SqliteConnection connection;
        private MS.SqliteTransaction inner;

        internal SqliteTransaction(SqliteConnection connection, MS.SqliteTransaction inner)
        {
            this.connection = connection;
            this.inner = inner;
        }

        internal MS.SqliteTransaction Inner
        {
            get { return inner; }
        }

        public IDbConnection Connection
        {
            get { return connection; }
        }

        public IsolationLevel IsolationLevel
        {
            get { return inner.IsolationLevel; }
        }

        public void Commit()
        {
            SqliteErrors.Run(() => inner.Commit());
            End();
        }

        public void Rollback()
        {
            SqliteErrors.Run(() => inner.Rollback());
            End();
        }

        public void Dispose()
        {
            // Like a database transaction left open, disposing rolls back what was not committed.
            inner.Dispose();
            End();
        }

        private void End()
        {
            if (connection != null && connection.ActiveTransaction == this)
            {
                connection.ActiveTransaction = null;
            }
        }
    }
}
