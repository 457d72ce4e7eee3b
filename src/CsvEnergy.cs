/// <summary>
/// Row type of the energy table; GetCsvData gives that id's row, or null.
/// </summary>
public class CsvEnergy : CsvFile
{
    public int id;
    public string prefab_name;

    public static CsvEnergy GetCsvData(int id)
    {
        if (CsvFileMgr.mEnergies.ContainsKey(id))
        {
            return CsvFileMgr.mEnergies[id];
        }
        return null;
    }
}
