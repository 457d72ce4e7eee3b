/// <summary>
/// Robot settings for one type: energy, alert and chase radii, normal and sped-up move and rotate
/// speeds, pick-up radius and a rebirth flag. Found by id in CsvFileMgr.mRobots, or null when
/// missing.
/// </summary>
public class CsvRobot : CsvFile
{
    public int id;
    public string type;
    public int max_energy;
    public float alert_radius;
    public float chase_radius;
    public float move_speed;
    public float speed_up_move_speed;
    public float rotate_speed;
    public float speed_up_rotate_speed;
    public float pick_up_radius;
    public bool rebirth;

    public static CsvRobot GetCsvData(int id)
    {
        if (CsvFileMgr.mRobots.ContainsKey(id))
        {
            return CsvFileMgr.mRobots[id];
        }
        return null;
    }
}
