/*
 * Row of a general key-value table in CsvFileMgr.mGenerals. The typed readers cast a GeneralKey to
 * the row id. Each returns a default when the row is missing or its content does not parse: 0, 0f
 * or null.
 */
using UnityEngine;

public class CsvGeneral : CsvFile
{
    public int id;
    public string content;
    public string meno;
    
    public static CsvGeneral GetCsvData(int id)
    {
        if (CsvFileMgr.mGenerals.ContainsKey(id))
        {
            return CsvFileMgr.mGenerals[id];
        }
        return null;
    }

    public static int GetInt(GeneralKey key)
    {
        int id = (int)key;
        var csv = GetCsvData(id);
        if (csv != null)
        {
            int value;
            if (int.TryParse(csv.content, out value))
            {
                return value;
            }
            // Unparsable content also gives 0, so callers cannot tell it apart from a stored zero.
            return 0;
        }
        return 0;
    }
    public static float GetFloat(GeneralKey key)
    {
        int id = (int)key;
        var csv = GetCsvData(id);
        if (csv != null)
        {
            float value;
            // Parses with the invariant culture, so a dot is the decimal separator on any device
            // locale; content 1.5 gives 1.5f.
            if (float.TryParse(csv.content, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0f;
        }
        return 0f;
    }
    public static string GetString(GeneralKey key)
    {
        int id = (int)key;
        var csv = GetCsvData(id);
        if (csv != null)
        {
            return csv.content;
        }
        // Null here means the row is missing; an existing row returns its content text as is.
        return null;
    }
}
