/*
 * Applies a one-time data update to a database, gated by a stored version number. GameUpdates
 * reads the version and passes it to Update1. When the version is below 1, Update1 loads a text
 * resource, splits it on '#', and builds insert statements for table A from the first section and
 * update statements for table B from the second. It then runs them in one batch and records
 * version 1.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class GameUpdate
{
    public static void GameUpdates()
    {
        int version = StaticValues.GetVersion();
        Update1(version);
    }
    private static void Update1(int version)
    {
        if (version < 1)
        {
            ArrayList queries = new ArrayList();
            string[] datas = ReadUpdateFromFile("Daldeza1");
            CreateInsertQueries("A", datas[0], ref queries);
            CreateUpdateQueries("B", datas[1], ref queries);
            ExecDbQuery.ExecuteServerQueries(queries);
            // Recording the version after the queries are handed off makes later calls skip this
            // block.
            StaticValues.SetVersion(1);
        }
    }
    private static string[] ReadUpdateFromFile(string fileName)
    {
        var updateFile = Resources.Load<TextAsset>("TextFiles/" + fileName);
        var updateStr = updateFile.text;
        // Update1 indexes sections 0 and 1, so the resource needs at least one '#'.
        return updateStr.Split('#');
    }
    private static void CreateInsertQueries(string tableName, string data, ref ArrayList queries)
    {
        if (!string.IsNullOrEmpty(data.Trim()))
        {
            var rows = data.Split('*');
            if (rows != null && rows.Length > 0)
            {
                foreach (var row in rows)
                {
                    if (!string.IsNullOrEmpty(row.Trim()))
                    {
                        // The row text goes inside Values(...) unchanged, so each '*'-separated
                        // row must already be a complete value list.
                        string query = "Insert into " + tableName + " Values (" + row + ")";
                        queries.Add(query);
                    }
                }
            }
        }
    }
    private static void CreateUpdateQueries(string tableName, string data, ref ArrayList queries)
    {
        if (!string.IsNullOrEmpty(data.Trim()))
        {
            var rows = data.Split('*');
            foreach (var row in rows)
            {
                if (!string.IsNullOrEmpty(row.Trim()))
                {
                    var columns = row.Split(',');
                    string aColumn = string.Empty;
                    StringBuilder sb = new StringBuilder(string.Empty);
                    sb.Append("Update " + tableName + " Set ");
                    for (int i = 0; i < columns.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(columns[i].Trim()))
                        {
                            // A column's position gives its name, so position 1 is always "a", the
                            // key used in the Where clause rather than in Set.
                            var columnName = GetColumnName(i + 1);
                            if (columnName.Equals("a"))
                            {
                                aColumn = columns[i];
                            }
                            else
                            {
                                sb.Append(columnName + "=" + columns[i] + ", ");
                            }
                        }
                    }
                    if (sb.Length > 0)
                    {
                        // Deletes the comma of the last ", ", leaving one space before Where.
                        sb = sb.Remove(sb.Length - 2, 1);
                    }
                    sb.Append("Where a=" + aColumn);
                    queries.Add(sb.ToString());
                }
            }
        }
    }
    private static string GetColumnName(int index)
    {
        // Position becomes a letter plus a cycle suffix: 1 gives "a", 26 gives "z", 27 gives "a1",
        // 53 gives "a2".
        return (((char)(97 + ((index - 1) % 26))).ToString() + ((index > 26) ? ((index - 1) / 26).ToString() : string.Empty));
    }
}
