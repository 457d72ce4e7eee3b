/*
 * Scene row naming ground and decoration resources, found by id in CsvFileMgr.mScenes.
 */
using System.Collections.Generic;

public class CsvScene : CsvFile
{
    public int scene_id;
    public string ground_name;
    public string decorate_name;

    public static CsvScene GetCsvData(int id)
    {
        if (CsvFileMgr.mScenes.ContainsKey(id))
        {
            return CsvFileMgr.mScenes[id];
        }
        return null;
    }

    private static List<int> mAllSceneIds;
    /// <summary>
    /// Collects the dictionary keys once and returns the same cached list afterwards, so all
    /// callers share it and can alter it.
    /// </summary>
    public static List<int> GetAllSceneIds()
    {
        if (mAllSceneIds == null)
        {
            mAllSceneIds = new List<int>();
            foreach (var item in CsvFileMgr.mScenes)
            {
                mAllSceneIds.Add(item.Key);
            }
        }
        return mAllSceneIds;
    }
}
