/// <summary>
/// Empty base class that the window data classes in these files derive from.
/// </summary>
public class WindowBiz
{

}
