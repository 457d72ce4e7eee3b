/// <summary>
/// Row with an id and a key, found by id in CsvFileMgr.mCsvIabs; null when missing.
/// </summary>
public class CsvIab : CsvFile
{
    public int id;
    public string key;
    public static CsvIab GetCsvData(int id)
    {
        if (CsvFileMgr.mCsvIabs.ContainsKey(id))
        {
            return CsvFileMgr.mCsvIabs[id];
        }
        return null;
    }
}
