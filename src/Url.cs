/// <summary>
/// Holds a single url constant, th_wx, as a compile-time string.
/// </summary>
public class Url
{
    public const string th_wx = "YOUR_TH_WX_URL";
}
