/*
 * A static data layer over one shared DBAccess. It builds SQL strings for tables with one-letter
 * names and columns to read and write settings, car, upgrade, customisation and mission data.
 * Stored keys and values are encoded with Security. Encrypt wraps each result in 8 random
 * characters on both sides, so the same text never encodes the same way twice. Lookups therefore
 * compare SUBSTR(column, 9, n) against the middle part, often together with the column's total
 * length. Init must run before any other method, and quoted text goes through Literal.
 */
using UnityEngine;
using System.Collections;
using Mono.Data.SqliteClient;

public static class ExecDbQuery
{
    /// <summary>
    /// Stays null until Init runs, and every query method dereferences it.
    /// </summary>
    public static DBAccess dbAccess;

    public static void Init()
    {
        dbAccess = new DBAccess();
    }

    #region static values

    public static ArrayList LoadStaticValuesData()
    {
        // Returns every row of G as [b, c], both still encoded, so callers must decode them.
        string query = "select b, c from G";
        return dbAccess.ExecQuery(query, true);
    }

    public static void UpdateData2(string key, string value)
    {
        InsertOrUpdateStaticValues(key, value);
    }

    /// <summary>
    /// All statements, for example those built by CreateUpdateRequest, succeed or roll back
    /// together.
    /// </summary>
    public static void BatchUpdateData(ArrayList queries)
    {
        dbAccess.Transaction(queries);
    }

    /// <summary>
    /// Only builds the statement; it is not run here. For key "a7", encKey has length 18, so the
    /// statement compares SUBSTR(b,9,2) with the 2-character middle and requires LENGTH(b)=18. SQL
    /// SUBSTR counts from 1, so position 9 is the same as C# index 8.
    /// </summary>
    public static string CreateUpdateRequest(string key, string value)
    {
        string encValue = Security.Encrypt(value);
        string encKey = Security.Encrypt(key);
        string trutedKey = encKey.Substring(8, encKey.Length - 16);
        string request = "update G set c='" + Literal(encValue) + "' where SUBSTR(b,9," + (encKey.Length - 16) + ")='" + Literal(trutedKey) + "' and LENGTH(b)=" + encKey.Length;
        return request;
    }

    /// <summary>
    /// The version lives under key "a7" in G. A missing key yields "0", which parses to 0.
    /// </summary>
    public static int GetVersion()
    {
        return int.Parse(GetString("G", "a7", "0"));
    }
    public static void SetVersion(int version)
    {
        UpdateData2("a7", version.ToString());
    }

    #endregion
    #region car
    /// <summary>
    /// Works with any table that has b and c columns. The table name is inserted as given. It
    /// returns the decoded c of the first matching row, or defaultValue when no row matches.
    /// </summary>
    public static string GetString(string tableName, string key, string defaultValue)
    {
        string encKey = Security.Encrypt(key);
        string trutedKey = encKey.Substring(8, encKey.Length - 16);
        ArrayList result = dbAccess.ExecQuery("select c from " + tableName + " where SUBSTR(b,9," + (encKey.Length - 16) + ")='" + Literal(trutedKey) + "' and LENGTH(b)=" + encKey.Length, true);
        if (result.Count > 0)
        {
            ArrayList res = (ArrayList)result[0];
            return Security.Decrypt((string)res[0]);
        }
        else return defaultValue;
    }
    #endregion
    # region mission
    /// <summary>
    /// H holds mission entries, written through the generic upsert.
    /// </summary>
    public static void InsertOrUpdateMission(string key, string value)
    {
        InsertOrUpdateTableData("H", key, value);
    }
    #endregion
    #region car career
    public static void InsertOrUpdateCareer(string key, string value)
    {
        InsertOrUpdateTableData("I", key, value);
    }

    /// <summary>
    /// Updates c when a row with this key exists, otherwise inserts (b, c) and leaves a to the
    /// table. A key inserted with fresh random padding is still found later, because only the
    /// middle and the length are compared.
    /// </summary>
    private static void InsertOrUpdateTableData(string tableName, string key, string value)
    {
        string encValue = Security.Encrypt(value);
        string encKey = Security.Encrypt(key);
        string trutedKey = encKey.Substring(8, encKey.Length - 16);
        if (dbAccess.ExecQuery("select a from " + tableName + " where SUBSTR(b, 9, " + (encKey.Length - 16) + ")='" + Literal(trutedKey) + "' and LENGTH(b)=" + encKey.Length, true).Count != 0)
        {
            string q = "update " + tableName + " set c='" + Literal(encValue) + "' where SUBSTR(b,9," + (encKey.Length - 16) + ")='" + Literal(trutedKey) + "' and LENGTH(b)=" + encKey.Length;
            dbAccess.ExecQuery(q, false);
        }
        else
        {
            string q = "insert into " + tableName + " (b, c) Values ('" + Literal(encKey) + "', '" + Literal(encValue) + "')";
            dbAccess.ExecQuery(q, false);
        }
    }

    /// <summary>
    /// Same upsert for G, except that the insert supplies a explicitly as max(a) + 1.
    /// </summary>
    private static void InsertOrUpdateStaticValues(string key, string value)
    {
        string encValue = Security.Encrypt(value);
        string encKey = Security.Encrypt(key);
        string trutedKey = encKey.Substring(8, encKey.Length - 16);
        if (dbAccess.ExecQuery("select a from G where SUBSTR(b, 9, " + (encKey.Length - 16) + ")='" + Literal(trutedKey) + "' and LENGTH(b)=" + encKey.Length, true).Count != 0)
        {
            string q = "update G set c='" + Literal(encValue) + "' where SUBSTR(b,9," + (encKey.Length - 16) + ")='" + Literal(trutedKey) + "' and LENGTH(b)=" + encKey.Length;
            dbAccess.ExecQuery(q, false);
        }
        else
        {
            int lastId = GetLastTableId("G");
            string q = "insert into G (a, b, c) Values (" + (lastId + 1) + ", '" + Literal(encKey) + "', '" + Literal(encValue) + "')";
            dbAccess.ExecQuery(q, false);
        }
    }
    #endregion

    #region create and erase database

    /// <summary>
    /// Reads the max(a) scalar through ExecuteNonQuery, which parses it as an int.
    /// </summary>
    private static int GetLastTableId(string tableName)
    {
        string getIdQuery = "select max(a) from " + tableName;
        return dbAccess.ExecuteNonQuery(getIdQuery);
    }

    /// <summary>
    /// Removes every row of H.
    /// </summary>
    public static void EraseMissionData()
    {
        string query = "delete from H";
        dbAccess.ExecQuery(query, false);
    }
    #endregion

    #region load car

    /// <summary>
    /// Sets t to encoded "true" on nextId, then to encoded "false" on previewId. If both ids are
    /// equal, that car ends up with "false".
    /// </summary>
    public static void SelectCar(int previewId, int nextId)// preview car and next car
    {
        string query = "update A set t='" + Security.Encrypt("true") + "' where a=" + nextId.ToString();
        string query2 = "update A set t='" + Security.Encrypt("false") + "' where a=" + previewId.ToString();
        dbAccess.ExecQuery(query, false);
        dbAccess.ExecQuery(query2, false);
    }

    /// <summary>
    /// First writes encoded "false" over t on every row whose t holds encoded "true", then sets t
    /// and s on carId. Rows that stored "True" with a capital letter have a different middle and
    /// are not cleared.
    /// </summary>
    public static void EquipCar(int carId)
    {
        string encTrue = Security.Encrypt("true");
        string encKeyT = encTrue.Substring(8, encTrue.Length - 16);
        string query = "update A set t='" + Security.Encrypt("false") + "' where SUBSTR(t,9," + encKeyT.Length + ")='" + encKeyT + "'";
        dbAccess.ExecQuery(query, false);
        query = "update A set t='" + Security.Encrypt("true") + "',s='" + Security.Encrypt("true") + "' where a=" + carId.ToString();
        dbAccess.ExecQuery(query, false);

    }

    /// <summary>
    /// Ids come back in the order the rows are returned, one per row of A.
    /// </summary>
    public static int[] GetCarListId()
    {
        string query = "select a from A";
        ArrayList result = dbAccess.ExecQuery(query, true);
        int[] list = new int[result.Count];
        int i = 0;
        foreach (ArrayList a in result)
        {
            list[i++] = int.Parse(a[0].ToString());
        }
        return list;
    }
    /// <summary>
    /// Returns the rows of C with this id, with every column.
    /// </summary>
    public static ArrayList GetColorById(int colorId)
    {
        return dbAccess.ExecQuery("select * from C where a=" + colorId.ToString(), true);
    }

    /// <summary>
    /// Returns all colors, sorted ascending by column e.
    /// </summary>
    public static ArrayList GetColorsList()
    {
        string query = "select * from C order by e asc";
        return dbAccess.ExecQuery(query, true);
    }

    #endregion
    #region upgrade & paint

    /// <summary>
    /// An id greater than 0 is used as given; 0 or a negative value, including the default -1,
    /// falls back to the selected car.
    /// </summary>
    public static ArrayList LoadCarUpgrade(int carId = -1)
    {
        int id = carId > 0 ? carId : SharedMenuData.GetSelectedCar().GetId();

        string query = "select * from B where b=" + id.ToString();
        ArrayList result = dbAccess.ExecQuery(query, true);
        return result;
    }

    public static ArrayList LoadUpgradeById(int id)
    {
        string query = "select * from B where a=" + id.ToString();
        ArrayList result = dbAccess.ExecQuery(query, true);
        return result;
    }

    /// <summary>
    /// Writes the level, silver cost, upTime and isUpgraded fields, each converted to a string and
    /// encoded, to the B row with upgrade.id.
    /// </summary>
    public static void UpdateUpgrade(Upgrade upgrade)
    {
        string query = "update B set d='" + Literal(Security.Encrypt(upgrade.upgradeLevel.ToString())) + "', f='" + Literal(Security.Encrypt(upgrade.silverCost.ToString()))
            + "', h='" + Literal(Security.Encrypt(upgrade.upTime)) + "', i='" + Literal(Security.Encrypt(upgrade.isUpgraded.ToString()))
            + "'where a=" + upgrade.id.ToString();
        dbAccess.ExecQuery(query, false);
    }
    #endregion

    #region cars main menu
    /// <summary>
    /// Counts rows of A whose s middle matches encoded "true". The comparison uses COLLATE NOCASE.
    /// </summary>
    public static int GetOwnedCarNumber()
    {
        string encTrue = Security.Encrypt("true");
        string encKeyT = encTrue.Substring(8, encTrue.Length - 16);
        string query = "Select count(a) from A where SUBSTR(s,9," + encKeyT.Length + ")='" + encKeyT + "' COLLATE NOCASE";
        return dbAccess.ExecuteNonQuery(query);
    }

    #endregion

    #region server
    /// <summary>
    /// Same query as LoadCarUpgrade, but with the car id always supplied by the caller.
    /// </summary>
    public static ArrayList GetCarUpgrades(int carId)
    {
        string query = "select * from B where b=" + carId;
        return dbAccess.ExecQuery(query, true);
    }



    #endregion

    #region cloud
    public static ArrayList LoadCar(int id)
    {
        string query = "select * from A where a=" + id;
        ArrayList result = dbAccess.ExecQuery(query, true);
        return result;
    }
    /// <summary>
    /// Only reads the row of C for colorId; nothing is written to any car.
    /// </summary>
    public static ArrayList SetCarColor(int colorId)
    {
        string query = "select * from C where a=" + colorId;
        return dbAccess.ExecQuery(query, true);
    }

    /// <summary>
    /// Stores the body color id in b of the car's row as a plain integer.
    /// </summary>
    public static void UpdateCarColor(int colorId, int carId)
    {
        string query = "update A set b=" + colorId + " where a=" + carId;
        dbAccess.ExecQuery(query, false);
    }

    /// <summary>
    /// Stores the window color id in c of the car's row.
    /// </summary>
    public static void UpdateWindowColor(int colorId, int carId)
    {
        string query = "update A set c=" + colorId + " where a=" + carId;
        dbAccess.ExecQuery(query, false);
    }

    /// <summary>
    /// Recolors every decal of the car except decalId, and only those whose h holds encoded "True"
    /// with a capital T.
    /// </summary>
    public static void UpdateDecalColor(int colorId, int carId, int decalId)
    {
        string encTrue = Security.Encrypt("True");
        string encKeyT = encTrue.Substring(8, encTrue.Length - 16);
        string query = "update D set c=" + colorId + " where b=" + carId + " and a<>" + decalId + " And SUBSTR(h,9," + encKeyT.Length + ")='" + encKeyT + "'";
        dbAccess.ExecQuery(query, false);
    }

    /// <summary>
    /// Recolors every rim row of the car except rimId.
    /// </summary>
    public static void UpdateRimColor(int colorId, int carId, int rimId)
    {
        string query = "update E set c=" + colorId + " where b=" + carId + " and a<>" + rimId;
        dbAccess.ExecQuery(query, false);
    }

    /// <summary>
    /// Recolors every spoiler row of the car except spoilerId.
    /// </summary>
    public static void UpdateSpoilerColor(int colorId, int carId, int spoilerId)
    {
        string query = "update F set c=" + colorId + " where b=" + carId + " and a<>" + spoilerId;
        dbAccess.ExecQuery(query, false);
    }

    public static void ChangeDecal(string decalname, int carId)
    {
        string query = "update A set h='" + Literal(Security.Encrypt(decalname)) + "' where a=" + carId;
        dbAccess.ExecQuery(query, false);
    }

    /// <summary>
    /// The stored text is company, car name and tire name joined by single spaces, then encoded.
    /// </summary>
    public static void ChangeTire(string tireName, Car car)
    {
        string query = "update A set i='" + Literal(Security.Encrypt(car.company + " " + car.name + " " + tireName)) + "' where a=" + car.id;
        dbAccess.ExecQuery(query, false);
    }

    public static void ChangeSpoiler(string spoilerName, Car car)
    {
        string query = "update A set g='" + Literal(Security.Encrypt(car.company + " " + car.name + " " + spoilerName)) + "' where a=" + car.id;
        dbAccess.ExecQuery(query, false);
    }

    /// <summary>
    /// carHeight.ToString() formats with the current culture before encoding.
    /// </summary>
    public static void ChangeCarHeight(float carHeight, int carId)
    {
        string query = "update A set k='" + Literal(Security.Encrypt(carHeight.ToString())) + "' where a=" + carId;
        dbAccess.ExecQuery(query, false);
    }

    /// <summary>
    /// Matches decals by the middle of d only, without a length check. If no row matches, result[0]
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public static int GetDecalColorId(int carId, string decalName)
    {
        string encDecalName = Security.Encrypt(decalName);
        string encKeyDecal = encDecalName.Substring(8, encDecalName.Length - 16);
        string query = "select c from D where b=" + carId + " And SUBSTR(d,9," + encKeyDecal.Length + ")='" + Literal(encKeyDecal) + "'";
        ArrayList result = dbAccess.ExecQuery(query, true);
        return int.Parse(((ArrayList)result[0])[0].ToString());
    }

    /// <summary>
    /// Writes encoded "True" into z of the car's row.
    /// </summary>
    public static void ApplyUnlockCarNow(int carId)
    {
        string encKeyT = Security.Encrypt("True");
        string query = "Update A set z='" + encKeyT + "' where a=" + carId;
        dbAccess.ExecQuery(query, false);
    }

    /// <summary>
    /// The new odometer is the in-game car's loaded odoMeter plus totalDistance; for example, 1200
    /// plus 35.5 stores "1235.5".
    /// </summary>
    internal static void UpdateCarODO(float totalDistance)
    {
        string query = "Update A set v='" + Literal(Security.Encrypt((SharedMenuData.ingameCar.odoMeter + totalDistance).ToString())) + "' where a=" + SharedMenuData.ingameCar.id;
        dbAccess.ExecQuery(query, false);
    }

    public static void SubmitPlate(string plateText, int carId)
    {
        string query = "update A set j='" + Literal(Security.Encrypt(plateText)) + "' where a=" + carId;
        dbAccess.ExecQuery(query, false);
    }

    /// <summary>
    /// Clears g on every rim of the car, then sets g and f on rimId alone, so at most that rim
    /// keeps g set for this car.
    /// </summary>
    public static void SubmitRim(int carId, int rimId)
    {
        string query = "update E set g='" + Security.Encrypt("false") + "' where b=" + carId.ToString();
        dbAccess.ExecQuery(query, false);

        query = "update E set g='" + Security.Encrypt("true") + "',f='" + Security.Encrypt("true") + "' where a=" + rimId.ToString();
        dbAccess.ExecQuery(query, false);

    }

    /// <summary>
    /// Same two-step pattern for decals in D: clear g for the car, then set g and f on decalId.
    /// </summary>
    public static void SubmitDecal(int carId, int decalId)
    {
        string query = "update D set g='" + Security.Encrypt("false") + "' where b=" + carId.ToString();
        dbAccess.ExecQuery(query, false);

        query = "update D set g='" + Security.Encrypt("true") + "',f='" + Security.Encrypt("true") + "' where a=" + decalId.ToString();
        dbAccess.ExecQuery(query, false);
    }
    /// <summary>
    /// Same two-step pattern for spoilers in F.
    /// </summary>
    public static void SubmitSpoiler(int carId, int spoilerId)
    {
        string query = "update F set g='" + Security.Encrypt("false") + "' where b=" + carId.ToString();
        dbAccess.ExecQuery(query, false);

        query = "update F set g='" + Security.Encrypt("true") + "',f='" + Security.Encrypt("true") + "' where a=" + spoilerId.ToString();
        dbAccess.ExecQuery(query, false);

    }

    /// <summary>
    /// Returns one single-column row per B entry whose i middle matches encoded "False" with a
    /// capital F.
    /// </summary>
    public static ArrayList GetUnsettedUpgradesId()
    {
        string encKeyF = Security.Encrypt("False");
        string encKeyFTruentedKey = encKeyF.Substring(8, encKeyF.Length - 16);

        string query = "select a from B where SUBSTR(i,9," + encKeyFTruentedKey.Length + ")='" + encKeyFTruentedKey + "'";
        return dbAccess.ExecQuery(query, true);
    }

    /// <summary>
    /// Takes the first row whose t holds encoded "true"; with no such row, result[0] throws.
    /// </summary>
    public static int GetSelectedCarId()
    {
        string encTrue = Security.Encrypt("true");
        string encKeyT = encTrue.Substring(8, encTrue.Length - 16);
        string query = "select a from A where SUBSTR(t,9," + encKeyT.Length + ")='" + encKeyT + "'";
        ArrayList result = dbAccess.ExecQuery(query, true);
        ArrayList firstRow = (ArrayList)result[0];
        return int.Parse(firstRow[0].ToString());
    }

    public static ArrayList LoadDecal()
    {
        string query = "select * from D where b=" + SharedMenuData.GetSelectedCar().GetId();
        return dbAccess.ExecQuery(query, true);
    }

    /// <summary>
    /// Returns only the first matching row, and throws when there is none.
    /// </summary>
    public static ArrayList LoadDecalById(int id)
    {
        string query = "select * from D where a=" + id;
        ArrayList result = dbAccess.ExecQuery(query, true);
        return (ArrayList)result[0];
    }

    public static ArrayList LoadRims(int carId)
    {
        string query = "select * from E where b=" + carId;
        return dbAccess.ExecQuery(query, true);
    }

    /// <summary>
    /// Matches rims by the middle of d, without a length check, and returns the first match.
    /// </summary>
    public static ArrayList LoadRimByTireName(string tireName)
    {
        string encKey = Security.Encrypt(tireName);
        string trueKey = encKey.Substring(8, encKey.Length - 16);
        string query = "select * from E where SUBSTR(d,9," + trueKey.Length + ")='" + Literal(trueKey) + "'";
        ArrayList result = dbAccess.ExecQuery(query, true);
        return (ArrayList)result[0];
    }

    public static ArrayList LoadSpoiler(int carId)
    {
        string query = "select * from F where b=" + carId;
        return dbAccess.ExecQuery(query, true);
    }

    /// <summary>
    /// Matches spoilers the same way through column d of F.
    /// </summary>
    public static ArrayList LoadSpoilerByName(string spoilerName)
    {
        string encKeyName = Security.Encrypt(spoilerName);
        string trueKey = encKeyName.Substring(8, encKeyName.Length - 16);
        string query = "select * from F where SUBSTR(d,9," + trueKey.Length + ")='" + Literal(trueKey) + "'";
        ArrayList result = dbAccess.ExecQuery(query, true);
        return (ArrayList)result[0];
    }

    /// <summary>
    /// The interior color text is encoded into column a1 of the car's row.
    /// </summary>
    internal static void UpdateIntriorColorId(int carId, string intriorColorString)
    {
        string query = "Update A set a1='" + Literal(Security.Encrypt(intriorColorString)) + "' where a=" + carId;
        dbAccess.ExecQuery(query, false);
    }
    /// <summary>
    /// Runs the statements in one transaction through DBAccess.Transaction.
    /// </summary>
    public static void ExecuteServerQueries(ArrayList queries)
    {
        dbAccess.Transaction(queries);
    }
    #endregion

    /// <summary>
    /// Doubling each single quote lets the text sit inside a '...' SQL literal.
    /// </summary>
    private static string Literal(string value)
    {
        return value.Replace("'", "''");
    }
}
