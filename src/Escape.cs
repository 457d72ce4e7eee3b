/*
 * Chooses the next tactic while fleeing: it flees again while the nearest valid enemy is inside
 * the alert radius, and wanders otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class Escape
{

	public static void Next(ActorSword actorSword)
	{
	    // When the current tactic is not a flight, it only logs and changes nothing.
	    if (!(actorSword.mCurTactics is TacticsEscape))
	    {
	        LogMgr.Log(ClientLogType.Error, "当前策略不是escape, {0}", actorSword.mCurTactics.ToString());
            return;
	    }

        List<ActorSword> enemys = Singleton<CombatMgr>.instance.GetEnemys(actorSword.mTeamId);
        if(enemys.Count == 0)
        {
            Wander.DoWander(actorSword);
        }
        else
        {
            Vector2 myPos = actorSword.GetLocalPosition();
            float min = float.MaxValue;
            for (int i = 0; i < enemys.Count; ++i)
            {
                float dis = Vector3.Distance(myPos, enemys[i].GetLocalPosition());
                if (dis < min)
                {
                    min = dis;
                }
            }

            // Boost readiness is not checked here, so a fleeing sword keeps fleeing even once it
            // can boost, until enemies leave the radius.
            if (min < actorSword.mBindRobot.alert_radius)
            {
                DoEscape(actorSword);
            }
            else
            {
                Wander.DoWander(actorSword);
            }
        }
	}

    public static void DoEscape(ActorSword actorSword)
    {
        TacticsEscape escape = new TacticsEscape(actorSword);
        actorSword.mCurTactics = escape;
    }
}
