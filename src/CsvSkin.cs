/*
 * Skin row found by id in CsvFileMgr.mSkins. GetAllSkins caches all rows and sorts them by
 * ascending unlock on every call, so index 0 holds the lowest unlock. GameRoot uses that entry as
 * the starting skin.
 */
using System;
using System.Collections.Generic;

public class CsvSkin : CsvFile
{
    public int id;
    public int unlock;
    public string sprite_name;
    public string prefab_name;

    public static CsvSkin GetCsvData(int id)
    {
        if (CsvFileMgr.mSkins.ContainsKey(id))
        {
            return CsvFileMgr.mSkins[id];
        }
        return null;
    }

    private static List<CsvSkin> mAllSkins = null;
    public static List<CsvSkin> GetAllSkins()
    {
        if (mAllSkins == null)
        {
            mAllSkins = new List<CsvSkin>();
            foreach (var item in CsvFileMgr.mSkins)
            {
                mAllSkins.Add(item.Value);
            }
        }
        // Sorted again on every call. List.Sort is not stable, so skins with equal unlock may
        // change places between calls.
        mAllSkins.Sort((s1, s2) =>
        {
            if (s1.unlock > s2.unlock)
            {
                return 1;
            }
            else if (s1.unlock < s2.unlock)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        });
        return mAllSkins;
    }
}
