/*
 * Row of a nickname table in CsvFileMgr.mNickNameENs. GetAllName caches every name on first use.
 * Each call returns a new shuffled copy of the cache, so editing the returned list leaves the
 * cache intact.
 */
using System;
using System.Collections.Generic;

public class CsvNickNameEN : CsvFile
{
    public int id;
    public string name;

    public static CsvNickNameEN GetCsvData(int id)
    {
        if (CsvFileMgr.mNickNameENs.ContainsKey(id))
        {
            return CsvFileMgr.mNickNameENs[id];
        }
        return null;
    }

    /// <summary>
    /// Built once from the table and never rebuilt.
    /// </summary>
    private static List<string> mAllNames;
    public static List<string> GetAllName()
    {
        if (mAllNames == null)
        {
            mAllNames = new List<string>();
            foreach (var item in CsvFileMgr.mNickNameENs)
            {
                mAllNames.Add(item.Value.name);
            }
        }
        List<string> result = new List<string>();
        result.AddRange(mAllNames);
        return Shuffle(result);
    }

    public static List<string> Shuffle(List<string> list)
    {
        // The seed comes from the time's string form, so two calls in the same second give the
        // same order.
        int seed = DateTime.Now.ToString().GetHashCode();
        System.Random random = new System.Random(seed);

        int length = list.Count;
        for (int i = 0; i < length; i++)
        {
            // The target slot is drawn from the whole list, and it may be the current slot.
            int randomIndex = random.Next(0, length);
            string temp = list[randomIndex];
            list[randomIndex] = list[i];
            list[i] = temp;
        }
        return list;
    }
}
