/*
 * Wander tactic: it moves the sword along a fixed direction each step and ends when a ray of
 * length 2 that way hits the Bounds layer, so the next DoWander picks a new direction.
 */
using UnityEngine;

public class TacticsWander : Tactics
{
    public Vector2 mDirection;

    public TacticsWander(Vector2 direction, ActorSword actor)
    {
        mDirection = direction;
        mActor = actor;
        IsEnd = false;
    }

    public override void DoTactics(float elapseSec)
    {
        Vector2 pos = mActor.GetLocalPosition();
        RaycastHit2D hit = Physics2D.Raycast(pos, mDirection, 2.0f, 1<<LayerMask.NameToLayer("Bounds"));
        if (hit.collider != null)
        {
            IsEnd = true;
            return;
        }
        mActor.AddMove(mDirection);
    }
}
