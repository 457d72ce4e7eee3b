/*
 * Chooses the next tactic while wandering: with the nearest valid enemy inside the alert radius it
 * chases if a boost can start and flees if not, and otherwise it keeps wandering. DoWander starts
 * a wander in a random direction.
 */
using UnityEngine;
using System.Collections.Generic;

public class Wander
{
    public static void Next(ActorSword actorSword)
    {
        if (!(actorSword.mCurTactics is TacticsWander))
        {
            LogMgr.Log(ClientLogType.Error, "当前不是wander, {0}", actorSword.mCurTactics.ToString());
            return;
        }

        List<ActorSword> enemys = Singleton<CombatMgr>.instance.GetEnemys(actorSword.mTeamId);
        if(enemys.Count == 0)
        {
            DoWander(actorSword);
        }
        else
        {
            Vector2 myPos = actorSword.GetLocalPosition();
            float min = float.MaxValue;
            ActorSword target = null;
            for(int i = 0; i < enemys.Count; ++i)
            {
                if(!enemys[i].IsAlive)
                {
                    continue;
                }
                float dis = Vector3.Distance(myPos, enemys[i].GetLocalPosition());
                if(dis < min)
                {
                    min = dis;
                    target = enemys[i];
                }
            }

            if (min < actorSword.mBindRobot.alert_radius)
            {
                // Unlike Attack.Next, only CanSpeedUp counts here, so a sword that is mid-boost
                // flees rather than chases.
                if (actorSword.mSpeedUp.CanSpeedUp())
                {
                    Attack.DoAttack(actorSword, target);
                }
                else
                {
                    Escape.DoEscape(actorSword);
                }
               
            }
            else
            {
                DoWander(actorSword);
            }
        }
    }

    public static void DoWander(ActorSword actorSword)
    {
        // An unfinished wander is kept, so repeated calls do not keep changing direction; a new
        // random direction is picked only after the current wander ends or when another tactic is
        // active.
        if (actorSword.mCurTactics is TacticsWander && !actorSword.mCurTactics.IsEnd)
        {
            return;
        }

        Vector2 dir = Random.insideUnitCircle.normalized;
        TacticsWander wander = new TacticsWander(dir, actorSword);
        actorSword.mCurTactics = wander;
    }
}
