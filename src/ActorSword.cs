/*
 * Sword fighter built on Actor, tying a battle-table row and a robot template to movement,
 * speed-up, experience and tactics helpers. Each frame Drive runs the base actions and statuses,
 * then the heartbeat, current tactics, movement and speed-up. StartTactics registers a periodic
 * heartbeat that advances whichever tactic is current. Die records the killer and pose, clears
 * helpers, and during combat starts a coroutine that plays a breaking animation and scatters
 * energy drops. After a one-second wait, it opens the relive window for the local player or
 * removes the robot and schedules its revival.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 剑类，继承实体
/// </summary>
public class ActorSword : Actor
{
    public string mName;

    /// <summary>
    /// 队伍id
    /// </summary>
    public int mTeamId;

    public AttribExp mExp; 

    /// <summary>
    /// 当前策略
    /// </summary>
    public Tactics mCurTactics;

    /// <summary>
    /// 杀人数
    /// </summary>
    public int mKillNum;

    public CsvBattleActor mBindBattleActor;

    public CsvRobot mBindRobot;

    public Move mMove;

    public string mKiller;

    public Vector2 mDiePos;
    public Vector3 mDieAngle;

    /// <summary>
    /// 当前的能力等级
    /// </summary>
    public ActorAbility mCurAbility;

    /// <summary>
    /// 冲刺
    /// </summary>
    public SpeedUp mSpeedUp;

    /// <summary>
    /// 等级升变时通知
    /// </summary>
    public System.Action<ActorSword, int> mActionLevelUp;

    /// <summary>
    /// OnCreate runs first so the game object exists before anything else is bound.
    /// </summary>
    public ActorSword(CsvBattleActor csvBattleActor, string prefabName)
    {
        OnCreate(prefabName, ActorType.Role);
        mBindBattleActor = csvBattleActor;
        mBindRobot = CsvRobot.GetCsvData(mBindBattleActor.robot_template);
        // AttribExp is handed OnLevelUp as its level-change callback.
        mExp = new AttribExp(this.OnLevelUp);
        mKillNum = 0;
        mMove = new Move(this);
        mKiller = string.Empty;
        mSpeedUp = new SpeedUp(this);
    }

    public void AddMove(Vector2 direction)
    {
        mMove.AddMove(direction);
    }

    /// <summary>
    /// 名字
    /// </summary>
    public override void SetName(string name)
    {
        mName = name;
        base.SetName(name);
    }

    public override void Drive(float elapseSec)
    {
        base.Drive(elapseSec);

        // Die nulls mHeartbeat, mCurTactics and mSpeedUp, so these checks keep Drive usable after
        // death. mMove is never cleared and keeps being driven.
        if (mHeartbeat != null)
        {
            mHeartbeat.Drive();
        }

        if (mCurTactics != null)
        {
            mCurTactics.DoTactics(elapseSec);
        }

        if (mMove != null)
        {
            mMove.Drive(elapseSec);
        }

        if (mSpeedUp != null)
        {
            mSpeedUp.Drive(elapseSec);
        }
    }

    /// <summary>
    /// 注册心跳做策略
    /// </summary>
    public void StartTactics()
    {
        // This must be called after construction; the interval comes from the CodeTacticsTime
        // general setting.
        mHeartbeat.RegisterHeartbeat(HeartbeatType.Tactics, OnHeartbeat_Tactics);
        mHeartbeat.SetHeartbeatInterval(HeartbeatType.Tactics, CsvGeneral.GetFloat(GeneralKey.CodeTacticsTime));
    }

    private void OnHeartbeat_Tactics()
    {
        // With no tactic, wandering starts; otherwise the current tactic type advances. Any other
        // Tactics subclass gets no step here.
        if (mCurTactics == null)
        {
            Wander.DoWander(this);
        }
        else if (mCurTactics is TacticsWander)
        {
            Wander.Next(this);
        }
        else if (mCurTactics is TacticsAttack)
        {
            Attack.Next(this);
        }
        else if (mCurTactics is TacticsEscape)
        {
            Escape.Next(this);
        }
    }

    public void OnLevelUp(int level)
    {
        // Scale follows the new level's CsvExp row, and only then are listeners notified.
        var csv = CsvExp.GetCsvData(level);
        this.SetScale(csv.scale);

        if (mActionLevelUp != null)
        {
            this.mActionLevelUp(this, level);
        }
    }

    public override void Die(string killer)
    {
        // This guard makes Die run once, so a second kill neither overwrites the killer nor drops
        // energy again.
        if (!this.IsAlive)
            return;

        mKiller = killer;
        // The pose must be read before base.Die destroys the game object, because the getters
        // return zero afterwards.
        mDiePos = GetLocalPosition();
        mDieAngle = GetLocalEulerAngles();
        base.Die(killer);
        mHeartbeat = null;
        mCurTactics = null;

        mSpeedUp = null;

        // The coroutine name includes mName, one per sword.
        if (Singleton<CombatMgr>.instance.mIsInCombat)
        {
            // 打开复活广告的时候，角色暂时不会被剔除，但是DropList会增加，所以这里必须要做判断
            Coroutine.DispatchService(Co_Die(), null, null, string.Format("Co_Die_{0}", mName));
        }
    }

    /// <summary>
    /// 掉落
    /// </summary>
    private void Drop()
    {
        // The total is current exp plus the require_exp of up to five lower levels, never below
        // level 1. For example, at level 3 the loop adds levels 2 and 1.
        int allExp = mExp.Val;
        for (int lv = mExp.mLevel - 1; lv >= Mathf.Max(mExp.mLevel - 5, 1); lv--)
        {
            allExp += CsvExp.GetCsvData(lv).require_exp;
        }

        int dropCount = 0;
        int dropEnergy = 0;
        float range = 0.2f;
        // Examples: allExp 240 gives range 0.8, energy ceil(5.001)=6 and 30 drops; 100 gives 0.4,
        // 4 and 25; 40 gives 0.3, 2 and 20; 20 gives 0.2, 1 and 20.
        if (allExp > 120)
        {
            range = 1f - 48f/allExp;
            dropEnergy = Mathf.CeilToInt(allExp / 60f + 1.001f);
            dropCount = 30;
        }
        else if (allExp > 60)
        {
            range = 0.4f;
            dropEnergy = 4;
            dropCount = allExp / 4;
        }
        else if (allExp > 30)
        {
            range = 0.3f;
            dropEnergy = 2;
            dropCount = allExp / 2;
        }
        else
        {
            range = 0.2f;
            dropEnergy = 1;
            dropCount = allExp;
        }

        // Targets may land up to 1.3 units outside the scene's bounds.
        float xMin = Singleton<CombatMgr>.instance.mScene.mXMin - 1.3f;
        float xMax = Singleton<CombatMgr>.instance.mScene.mXMax + 1.3f;
        float yMin = Singleton<CombatMgr>.instance.mScene.mYMin - 1.3f;
        float yMax = Singleton<CombatMgr>.instance.mScene.mYMax + 1.3f;

        var csv = CsvEnergy.GetCsvData(2);
        for (int i = 0; i < dropCount; i++)
        {
            // Each target lies within 3 × range of the death point; range 0.4 allows up to 1.2
            // units.
            var toPos = mDiePos + Random.insideUnitCircle * 3 * range;
            toPos.x = Mathf.Min(toPos.x, xMax);
            toPos.x = Mathf.Max(toPos.x, xMin);
            toPos.y = Mathf.Min(toPos.y, yMax);
            toPos.y = Mathf.Max(toPos.y, yMin);

            var prefabGo = ResourceMgr.LoadScenePrefab(csv.prefab_name);

            GameObject dropGo = GameObject.Instantiate(prefabGo);
            // Every drop starts at the death point at z 25. SetParent(null, false) leaves it at
            // the scene root.
            dropGo.transform.localPosition = new Vector3(mDiePos.x, mDiePos.y, 25);
            dropGo.name = string.Format("{0}({1}, {2})", mName, toPos.x, toPos.y);
            dropGo.transform.SetParent(null, false);

            // 本地缩放
            dropGo.transform.localScale = Vector3.one*range;

            var ctrl = dropGo.GetComponent<EnergyGameObject>();
            ctrl.Init(csv, dropEnergy, null);
            Singleton<CombatMgr>.instance.mDropList.Add(ctrl);

            var mp = dropGo.AddComponent<MovePosition>();
            mp.time = 1f;
            // On arrival, the drop is made pickable and its MovePosition component removed. The
            // null check uses Unity's destroyed-object comparison.
            mp.StartMove(mDiePos, toPos, () =>
            {
                if (mp != null)
                {
                    ctrl.CanPick = true;
                    GameObject.Destroy(mp);
                }
            });
        }
    }

    /// <summary>
    /// This is the local player's choice not to revive: battle and settings windows close, the
    /// lobby opens, combat ends and the gamelobby scene loads.
    /// </summary>
    private void OnDie()
    {
        UIWindowMgr.CloseWnd<BattleWnd>(false);
        if (UIWindowMgr.IsWndOpen<SettingWnd>())
        {
            UIWindowMgr.CloseWnd<SettingWnd>(false);
        }
        UIWindowMgr.OpenWnd<GameLobbyWnd>();

        Singleton<CombatMgr>.instance.End();
        SceneManager.LoadScene("gamelobby");
    }

    private void OnRelive()
    {
        // This is an immediate revive (delay 0) at the death point, with the level reduced by five
        // but not below 1.
        ReliveActorData reliveData = new ReliveActorData(mBindBattleActor, mKillNum, 0, mName, mDiePos, Mathf.Max(mExp.mLevel - 5, 1));
        Singleton<CombatMgr>.instance.RemoveSword(this);
        Singleton<CombatMgr>.instance.ReliveActor(reliveData);
    }

    IEnumerator Co_Die()
    {
        // The break effect uses the captured death pose, and drops spawn straight away, before the
        // wait.
        var prefabGo = ResourceMgr.LoadActor("suijian2");
        GameObject dieGo = GameObject.Instantiate(prefabGo);
        dieGo.transform.localPosition = mDiePos;
        dieGo.transform.localEulerAngles = mDieAngle;
        var animator = dieGo.GetComponent<Animator>();
        animator.Play("die");
        Drop();

        // The death sound plays only when the death point is inside the viewport.
        if (Singleton<CombatMgr>.instance.mScene.IsInViewPort(mDiePos))
        {
            var au = dieGo.GetComponent<AudioSource>();
            au.volume = Singleton<SoundMgr>.instance.AudioVolume;
            au.clip = ResourceMgr.LoadAudio("die");
            au.Play();
        }

        yield return new WaitForSeconds(1);

        if (mBindBattleActor.is_me)
        {
            ReliveWndBiz wndBiz = new ReliveWndBiz(OnDie, OnRelive);
            UIWindowMgr.OpenWnd<ReliveWnd>(wndBiz);
        }
        else
        {
            Singleton<CombatMgr>.instance.RemoveSword(this);
            // A robot killed by the local player moves to the next robot template, capped at 3: 2
            // becomes 3, and 3 stays 3.
            if (mKiller == Singleton<ME>.instance.Name)
            {
                mBindBattleActor.robot_template = Mathf.Min(mBindBattleActor.robot_template + 1, 3);
            }
            ReliveActorData reliveData = new ReliveActorData(mBindBattleActor, mKillNum, mBindBattleActor.relive_time, mName, mDiePos, Mathf.Max(mExp.mLevel - 5, 1));
            Singleton<CombatMgr>.instance.ReliveActor(reliveData);
        }
    }

    public void Kill()
    {
        ++mKillNum;

        // Only the local player's sword updates the stored personal best, and only when strictly
        // above it, before reporting to the leaderboard. Every sword updates its rank score below.
        if (mBindBattleActor.is_me && mKillNum > Singleton<ME>.instance.mItemHisKill.Val)
        {
            Singleton<ME>.instance.mItemHisKill.Val = mKillNum;
            Singleton<PlatformCaller>.instance.ReportLeaderboard(PlatformCaller.LEADERBOARD_SCORE, mKillNum);
        }

        // 更新全局排行榜
        RankPlayer rp = Singleton<CombatMgr>.instance.GetRankPlayer(mBindBattleActor.id);
        rp.mScore = mKillNum;
    }

    /// <summary>
    /// 是否处于无敌状态
    /// </summary>
    public bool IsUnBeatable()
    {
        // Only mStatus is checked. A status added this frame sits in mAddStatus and is not seen
        // until the next Drive merges it.
        for (int i = 0; i < mStatus.Count; i++)
        {
            var status = mStatus[i];
            if (status is StatusUnBeatable)
                return true;
        }
        return false;
    }

    public void EndUnBeatableStatus()
    {
        if (IsUnBeatable())
        {
            for (int i = 0; i < mStatus.Count; ++i)
            {
                var status = mStatus[i];
                if (status is StatusUnBeatable)
                {
                    // End only marks each unbeatable status; it leaves the list at the next
                    // DriveStatus.
                    status.End();
                }
            }
        }
    }

    public void PlayDie(string name)
    {
        // This plays the named break animation at the current pose, without drops or sound.
        // Without a game object, the pose getters give zero.
        var prefabGo = ResourceMgr.LoadActor(name);
        GameObject dieGo = GameObject.Instantiate(prefabGo);
        dieGo.transform.localPosition = GetLocalPosition();
        dieGo.transform.localEulerAngles = GetLocalEulerAngles();
        var animator = dieGo.GetComponent<Animator>();
        animator.Play("die");
    }

    public StatusUnBeatable GetUnBeatableStatus()
    {
        if (IsUnBeatable())
        {
            for (int i = 0; i < mStatus.Count; ++i)
            {
                // This returns the first unbeatable status in list order.
                if (mStatus[i] is StatusUnBeatable)
                {
                    return mStatus[i] as StatusUnBeatable;
                }
            }
        }
        return null;
    }
}
