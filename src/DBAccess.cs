/*
 * Wraps one SQLite connection to a file in the persistent data path, opened by the constructor and
 * reused. Each query method calls Connect again when the connection is null. The last command and
 * reader are kept in fields, and Close releases them.
 */
using Mono.Data.SqliteClient;
using System.Collections;
using System.Data;
using System.IO;
using UnityEngine;

public class DBAccess
{
    private IDbConnection connection;
    private IDbCommand cmd;
    private IDataReader dataReader;
    private IDbTransaction transaction;
    string path = string.Empty;

    public DBAccess()
    {
        Connect();
    }

    public void Connect()
    {
        Debug.Log("some one try connecting");
        path = Application.persistentDataPath + "/" + "torberix.jam";
        // If the file is missing or under 200000 bytes, the method returns without opening
        // anything and leaves the connection null.
        if (!File.Exists(path) || new FileInfo(path).Length < 200000)
        {
            Debug.Log("connecting not allowed");
            return;
        }
        path = "URI=file:" + path;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = "URI=file:" + Application.persistentDataPath + "/" + "torberix.jam";
        }

        connection = new SqliteConnection(path);
        connection.Open();



    }

    /// <summary>
    /// Each result row becomes an ArrayList of column values in column order, collected into an
    /// outer ArrayList. No rows gives an empty list, and needReturn false returns null. The reader
    /// is closed on both paths before returning.
    /// </summary>
    public ArrayList ExecQuery(string query, bool needReturn)
    {

        if (connection == null)
            Connect();
        cmd = connection.CreateCommand();
        cmd.CommandText = query;
        dataReader = cmd.ExecuteReader();
        if (needReturn)
        {
            ArrayList rows = new ArrayList();

            while (dataReader.Read())
            {
                ArrayList list = new ArrayList();
                for (int i = 0; i < dataReader.FieldCount; i++)
                {
                    list.Add(dataReader.GetValue(i));
                }
                rows.Add(list);
            }
            dataReader.Close();
            return rows;
        }
        dataReader.Close();
        return null;
    }

    /// <summary>
    /// Returns the first column of the first row, parsed as an int. Callers use it for count(...)
    /// and max(...) selects rather than for statements without a result.
    /// </summary>
    public int ExecuteNonQuery(string query)
    {
        if (connection == null)
            Connect();
        cmd = connection.CreateCommand();
        cmd.CommandText = query;
        return int.Parse(cmd.ExecuteScalar().ToString());
    }

    public void ExecuteBatchRequest(ArrayList queries)
    {
    }

    /// <summary>
    /// Runs every query string in one transaction and commits once at the end. A
    /// SqliteBusyException rolls back and is rethrown; any other exception propagates, and the
    /// using block disposes the uncommitted transaction.
    /// </summary>
    public void Transaction(ArrayList queries)
    {
        if (connection == null)
            Connect();
        using (SqliteTransaction trans = (SqliteTransaction)connection.BeginTransaction())
        {
            try
            {
                foreach (object o in queries)
                {
                    using (SqliteCommand cmd = new SqliteCommand(o.ToString(), (SqliteConnection)connection, trans))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }

                trans.Commit();
            }
            catch (SqliteBusyException)
            {
                trans.Rollback();
                throw;
            }
        }
    }

    /// <summary>
    /// Clearing both fields makes the next query call reconnect through Connect.
    /// </summary>
    public void Close()
    {
        if (dataReader != null)
        {
            dataReader.Dispose();
            dataReader.Close();
        }

        if (connection != null)
        {
            connection.Dispose();
            connection.Close();
        }
        dataReader = null;
        connection = null;
    }
}
