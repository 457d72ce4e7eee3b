/// <summary>
/// Text row with Chinese and English columns, found by id in CsvFileMgr.mLanguages. Returns null
/// for an unknown id.
/// </summary>
public class CsvLanguage : CsvFile
{
    public int id;
    public string CN;
    public string EN;
    public static CsvLanguage GetCsvData(int id)
    {
        if (CsvFileMgr.mLanguages.ContainsKey(id))
        {
            return CsvFileMgr.mLanguages[id];
        }
        return null;
    }
}
