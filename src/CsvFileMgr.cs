/*
 * Holds every csv table, keyed by its first column, loaded from Resources/Csv by LoadFile. Also
 * reads and writes the player's record files (user_record, user_data) in persistentDataPath: csv
 * text in the same format, stored encrypted through FileFormatter.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class CsvFileMgr
{
    /// <summary>
    /// Both record files sit directly in Application.persistentDataPath under these names, with no
    /// extension.
    /// </summary>
    private const string USER_RECORD = "user_record";
    private const string USER_DATA = "user_data";

    /// <summary>
    /// Filled only by LoadFile; until it runs, lookups such as CsvExp.GetCsvData find nothing and
    /// return null.
    /// </summary>
    public static Dictionary<int, CsvGeneral> mGenerals = new Dictionary<int, CsvGeneral>();
    public static Dictionary<int, CsvIab> mCsvIabs = new Dictionary<int, CsvIab>();
    public static Dictionary<int, CsvLanguage> mLanguages = new Dictionary<int, CsvLanguage>();
    public static Dictionary<int, CsvNickNameCN> mNickNameCNs = new Dictionary<int, CsvNickNameCN>();
    public static Dictionary<int, CsvNickNameEN> mNickNameENs = new Dictionary<int, CsvNickNameEN>();
    public static Dictionary<int, CsvPackage> mPackages = new Dictionary<int, CsvPackage>();
    public static Dictionary<int, CsvRobot> mRobots = new Dictionary<int, CsvRobot>();
    public static Dictionary<int, CsvScene> mScenes = new Dictionary<int, CsvScene>();
    public static Dictionary<int, CsvShop> mShops = new Dictionary<int, CsvShop>();
    public static Dictionary<int, CsvSkin> mSkins = new Dictionary<int, CsvSkin>();
    public static Dictionary<int, CsvSword> mSwords = new Dictionary<int, CsvSword>();
    public static Dictionary<int, CsvSwordPos> mSwordPos = new Dictionary<int, CsvSwordPos>();
    public static Dictionary<int, CsvBattleActor> mBattleActors = new Dictionary<int, CsvBattleActor>();
    public static Dictionary<int, CsvExp> mExps = new Dictionary<int, CsvExp>();
    public static Dictionary<int, CsvEnergy> mEnergies = new Dictionary<int, CsvEnergy>();

    /// <summary>
    /// Each call clears and reloads every table, so it can run again; a missing table is logged and
    /// stays empty while the others still load.
    /// </summary>
    public static void LoadFile()
    {
        LoadTable("general", mGenerals);
        LoadTable("iab", mCsvIabs);
        LoadTable("language", mLanguages);
        LoadTable("nickname_cn", mNickNameCNs);
        LoadTable("nickname_en", mNickNameENs);
        LoadTable("package", mPackages);
        LoadTable("robot", mRobots);
        LoadTable("scene", mScenes);
        LoadTable("shop", mShops);
        LoadTable("skin", mSkins);
        LoadTable("sword", mSwords);
        LoadTable("sword_pos", mSwordPos);
        LoadTable("battle_actor", mBattleActors);
        LoadTable("exp", mExps);
        LoadTable("energy", mEnergies);
    }

    private static void LoadTable<T>(string table, Dictionary<int, T> dict) where T : CsvFile, new()
    {
        // Cleared before the asset check, so a table whose asset is missing ends up empty rather
        // than keeping earlier rows.
        dict.Clear();
        TextAsset asset = Resources.Load<TextAsset>("Csv/" + table);
        if (asset == null)
        {
            LogMgr.Log(ClientLogType.Error, "[CsvFileMgr.cs]LoadTable(), 找不到表 {0}", table);
            return;
        }

        foreach (KeyValuePair<string, T> row in CsvFile.Read<T>(asset.text))
        {
            int key;
            // Keys are parsed as invariant-culture integers, with surrounding blanks allowed: " 12
            // " becomes 12, while "1.5" or an empty first column is logged and its row skipped.
            if (!int.TryParse(row.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out key))
            {
                LogMgr.Log(ClientLogType.Error, "[CsvFileMgr.cs]LoadTable(), 表 {0} 的 key = {1} 不是整数", table, row.Key);
                continue;
            }
            // Uses the indexer, not Add, so a repeated key replaces the earlier row and the last
            // such line in the csv wins.
            dict[key] = row.Value;
        }
    }

    /// <summary>
    /// A record file that does not exist leaves its argument as it is.
    /// </summary>
    public static void LoadRecord(ref CsvUserRecord record, ref Dictionary<string, CsvUserData> datas)
    {
        // Only the first data row is used; a file holding just a header leaves record unchanged.
        string recordText = ReadRecordFile(USER_RECORD);
        if (recordText != null)
        {
            List<KeyValuePair<string, CsvUserRecord>> rows = CsvFile.Read<CsvUserRecord>(recordText);
            if (rows.Count > 0)
            {
                record = rows[0].Value;
            }
        }

        string dataText = ReadRecordFile(USER_DATA);
        if (dataText != null)
        {
            // A new dictionary replaces the caller's one, keyed by player_id; a repeated player_id
            // keeps the later row.
            datas = new Dictionary<string, CsvUserData>();
            foreach (KeyValuePair<string, CsvUserData> row in CsvFile.Read<CsvUserData>(dataText))
            {
                datas[row.Value.player_id] = row.Value;
            }
        }
    }

    public static void SaveToFile(CsvUserRecord record)
    {
        // Written as a header line of CsvUserRecord's public fields plus one row, the shape that
        // LoadRecord reads back.
        WriteRecordFile(USER_RECORD, CsvFile.Write(new List<CsvUserRecord>() { record }));
    }

    public static void SaveToFile(ref Dictionary<string, CsvUserData> datas)
    {
        // Rows follow the dictionary's enumeration order; LoadRecord rebuilds the keys from
        // player_id, not from this order.
        WriteRecordFile(USER_DATA, CsvFile.Write(datas.Values));
    }

    private static string ReadRecordFile(string fileName)
    {
        string path = Path.Combine(Application.persistentDataPath, fileName);
        if (!File.Exists(path))
        {
            // Null, not empty text, tells LoadRecord that the file is absent.
            return null;
        }
        return FileFormatter.DecryptStringFromBytes(File.ReadAllBytes(path));
    }

    private static void WriteRecordFile(string fileName, string text)
    {
        string path = Path.Combine(Application.persistentDataPath, fileName);
        // Replaces any earlier file as a whole; none of the old content is kept.
        File.WriteAllBytes(path, FileFormatter.EncryptStringToBytes(text));
    }
}
