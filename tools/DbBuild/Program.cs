// Builds the game's SQLite database from its seed: plain SQL in which {text} stands for the
// quoted Security.Encrypt(text), run on a new file with a large page size, so the file passes the
// game's 200000-byte check.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: DbBuild <seed.sql> <database>");
            return 2;
        }
        string sql = Regex.Replace(File.ReadAllText(args[0]), @"\{([^{}]*)\}",
            m => "'" + Security.Encrypt(m.Groups[1].Value).Replace("'", "''") + "'");
        string temp = args[1] + ".tmp";
        File.Delete(temp);
        using (var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = temp, Pooling = false }.ToString()))
        {
            connection.Open();
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = "PRAGMA page_size = 65536;\n" + sql;
                command.ExecuteNonQuery();
            }
        }
        File.Move(temp, args[1], true);
        return 0;
    }
}
