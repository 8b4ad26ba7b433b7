// Stand-in for Mono.Data.SqliteClient.SqliteCommand.
// This is a stand-in: it hands on to a Microsoft.Data.Sqlite command. Readers it returns hold
// their rows in memory (the underlying reader is read through and closed at once), so the game can
// leave a reader open and run other commands and transactions on the same connection. INTEGER
// values come back as boxed Int32 (Int64 only when they do not fit), text as string.
using System;
using System.Data;
using MS = Microsoft.Data.Sqlite;

namespace Mono.Data.SqliteClient
{
    public class SqliteCommand : IDbCommand
    {
        private MS.SqliteCommand inner = new MS.SqliteCommand();
        private SqliteConnection connection;
        private SqliteTransaction transaction;

        public SqliteCommand(string sqlText, SqliteConnection dbConn, SqliteTransaction trans)
        {
            CommandText = sqlText;
            connection = dbConn;
            transaction = trans;
        }

        public string CommandText { get; set; }

        public int CommandTimeout
        {
            get { return inner.CommandTimeout; }
            set { inner.CommandTimeout = value; }
        }

        public CommandType CommandType
        {
            get { return inner.CommandType; }
            set { inner.CommandType = value; }
        }

        public IDbConnection Connection
        {
            get { return connection; }
            set { connection = (SqliteConnection)value; }
        }

        public IDbTransaction Transaction
        {
            get { return transaction; }
            set { transaction = (SqliteTransaction)value; }
        }

        public IDataParameterCollection Parameters
        {
            get { return inner.Parameters; }
        }

        public UpdateRowSource UpdatedRowSource
        {
            get { return inner.UpdatedRowSource; }
            set { inner.UpdatedRowSource = value; }
        }

        public IDbDataParameter CreateParameter()
        {
            return inner.CreateParameter();
        }

        public void Cancel()
        {
        }

        public void Prepare()
        {
        }

        public int ExecuteNonQuery()
        {
            Bind();
            return SqliteErrors.Run(() => inner.ExecuteNonQuery());
        }

        public object ExecuteScalar()
        {
            Bind();
            return ToGameValue(SqliteErrors.Run(() => inner.ExecuteScalar()));
        }

        public IDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            Bind();
            DataSet results = SqliteErrors.Run(() => ReadAll());
            return results.CreateDataReader();
        }

        public void Dispose()
        {
            inner.Dispose();
        }

        // Points the Microsoft.Data.Sqlite command at this command's connection, transaction and text.
        // A command run while its connection has a transaction open joins that transaction.
        private void Bind()
        {
            if (connection == null || connection.Inner == null)
            {
                throw new InvalidOperationException("The command has no open connection.");
            }
            SqliteTransaction tr = connection.ActiveTransaction;
            inner.Connection = connection.Inner;
            inner.Transaction = tr != null ? tr.Inner : null;
            inner.CommandText = CommandText;
        }

        // Runs every statement of the text and keeps each result set as a table.
        private DataSet ReadAll()
        {
            var set = new DataSet();
            set.EnforceConstraints = false;
            using (MS.SqliteDataReader reader = inner.ExecuteReader())
            {
                do
                {
                    var table = new DataTable();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        table.Columns.Add(reader.GetName(i), typeof(object));
                    }
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                        {
                            row[i] = ToGameValue(reader.GetValue(i));
                        }
                        table.Rows.Add(row);
                    }
                    set.Tables.Add(table);
                }
                while (reader.NextResult());
            }
            return set;
        }

        private static object ToGameValue(object value)
        {
            if (value is long)
            {
                long l = (long)value;
                if (l >= int.MinValue && l <= int.MaxValue)
                {
                    return (int)l;
                }
            }
            return value;
        }
    }
}
