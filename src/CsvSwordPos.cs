/*
 * Row placing one sword by index, with a position, a rotation and a resource name, kept in
 * CsvFileMgr.mSwordPos.
 */
using UnityEngine;
using System.Collections.Generic;

public class CsvSwordPos : CsvFile
{
    public int sword_index;
    public Vector3 position;
    public Vector3 rotation;
    public string resource_name;

    public static CsvSwordPos GetCsvData(int index)
    {
        if (CsvFileMgr.mSwordPos.ContainsKey(index))
        {
            return CsvFileMgr.mSwordPos[index];
        }
        // Unlike the other lookups, a missing index is logged as an error before null is returned.
        LogMgr.Log(ClientLogType.Error, "CsvFileMgr.mSword 不包含key = {0}", index);
        return null;
    }

    private static List<CsvSwordPos> mAllSwords = null;
    /// <summary>
    /// Cached on the first call in dictionary order; every caller gets the same list.
    /// </summary>
    public static List<CsvSwordPos> GetAllSword()
    {
        if (mAllSwords == null)
        {
            mAllSwords = new List<CsvSwordPos>();
            foreach (var item in CsvFileMgr.mSwordPos)
            {
                mAllSwords.Add(item.Value);
            }
        }
        return mAllSwords;
    }
}
