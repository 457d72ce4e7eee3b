/// <summary>
/// Parameter passed along with an EventMgr event.
/// </summary>
public class MixedValue
{
}
