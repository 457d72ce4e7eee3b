/*
 * Keeps player settings as string pairs, serialized into the player_prefab field of a record file
 * as "key=value;" entries, and keeps the per-player CsvUserData profiles loaded from the same
 * record. Init parses the record and then registers an instance with Deamon so Drive runs each
 * tick. The Set and Delete calls only mark the store dirty, and the next Drive writes it out once.
 * Profiles work differently: SaveUserData writes them immediately. Init must run before any Set
 * call and before the first Drive, since SaveRecord writes into csvUserRecord.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class LocalPrefab : IDrivedAction {
	private static CsvUserRecord csvUserRecord = null;

	private static Dictionary<string, string> playerPrefabDict = new Dictionary<string, string>();
	private static Dictionary<string, CsvUserData> mUserDatas = new Dictionary<string, CsvUserData>();

	/// <summary>
	/// Shared dirty flag, so several Set calls made before the next Drive produce a single file
	/// write.
	/// </summary>
	private static bool mIsDirty = false;

	private const string USER_DEFAULT = "user_default";

	/// <summary>
	/// Stored keys come from ToString(), which yields the member name, such as "HisKillNum", not
	/// the XmlEnum name.
	/// </summary>
	public enum Key {
        [XmlEnum(Name = "hisKillNum")]
        HisKillNum = 0,
		[XmlEnum(Name = "name")]
		Name = 1,
		[XmlEnum(Name = "inkNum")]
		InkNum = 2,
		[XmlEnum(Name = "isFirstInited")]
		IsFirstInited = 3,
        [XmlEnum(Name = "isShowGuide")]
        IsShowGuide = 4,
        [XmlEnum(Name = "shopRank")]
        ShopRank = 5,
        [XmlEnum(Name = "lastBuyTime")]
        LastBuyTime = 6,
        [XmlEnum(Name = "shopPackageId")]
        ShopPackageId = 7,
        [XmlEnum(Name = "shopPackageRefreshTime")]
        ShopPackageRefreshTime = 8,
        [XmlEnum(Name = "skinId")]
        SkinId = 9,
        [XmlEnum(Name = "soundLevel")]
        SoundLevel = 10,
        [XmlEnum(Name = "handleType")]
        HandleType = 11,
        [XmlEnum(Name = "language")]
        Language = 12,
        [XmlEnum(Name = "removeAd")]
        RemoveAd = 13,
	}

	public static void Init() {
		mIsDirty = false;

		CsvFileMgr.LoadRecord(ref csvUserRecord, ref mUserDatas);
		if (null == csvUserRecord) {
			csvUserRecord = new CsvUserRecord();
			csvUserRecord.player_prefab = string.Empty;

			// A fresh record is flagged so that the first Drive writes the empty record to file.
			mIsDirty = true;
		}
		else {
			// Trailing separators are trimmed so the last entry does not yield an empty piece; for
			// example, "Name=Bob;InkNum=3;" splits into "Name=Bob" and "InkNum=3".
			string content = csvUserRecord.player_prefab.TrimEnd(new char[] { ';' });
			if (!string.IsNullOrEmpty(content)) {
				string[] split = content.Split(new char[] { ';' });
				foreach(string s in split) {
					string[] value = s.Split(new char[] { '=' });
					// An entry without exactly one '=' is logged and skipped, so a value
					// containing '=' or ';' cannot round-trip through the record.
					if (value.Length != 2) {
						LogMgr.Log(ClientLogType.Error, "[LocalPrefab.cs]Init(), 用户本地配置字符串格式错误value={0}", content);
						continue;
					}

					// When a key repeats, the later value wins.
					if (playerPrefabDict.ContainsKey(value[0])) {
						LogMgr.Log(ClientLogType.Error, "[LocalPrefab.cs]Init(), 用户本地配置字符串key={0}重复，旧的值={1}被替换成新的值={2}"
							, value[0], playerPrefabDict[value[0]], value[1]);
						playerPrefabDict[value[0]] = value[1];
						continue;
					}

					playerPrefabDict.Add(value[0], value[1]);
				}
			}
		}

		Singleton<Deamon>.instance.RegisterAsDrivedAction(new LocalPrefab());
	}

	public bool IsPending() {
		return false;
	}

	public void Drive(float elapseTime) {
		if (mIsDirty) {
			SaveRecord();
			mIsDirty = false;
		}
	}

	private static void SaveRecord() {
		string content = string.Empty;
		// Rebuilds the whole string on every save, in dictionary enumeration order.
		foreach (KeyValuePair<string, string> item in playerPrefabDict) {
			content += string.Format("{0}={1};", item.Key, item.Value);
		}

		csvUserRecord.player_prefab = content;
		CsvFileMgr.SaveToFile(csvUserRecord);
	}

	public static int GetInt(Key field, int defaultVal = 0) {
		string key = field.ToString();
		if (!playerPrefabDict.ContainsKey(key)) {
			return defaultVal;
		}

		string val = playerPrefabDict[key];
		int intVal;
		// Stored text that cannot be parsed falls back to defaultVal, the same as a missing key.
		if (!int.TryParse(val, out intVal)) {
			intVal = defaultVal;
		}

		return intVal;
	}

	public static float GetFloat(Key field, float defaultVal = 0f) {
		string key = field.ToString();
		if (!playerPrefabDict.ContainsKey(key)) {
			return defaultVal;
		}
		
		string val = playerPrefabDict[key];
		float floatVal;
		if (!float.TryParse(val, out floatVal)) {
			floatVal = defaultVal;
		}
		
		return floatVal;
	}

	public static string GetString(Key field, string defaultVal = "") {
		string key = field.ToString();
		if (!playerPrefabDict.ContainsKey(key)) {
			return defaultVal;
		}

		return playerPrefabDict[key];
	}

	public static void SetInt(Key field, int val) {
		string key = field.ToString();
		if (playerPrefabDict.ContainsKey(key)) {
			playerPrefabDict[key] = val.ToString();
		}
		else {
			playerPrefabDict.Add(key, val.ToString());
		}

		mIsDirty = true;
	}

	public static void SetFloat(Key field, float val) {
		string key = field.ToString();
		if (playerPrefabDict.ContainsKey(key)) {
			playerPrefabDict[key] = val.ToString();
		}
		else {
			playerPrefabDict.Add(key, val.ToString());
		}

		mIsDirty = true;
	}

	public static void SetString(Key field, string val) {
		string key = field.ToString();
		if (playerPrefabDict.ContainsKey(key)) {
			playerPrefabDict[key] = val;
		}
		else {
			playerPrefabDict.Add(key, val);
		}

		mIsDirty = true;
	}

	public static void Delete(Key field) {
		string key = field.ToString();
		// Only an actual removal marks the store dirty.
		if (playerPrefabDict.ContainsKey(key)) {
			playerPrefabDict.Remove(key);

			mIsDirty = true;
		}
	}

	//用户档案信息
	public static bool ContainsPlayerData(string playerId) {
		if (mUserDatas.ContainsKey(playerId)) {
			return true;
		}
		return false;
	}

	public static CsvUserData GetUserData(string playerId) {
		if (ContainsPlayerData(playerId)) {
			return mUserDatas[playerId];
		}
		return null;
	}

	/// <summary>
	/// Creates and caches the default profile on the first call, but only SaveUserData writes it to
	/// file.
	/// </summary>
	public static CsvUserData GetDefaultUserData() {
		if (mUserDatas.ContainsKey(USER_DEFAULT)) {
			return mUserDatas[USER_DEFAULT];
		}

		CsvUserData csvUserData = new CsvUserData();
		csvUserData.player_id = USER_DEFAULT;
		mUserDatas.Add(USER_DEFAULT, csvUserData);

		return csvUserData;
	}

	/// <summary>
	/// Inserts or replaces the profile by player_id and writes all profiles to file at once,
	/// without going through the dirty flag.
	/// </summary>
	public static void SaveUserData(CsvUserData csvUserData) {
		if (mUserDatas.ContainsKey(csvUserData.player_id)) {
			mUserDatas[csvUserData.player_id] = csvUserData;
		}
		else {
			mUserDatas.Add(csvUserData.player_id, csvUserData);
		}

		CsvFileMgr.SaveToFile(ref mUserDatas);
	}
}
