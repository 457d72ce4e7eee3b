/// <summary>
/// Uses the base Add, Sub and Set unchanged, so the value has no clamping.
/// </summary>
public class AttribBlood : Attrib
{
    public AttribBlood()
    {

    }
}
