/*
 * Sword row with energy, maximum distance, attack and several cost values, found by id in
 * CsvFileMgr.mSwords; null when missing.
 */
using UnityEngine;

public class CsvSword : CsvFile
{
    public int id;
    public int energy;
    public float max_distance;
    public int attack;
    public int cost;
    public int change_appearence_cost;
    public int speed_cost;

    public static CsvSword GetCsvData(int id)
    {
        if (CsvFileMgr.mSwords.ContainsKey(id))
        {
            return CsvFileMgr.mSwords[id];
        }
        return null;
    }
}
