/*
 * Flee tactic: each step sorts the current valid enemies by distance and moves straight away from
 * the nearest one, and it sets IsEnd only when its own sword is dead.
 */
using UnityEngine;
using System.Collections.Generic;

public class TacticsEscape : Tactics
{
    public TacticsEscape(ActorSword actorSword)
    {
        mActor = actorSword;
    }

    public override void DoTactics(float elapseSec)
    {
        if(!mActor.IsAlive)
        {
            IsEnd = true;
            return;
        }
        List<ActorSword> enemys = Singleton<CombatMgr>.instance.GetEnemys(mActor.mTeamId);
        Vector2 myPos = mActor.GetLocalPosition();
        // Dead swords would sort last through float.MaxValue; since GetEnemys already leaves them
        // out, the list ends up ordered by plain distance.
        enemys.Sort((s1, s2) =>
        {
            float d1;
            if(s1.IsAlive)
            {
                d1 = Vector3.Distance(s1.GetLocalPosition(), myPos);
            }
            else
            {
                d1 = float.MaxValue;
            }
            float d2;
            if(s2.IsAlive)
            {
                d2 = Vector3.Distance(s2.GetLocalPosition(), myPos);
            }
            else
            {
                d2 = float.MaxValue;
            }

            if(d1 > d2)
            {
                return 1;
            }
            else if(d1 == d2)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        });
        Vector2 escapeDir = FindEscapeDirection(enemys);
        mActor.AddMove(escapeDir);
    }

    private Vector2 FindEscapeDirection(List<ActorSword> enemys)
    {
        // With no enemies left, the sword keeps moving along its facing direction.
        if(enemys.Count == 0)
        {
            return mActor.GetFaceDiretion().normalized;
        }

        // Example: with this sword at (0,0) and the nearest enemy at (3,4), the flee direction is
        // (-0.6,-0.8).
        Vector2 dir = mActor.GetLocalPosition() - enemys[0].GetLocalPosition();
        return dir.normalized;
    }
}
