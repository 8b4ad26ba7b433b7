// Stand-in for Mono.Data.SqliteClient.SqliteBusyException.
// This is a stand-in: it is thrown when Microsoft.Data.Sqlite reports the database busy or locked.
using System;
using System.Data.Common;
using MS = Microsoft.Data.Sqlite;

namespace Mono.Data.SqliteClient
{
    public class SqliteBusyException : DbException
    {
        public SqliteBusyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    // Runs a Microsoft.Data.Sqlite call and turns its busy/locked errors into SqliteBusyException.
    internal static class SqliteErrors
    {
        private const int SQLITE_BUSY = 5;
        private const int SQLITE_LOCKED = 6;

        internal static void Run(Action action)
        {
            Run<object>(() => { action(); return null; });
        }

        internal static T Run<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (MS.SqliteException e)
            {
                int primary = e.SqliteErrorCode & 0xFF;
                if (primary == SQLITE_BUSY || primary == SQLITE_LOCKED)
                {
                    throw new SqliteBusyException(e.Message, e);
                }
                throw;
            }
        }
    }
}
