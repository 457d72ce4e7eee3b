/*
 * Picks Chinese or English strings from CSV tables according to the language value read from
 * Singleton<ME>; any value other than Chinese falls back to English.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageMgr : Singleton<LanguageMgr> {
    public enum Language {
        Chinese,
        English
    }

    public List<string> GetAllNames() {
        if (Singleton<ME>.instance.mItemLanguage.Val == (int)Language.Chinese) {
            return CsvNickNameCN.GetAllName();
        }

        return CsvNickNameEN.GetAllName();
    }

    public string GetLanguage(int id) {
        CsvLanguage csvLangusge = CsvLanguage.GetCsvData(id);

		// A missing id is logged at Trace and yields an empty string rather than null.
		if (csvLangusge == null) {
			LogMgr.Log(ClientLogType.Trace, "csvLangusge is null, id = {0}", id);
			return string.Empty;
		}

        if (Singleton<ME>.instance.mItemLanguage.Val == (int)Language.Chinese) {
            return csvLangusge.CN;
        }

        return csvLangusge.EN;
    }
}
