/*
 * Row type of the battle_actor table, with a lookup by id and a list of every loaded row sorted by
 * id.
 */
using System.Collections.Generic;

public class CsvBattleActor : CsvFile
{
    public int id;
    public string name;
    public bool is_me;
    public string prefab_name;
    public int team_id;
    public int robot_template;
    public float relive_time;
    public string team_color;
    public string rank_color;

    /// <summary>
    /// Returns null when no row with this id has been loaded.
    /// </summary>
    public static CsvBattleActor GetCsvData(int id)
    {
        if (CsvFileMgr.mBattleActors.ContainsKey(id))
        {
            return CsvFileMgr.mBattleActors[id];
        }
        return null;
    }

    /// <summary>
    /// Builds a new list on each call, so sorting it or changing it never touches the table.
    /// </summary>
    public static List<CsvBattleActor> GetAllActors()
    {
        List<CsvBattleActor> allActors = new List<CsvBattleActor>();
        allActors.AddRange(CsvFileMgr.mBattleActors.Values);
        allActors.Sort((s1, s2) =>
        {
            return s1.id.CompareTo(s2.id);
        });
        return allActors;
    }
}
