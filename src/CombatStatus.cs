/// <summary>
/// Base for timed statuses: each Drive subtracts elapsed time from the remaining duration, calls
/// Start on the first Drive and calls End once the remaining time reaches zero or below. Subclasses
/// extend Start, Drive and End.
/// </summary>
public class CombatStatus
{
    protected float mLastTime;

    public CombatStatus(float lastTime)
    {
        IsStart = false;
        IsEnd = false;
        mLastTime = lastTime;
    }

    public bool IsStart { get; private set; }

    public bool IsEnd { get; private set; }

    public virtual void Drive(float elapseTime)
    {
        mLastTime -= elapseTime;
        if (!IsStart)
        {
            Start();
        }

        if (mLastTime <= 0.0f)
        {
            End();
        }
    }

    public virtual void Start()
    {
        IsStart = true;
    }

    public virtual void End()
    {
        IsEnd = true;
    }
}
