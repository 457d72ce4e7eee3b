/// <summary>
/// A bot's current behaviour, driven each frame through DoTactics until it sets IsEnd.
/// </summary>
public abstract class Tactics
{
    protected ActorSword mActor;

    public bool IsEnd { get; protected set; }

    public abstract void DoTactics(float elapseSec);
}
