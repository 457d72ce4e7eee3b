/// <summary>
/// Invulnerability status for one sword: its first Drive starts an alpha-fading action, mElapseTime
/// counts time since then for SpeedUp's one-second rule, and End restores full opacity.
/// </summary>
public class StatusUnBeatable : CombatStatus
{
    private ActorSword mActorSword;

    private ActionChangeAlpha mActionChangeAlpha;

    public float mElapseTime;

    public StatusUnBeatable(ActorSword actorSword, float lastTime)
        : base(lastTime)
    {
        mActorSword = actorSword;
    }

    public override void Start()
    {
        base.Start();
        mElapseTime = 0.0f;
        mActionChangeAlpha = new ActionChangeAlpha(0.8f, 0.2f, 0.8f);
        mActorSword.AddAction(mActionChangeAlpha);
    }

    public override void Drive(float elapseTime)
    {
        base.Drive(elapseTime);
        mElapseTime += elapseTime;
    }

    public override void End()
    {
        // End can be called before any Drive, as SpeedUp does; this check avoids using a fade
        // action that was never created.
        if (IsStart)
        {
            mActionChangeAlpha.End();
            mActorSword.SetAlpha(1.0f);
        }
        base.End();
    }
}
