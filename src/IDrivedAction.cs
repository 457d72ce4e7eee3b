/// <summary>
/// Driven by Deamon each frame unless it reports pending.
/// </summary>
public interface IDrivedAction
{
    bool IsPending();

    void Drive(float elapseTime);
}
