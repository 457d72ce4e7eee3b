/*
 * Chase tactic: each step starts a boost when one can start and moves toward the target. It ends
 * when either sword dies, or when no boost is running and none can start.
 */
using UnityEngine;

public class TacticsAttack : Tactics
{
    private ActorSword mTarget;

    public TacticsAttack(ActorSword me, ActorSword target)
    {
        mTarget = target;
        mActor = me;
    }

    public override void DoTactics(float elapseSec)
    {
        if(!mActor.IsAlive || !mTarget.IsAlive)
        {
            IsEnd = true;
            return;
        }
        // A chase therefore lasts at most one boost, because the cooldown that follows makes the
        // tactic end.
        if (mActor.mSpeedUp.CanSpeedUp())
        {
            //进入加速状态
            mActor.mSpeedUp.Start();
        }
        else if(!mActor.mSpeedUp.IsInSpeedUp())
        {
            //不是加速状态了，结束本次追击
            IsEnd = true;
            return;
        }

        Vector2 dir = mTarget.GetLocalPosition() - mActor.GetLocalPosition();
        mActor.AddMove(dir);    
    }
}
