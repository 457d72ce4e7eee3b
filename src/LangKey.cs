/// <summary>
/// Ids in language.csv.
/// </summary>
public class LangKey
{
    /// <summary>
    /// These ids are looked up in CsvFileMgr.mLanguages, whose keys come from the table's first
    /// column.
    /// </summary>
    public const int BuyFail = 31;
    public const int RestoreFail = 32;
    public const int RestoreResultProductNotFound = 33;
    public const int RemoveAd = 34;
    public const int RestoreResultCntAndName = 35;
    /// <summary>
    /// Four consecutive ids, 58 to 61.
    /// </summary>
    public const int NetConnecting1 = 58;
    public const int NetConnecting2 = 59;
    public const int NetConnecting3 = 60;
    public const int NetConnecting4 = 61;
}
