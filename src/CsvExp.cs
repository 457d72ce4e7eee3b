/// <summary>
/// Row of the exp table, keyed by level and holding that level's stats. GetCsvData returns null for
/// an unknown level, and GetMaxLevel scans every key for the largest, giving 0 when the table is
/// empty or no key is above 0.
/// </summary>
public class CsvExp : CsvFile
{
    public int level;
    public int require_exp;
    public float scale;
    public float speed_up_time;
    public float cool_time;
    public float move_speed;
    public float rotate_speed;
    public float speed_up_move_speed;
    public float speed_up_rotate_speed;
    public int level_up_tips;

    public static CsvExp GetCsvData(int level)
    {
        if (CsvFileMgr.mExps.ContainsKey(level))
        {
            return CsvFileMgr.mExps[level];
        }
        return null;
    }

    public static int GetMaxLevel()
    {
        int maxLevel = 0;
        foreach (var item in CsvFileMgr.mExps.Keys)
        {
            if (item > maxLevel)
            {
                maxLevel = item;
            }
        }
        return maxLevel;
    }
}
