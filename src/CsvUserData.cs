/// <summary>
/// Player record with an id and a kill count that starts at zero.
/// </summary>
public class CsvUserData:CsvFile
{
    public string player_id;
    public int kill_num;

    public CsvUserData()
    {
        kill_num = 0;
    }
}
