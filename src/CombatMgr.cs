/*
 * Singleton that owns one match: the sword list, the scene, the rank entries, pending respawns,
 * dropped energy and which pairs were touching on the last check. Init must run first to create
 * the collections. Start then loads the scene and spawns every configured actor with an
 * invulnerability status, and each Drive ticks living swords, resolves contacts, handles pickups
 * and respawns, in that order. End kills all swords, clears state and unregisters. Swords enter
 * only through CreateActor, which fires mOnAddSword and starts tactics for non-player actors.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CombatMgr : Singleton<CombatMgr>, IDrivedAction
{
    /// <summary>
    /// Entries can be dead, so every loop over this list checks IsAlive.
    /// </summary>
    public List<ActorSword> mActorSwords = new List<ActorSword>();

    /// <summary>
    /// Start sets this flag and End clears it; IsPending reports its inverse.
    /// </summary>
    public bool mIsInCombat = false;

    public Action<ActorSword> mOnAddSword;

    public Action<ActorSword> mOnRemoveSword;

    public int mSceneId;

    public string mMyName;

    /// <summary>
    /// The sword built for the is_me actor; CreateActor replaces it each time that actor respawns.
    /// </summary>
    [NonSerialized]
    public ActorSword mActorSword;

    public SceneEditor mScene;

    /// <summary>
    /// Actors waiting to respawn; DriveRelive counts down their wait times.
    /// </summary>
    public List<ReliveActorData> mReliveList;

    public List<RankPlayer> mRankPlayers;

    /// <summary>
    /// Indexed in step with CsvBattleActor.GetAllActors in Start, so it must hold at least as many
    /// names as there are actors.
    /// </summary>
    private List<string> mAllNames;

    /// <summary>
    /// Keyed by the earlier sword of each pair in mActorSwords, this lists opponents it was bumping
    /// on the last check, so the collision sound plays once per contact instead of every frame.
    /// </summary>
    private Dictionary<ActorSword, List<ActorSword>> mLastCollideDict;

    /// <summary>
    /// Dropped energy not yet collected; PickUp removes entries as they are picked.
    /// </summary>
    public List<EnergyGameObject> mDropList;

    public int mReliveTimes;

    public CsvSkin mSelectSkin;

    /// <summary>
    /// 初始化战斗管理器
    /// </summary>
    public void Init()
    {
        //将战斗管理器注册为可驱动对象
        Singleton<Deamon>.instance.RegisterAsDrivedAction(this);

        // These collections must exist before Start and End run, as both use them without null
        // checks.
        mReliveList = new List<ReliveActorData>();
        mRankPlayers = new List<RankPlayer>();

        
        mAllNames = Singleton<LanguageMgr>.instance.GetAllNames();
        mActorSwords.Clear();

        mLastCollideDict = new Dictionary<ActorSword, List<ActorSword>>();

        mReliveTimes = 0;

        mDropList = new List<EnergyGameObject>();
    }

        /// <summary>
    /// 战斗管理器中可驱动的动作,需要实现IDrivedAction的接口
    /// </summary>
    public bool IsPending()
    {
        // The driven action reports pending whenever no match is running.
        return !mIsInCombat;
    }

    /// <summary>
    /// Order matters: swords move first, so contact and pickup tests see this frame's positions,
    /// and respawns come last, so a new sword is first moved and tested on the next Drive.
    /// </summary>
    public void Drive(float elapseSec)
    {
        for (int i = 0; i < mActorSwords.Count; ++i)
        {
            if (mActorSwords[i].IsAlive)
            {
                mActorSwords[i].Drive(elapseSec);
            }
        }

        CollisionCheck();
        PickUp();

        DriveRelive(elapseSec);
    }

    public void Start()
    {
        Singleton<SoundMgr>.instance.PlayAudio("start", false, true);

        mIsInCombat = true;

        CsvScene csvScene = CsvScene.GetCsvData(mSceneId);
        if (csvScene != null)
        {
            GameObject prefab = ResourceMgr.LoadSceneTile(csvScene.ground_name);
            GameObject sceneObj = GameObject.Instantiate(prefab);
            sceneObj.name = csvScene.ground_name;
            sceneObj.transform.position = Vector3.zero;                                                                                                                                                                                         
            // mScene must be set before the actor loop, because CreateActor places non-player
            // swords with RandomPosInScene.
            mScene = sceneObj.GetComponent<SceneEditor>();
            mScene.Init();
        }
     
        List<CsvBattleActor> battleActors = CsvBattleActor.GetAllActors();
        for (int i = 0; i < battleActors.Count; ++i)
        {
            CsvBattleActor bs = battleActors[i];
            // Actor i takes name i; for the is_me actor both the sword and its rank entry are
            // renamed to mMyName.
            ActorSword actorSword = CreateActor(bs, mAllNames[i]);
            // Rank entries start at zero and are keyed by the actor's csv id, which GetRankPlayer
            // searches.
            RankPlayer rp = new RankPlayer(bs.id, 0, mAllNames[i]);
            if (bs.is_me)
            {
                rp.mName = mMyName;
            }
            mRankPlayers.Add(rp);

            float unBeatableTime;
            // The player and computer actors read separate invulnerability lengths from the
            // general settings.
            if (bs.is_me)
            {
                unBeatableTime = CsvGeneral.GetFloat(GeneralKey.CodePlayerUnBeatableTime);
            }
            else
            {
                unBeatableTime = CsvGeneral.GetFloat(GeneralKey.CodeOtherUnBatableTime);
            }
            var unBeatableStatus = new StatusUnBeatable(actorSword, unBeatableTime);
            actorSword.AddStatus(unBeatableStatus);

            var csvExp = CsvExp.GetCsvData(actorSword.mExp.mLevel);
            actorSword.SetScale(csvExp.scale);
        }
    }

    public void End()
    {
        mIsInCombat = false;
        mOnAddSword = null;
        mOnRemoveSword = null;
        for (int i = 0; i < mActorSwords.Count; ++i)
        {
            // Each sword dies with an empty killer name before the list is cleared.
            mActorSwords[i].Die(string.Empty);
        }
        mActorSwords.Clear();
        mReliveList.Clear();
        // The name list is emptied, so another Start needs Init again to refill it.
        mAllNames.Clear();
        mLastCollideDict.Clear();

        Singleton<Deamon>.instance.UnRegisterAsDrivedAction(this);
    }

    /// <summary>
    /// 得到我的所有敌人
    /// </summary>
    public List<ActorSword> GetEnemys(int teamId)
    {
        // Returns a fresh list, so callers may sort it freely; dead, same-team and invulnerable
        // swords are excluded, so the result may be empty.
        List<ActorSword> enemys = new List<ActorSword>();
        enemys.AddRange(mActorSwords);
        enemys.RemoveAll((e) =>
        {
            if (!e.IsAlive || e.mTeamId == teamId || e.IsUnBeatable())
            {
                return true;
            }
            return false;
        });
        return enemys;
    }

    public void RemoveSword(ActorSword actorSword)
    {
        // Removal and the callback happen only for a sword still in the list, so a repeat call
        // does nothing.
        if(mActorSwords.IndexOf(actorSword) != -1)
        {
            mActorSwords.Remove(actorSword);
            if(mOnRemoveSword != null)
            {
                mOnRemoveSword(actorSword);
            }
        }
    }

    public void ReliveActor(ReliveActorData reliveActorData)
    {
        // At most one pending respawn is kept per CsvBattleActor; a duplicate is logged and
        // dropped, and the earlier wait time stands.
        for(int i = 0; i < mReliveList.Count; ++i)
        {
            if(mReliveList[i].mCsvBattleActor == reliveActorData.mCsvBattleActor)
            {
                LogMgr.Log(ClientLogType.Error, "已经在复活列表中, name = {0}",reliveActorData.mCsvBattleActor.name);
                return;
            }
        }
        mReliveList.Add(reliveActorData);
    }

    #region 碰撞和拾取
    /// <summary>
    /// Tests each unordered pair once, since j starts after i. When exactly one of two touching
    /// enemies is boosting, it kills the other; when both or neither are boosting they only bump,
    /// with a sound on the first frame of contact.
    /// </summary>
    public void CollisionCheck()
    {
        for (int i = 0; i < mActorSwords.Count; ++i)
        {
            ActorSword sword = mActorSwords[i];
            // The entry is created even for dead or invulnerable swords, so later lookups by
            // sword always find it.
            if(!mLastCollideDict.ContainsKey(sword))
            {
                mLastCollideDict.Add(sword, new List<ActorSword>());
            }
            if (!sword.IsAlive || sword.IsUnBeatable())
            {
                continue;
            }
            for (int j = i + 1; j < mActorSwords.Count; ++j)
            {
                // The sword is re-checked on every pass of the inner loop.
                if (!sword.IsAlive)
                {
                    break;
                }
                ActorSword other = mActorSwords[j];
                if (!other.IsAlive || other.IsUnBeatable())
                {
                    continue;
                }
                if (other.mTeamId == sword.mTeamId)
                {
                    continue;
                }

                if (sword.IsTouching(other))
                {
                    // Example: if A is boosting and B is not, A records a kill, B dies with A's
                    // name, and A goes on to be tested against later swords.
                    if (sword.mSpeedUp.IsInSpeedUp() && !other.mSpeedUp.IsInSpeedUp())
                    {
                        sword.Kill();
                        other.Die(sword.mName);
                    }
                    else if (!sword.mSpeedUp.IsInSpeedUp() && other.mSpeedUp.IsInSpeedUp())
                    {
                        other.Kill();
                        sword.Die(other.mName);
                        // The sword has just died, so the rest of its pairs are skipped.
                        break;
                    }
                    else
                    {
                        Vector2 pos = sword.GetLocalPosition();
                        // Plays the sound only on screen and only if this pair was not already
                        // bumping on the last check.
                        if (Singleton<CombatMgr>.instance.mScene.IsInViewPort(pos) && mLastCollideDict[sword].IndexOf(other) == -1)
                        {
                            sword.PlayCollisionAudio();
                        }

                        if(mLastCollideDict[sword].IndexOf(other) == -1)
                        {
                            mLastCollideDict[sword].Add(other);
                        }
                    }
                }
                else
                {
                    // Once the pair separates its entry is removed, so the next contact plays the
                    // sound again.
                    if(mLastCollideDict[sword].IndexOf(other) != -1)
                    {
                        mLastCollideDict[sword].Remove(other);
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each living sword, it first checks energy spawns whose bounding circle reaches the
    /// sword, then the loose dropped energy.
    /// </summary>
    public void PickUp()
    {
        for(int i = 0; i < mActorSwords.Count; ++i)
        {
            ActorSword actor = mActorSwords[i];
            if(!actor.IsAlive)
            {
                continue;
            }

            List<EnergySpawn> energySpawns = mScene.mEnergySpawns;
            for(int j = 0; j < energySpawns.Count; ++j)
            {
                EnergySpawn energySpawn = energySpawns[j];
                float dist = Vector3.Distance(actor.GetLocalPosition(), energySpawn.transform.localPosition);
                // Example: a 6 by 8 spawn has a diagonal of 10, so the sword is tested when its
                // centre lies within 5 plus its outer radius of the spawn's centre.
                float maxDist = Mathf.Sqrt(energySpawn.mWidth * energySpawn.mWidth + energySpawn.mHeight * energySpawn.mHeight);
                float radius = maxDist / 2.0f + actor.GetOuterRadius();
                if(dist > radius)
                {
                    continue;
                }

                PickUpInSpawn(actor, energySpawn);
            }

            //物品掉落处理
            List<EnergyGameObject> removedList = new List<EnergyGameObject>();
            // Collected drops are gathered and removed after this loop, because removing inside
            // the forward loop would skip the next element.
            for (int j = 0; j < mDropList.Count; ++j)
            {
                EnergyGameObject energyGO = mDropList[j].GetComponent<EnergyGameObject>();
                if (energyGO.IsPicked || !energyGO.CanPick)
                {
                    continue;
                }
                GameObject energyObj = mDropList[j].gameObject;
                BoxCollider2D bc = energyObj.GetComponent<BoxCollider2D>();
                // Contact with either the sword's own collider test or its outer test counts as a
                // pickup.
                if (actor.IsTouchingWith(bc) || actor.IsTouchingOuter(bc))
                {
                    energyGO.PickUp(actor);
                    removedList.Add(energyGO);
                }
            }
            for(int j = 0, count = removedList.Count; j < count; ++j)
            {
                EnergyGameObject e = removedList[j];
                mDropList.Remove(e);
            }
        }
    }
    /// <summary>
    /// Every child of the spawn is examined; children are not removed here, so IsPicked and CanPick
    /// filter them on later frames.
    /// </summary>
    private void PickUpInSpawn(ActorSword actor, EnergySpawn spawn)
    {
        for (int i = 0, count = spawn.transform.childCount; i < count; ++i)
        {
            GameObject pickUpObj = spawn.transform.GetChild(i).gameObject;
            EnergyGameObject energyGO = pickUpObj.GetComponent<EnergyGameObject>();
            if (energyGO.IsPicked || !energyGO.CanPick)
            {
                continue;
            }
            BoxCollider2D bc = pickUpObj.GetComponent<BoxCollider2D>();
            if(actor.IsTouchingWith(bc) || actor.IsTouchingOuter(bc))
            {
                energyGO.PickUp(actor);
            }
        }
    }
    #endregion

    /// <summary>
    /// 处理复活
    /// </summary>
    /// <param name="elapseTime">过去的时间</param>
    private void DriveRelive(float elapseTime)
    {
        // Runs in two passes: first every timer is reduced and entries at or below zero are
        // collected, then those entries are removed and respawned, so the list never changes while
        // it is being indexed.
        List<ReliveActorData> willReliveList = new List<ReliveActorData>();
        for(int i = mReliveList.Count, j = 0; j < i; ++j)
        {
            //更新需要复活的角色时间状态
            mReliveList[j].mWaitTime -= elapseTime;
            // Example: a wait of 2.0 with 0.5 s steps reaches 0 on the fourth call and respawns
            // then.
            if(mReliveList[j].mWaitTime <= 0)
            {
                willReliveList.Add(mReliveList[j]);
            }
        }
        for(int i = 0; i < willReliveList.Count; ++i)
        {
            mReliveList.Remove(willReliveList[i]);
            CsvBattleActor battleActor = willReliveList[i].mCsvBattleActor;
            // A respawned sword keeps the entry's name, kill count and level but gets a random
            // position.
            ActorSword actorSword = CreateActor(battleActor, willReliveList[i].mName);
            actorSword.mKillNum = willReliveList[i].mScore;
            Vector2 reliveAt = Singleton<CombatMgr>.instance.mScene.RandomPosInScene();
            // This placement also covers the is_me sword, which CreateActor does not move.
            actorSword.LocalMoveTo(reliveAt);

            actorSword.mExp.SetLevel(willReliveList[i].mLevel);

            var csvExp = CsvExp.GetCsvData(willReliveList[i].mLevel);
            actorSword.SetScale(csvExp.scale);

            // Respawns always use the player's invulnerability length, for computer actors as
            // well.
            var unBeatableStatus = new StatusUnBeatable(actorSword, CsvGeneral.GetFloat(GeneralKey.CodePlayerUnBeatableTime));
            actorSword.AddStatus(unBeatableStatus);
        }
        willReliveList.Clear();
    }

    /// <summary>
    /// 创建角色，并进入战斗系统
    /// </summary>
    /// <param name="csvBattleActor">战斗演员.</param>
    /// <param name="name">Name.</param>
    private ActorSword CreateActor(CsvBattleActor csvBattleActor, string name)
    {
        // The is_me actor uses the selected skin's prefab, others the prefab in their own row. The
        // is_me sword becomes mActorSword and is not moved here; others are named and put at a
        // random point. mOnAddSword fires before tactics start.
        string prefabName = csvBattleActor.prefab_name;
        if (csvBattleActor.is_me)
        {
            prefabName = mSelectSkin.prefab_name;
        }
        ActorSword actorSword = new ActorSword(csvBattleActor, prefabName);
        actorSword.mTeamId = csvBattleActor.team_id;
        if (csvBattleActor.is_me)
        {
            mActorSword = actorSword;
            mActorSword.SetName(mMyName);
        }
        else
        {
            actorSword.SetName(name);
            Vector2 pos = Singleton<CombatMgr>.instance.mScene.RandomPosInScene();
            actorSword.LocalMoveTo(pos);
        }
        mActorSwords.Add(actorSword);
        if (mOnAddSword != null)
        {
            mOnAddSword(actorSword);
        }

        if(!csvBattleActor.is_me)
        {
            actorSword.StartTactics();
        }

        return actorSword;
    }

    public RankPlayer GetRankPlayer(int id)
    {
        // Linear search by player id; returns null when no entry matches.
        for(int i = 0; i < mRankPlayers.Count; ++i)
        {
            if(mRankPlayers[i].mPlayerId == id)
            {
                return mRankPlayers[i];
            }
        }
        return null;
    }
}
