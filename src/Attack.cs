/*
 * Chooses a computer sword's next tactic while it is chasing. It finds the nearest valid enemy;
 * inside the alert radius it keeps chasing while a boost is ready or running and otherwise flees,
 * and with no enemy near, or none at all, it wanders. DoAttack installs a new chase toward a given
 * target.
 */
using UnityEngine;
using System.Collections.Generic;

public class Attack
{
    public static void Next(ActorSword actorSword)
    {
        // Acts only when the current tactic is a chase; otherwise it logs and leaves the tactic
        // unchanged.
        if (!(actorSword.mCurTactics is TacticsAttack))
        {
            LogMgr.Log(ClientLogType.Error, "当前策略不是attack, {0}", actorSword.mCurTactics.ToString());
            return;
        }
        List<ActorSword> enemys = Singleton<CombatMgr>.instance.GetEnemys(actorSword.mTeamId);
        if (enemys.Count == 0)
        {
            Wander.DoWander(actorSword);
        }
        else
        {
            Vector2 myPos = actorSword.GetLocalPosition();
            float min = float.MaxValue;
            ActorSword target = null;
            for (int i = 0; i < enemys.Count; ++i)
            {
                float dis = Vector3.Distance(myPos, enemys[i].GetLocalPosition());
                if (dis < min)
                {
                    min = dis;
                    target = enemys[i];
                }
            }

            // Example: with alert_radius 5, an enemy at 3 with a boost ready is chased, an enemy
            // at 3 during cooldown causes flight, and an enemy at 7 causes wandering.
            if (min < actorSword.mBindRobot.alert_radius)
            {
                /*1. 可以加速，就去追敌人
                 *2. 不能加速了，就逃跑
                 */
                if (actorSword.mSpeedUp.CanSpeedUp() || actorSword.mSpeedUp.IsInSpeedUp())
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
                Wander.DoWander(actorSword);
            }
        }
    }

    public static void DoAttack(ActorSword actorSword, ActorSword target)
    {
        TacticsAttack attack = new TacticsAttack(actorSword, target);
        actorSword.mCurTactics = attack;
    }
}
