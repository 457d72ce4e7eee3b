/*
 * Drives the in-battle HUD. On open it subscribes to the combat manager's sword add and remove
 * events, to the speed button's pointer events and to the handedness setting, and on close it
 * removes each of those subscriptions before tearing down the widgets. Every added actor gets an
 * info widget under mPlayers, stored in mActorDict. Update walks that dictionary each frame to
 * keep each widget over its actor on screen, or hide it once the actor is dead. Update also
 * refreshes the local actor's experience bar, level text, speed button state and score, and copies
 * the drop list count into mDropNum.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗界面
/// </summary>
public class BattleWnd : WindowBase
{
    [Header("左右手握球的操控点")]
    public DragHandleCtrl mDragHandleLeft;
    [Header("所有的bot，and player的位置")]
    public Transform mPlayers;

    [Header("我的经验条")]
    public Slider mSldExp;
    public Text mTxtLevel;

    [Header("加速按钮")]
    public PressCtrl mBtnSpeedUp;

    [Header("排行前10 暂时用数字")]
    public ImgNumCtrl mImgNumCtrl;

    [Header("左手位置")]
    public Vector3 mLeftPos;

    [Header("右手位置")]
    public Vector3 mRightPos;

    /// <summary>
    /// 掉落物的数量
    /// </summary>
    public int mDropNum;

    /// <summary>
    /// Maps each tracked actor to its info widget. Every key is also subscribed to OnLevelUp, so
    /// removing a key must go with unsubscribing it, as OnRemovePlayer and OnWndClose both do.
    /// </summary>
    Dictionary<ActorSword, BattlePlayerInfoCtrl> mActorDict;

    public override void OnWndOpen(WindowBiz biz)
    {
        base.OnWndOpen(biz);
        mDragHandleLeft.OnWndOpen();
        mBtnSpeedUp.OnWndOpen();
        // Rebuilt on every open, and it must exist before OnAddPlayer is subscribed below, because
        // that handler reads it.
        mActorDict = new Dictionary<ActorSword, BattlePlayerInfoCtrl>();
        Singleton<CombatMgr>.instance.mOnAddSword += this.OnAddPlayer;
        Singleton<CombatMgr>.instance.mOnRemoveSword += this.OnRemovePlayer;
        mBtnSpeedUp.mOnPointerDown += this.OnBtn_SpeedDown;
        mBtnSpeedUp.mOnPointerUp += this.OnBtn_SpeedUp;
        Singleton<ME>.instance.mItemHandleType.mOnValChange += this.OnChange_HandleType;

        // A value of 0 puts the drag handle at mLeftPos and the speed button at mRightPos; any
        // other value swaps them. OnChange_HandleType repeats this rule, so the two copies must
        // change together.
        if (Singleton<ME>.instance.mItemHandleType.Val == 0)
        {
            mDragHandleLeft.GetComponent<RectTransform>().anchoredPosition = mLeftPos;
            mBtnSpeedUp.GetComponent<RectTransform>().anchoredPosition = mRightPos;
        }
        else
        {
            mDragHandleLeft.GetComponent<RectTransform>().anchoredPosition = mRightPos;
            mBtnSpeedUp.GetComponent<RectTransform>().anchoredPosition = mLeftPos;
        }

        // The score display starts at 0 and only changes once Update finds a rank entry for the
        // local actor.
        this.mImgNumCtrl.SetNum(0);
    }

    public override void OnWndClose()
    {
        mDragHandleLeft.OnWndClose();
        Singleton<CombatMgr>.instance.mOnAddSword -= this.OnAddPlayer;
        Singleton<CombatMgr>.instance.mOnRemoveSword -= this.OnRemovePlayer;
        mBtnSpeedUp.mOnPointerDown -= this.OnBtn_SpeedDown;
        mBtnSpeedUp.mOnPointerUp -= this.OnBtn_SpeedUp;
        Singleton<ME>.instance.mItemHandleType.mOnValChange -= this.OnChange_HandleType;

        // Each widget is released and its actor's level-up handler detached before the dictionary
        // is cleared. Otherwise an actor that outlives this window would still call OnLevelUp.
        foreach (var kv in mActorDict)
        {
            kv.Value.UnInit();
            kv.Key.mActionLevelUp -= this.OnLevelUp;
        }
        mActorDict.Clear();

        // Every child still under mPlayers is gathered first and then destroyed in a second pass,
        // so the destroy loop never indexes the transform it is emptying.
        List<GameObject> go_list = new List<GameObject>();
        for (int i = 0; i < mPlayers.childCount; i++)
        {
            go_list.Add(mPlayers.GetChild(i).gameObject);
        }
        for (int i = 0; i < go_list.Count; i++)
        {
            GameObject.Destroy(go_list[i]);
        }
        go_list.Clear();

        // The base close runs only after all subscriptions and widgets are gone.
        base.OnWndClose();
    }

    private void OnAddPlayer(ActorSword actor)
    {
        // A duplicate actor is logged and ignored, so each actor has at most one widget and one
        // level-up subscription.
        if (mActorDict.ContainsKey(actor))
        {
            LogMgr.Log(ClientLogType.Error, "actor 已经在列表, name = {0}", actor.mName);
            return;
        }

        GameObject prefab = ResourceMgr.LoadWndMisc("battle_player_info_ctrl");
        if (prefab == null)
        {
            LogMgr.Log(ClientLogType.Error, "prefab is null");
            return;
        }

        GameObject go = GameObject.Instantiate(prefab);
        BattlePlayerInfoCtrl ctrl = go.GetComponent<BattlePlayerInfoCtrl>();
        if (ctrl == null)
        {
            LogMgr.Log(ClientLogType.Error, "ctrl is null");
            return;
        }

        ctrl.Init(actor);
        // The widget is parented with worldPositionStays false. Its world position is then set
        // from the actor's position, using the same ToUGUIPos conversion that Update applies every
        // frame.
        go.transform.SetParent(mPlayers, false);
        go.transform.position = UIWindowMgr.ToUGUIPos(actor.GetWorldPosition());
        mActorDict.Add(actor, ctrl);
        
        // The actor is subscribed only after it is inserted, so the containment check in OnLevelUp
        // passes for it.
        actor.mActionLevelUp += this.OnLevelUp;
    }

    private void OnLevelUp(ActorSword actorSword,int level)
    {
        // Level-ups from actors without a widget are logged and ignored.
        if (!mActorDict.ContainsKey(actorSword))
        {
            LogMgr.Log(ClientLogType.Error, "actor dict 不包含{0}", actorSword.mName);
            return;
        }

        // Only the local player's actor shows a tip. The new level selects a CsvExp row, and that
        // row's level_up_tips id is resolved through LanguageMgr.
        if (actorSword.mBindBattleActor.is_me)
        {
            CsvExp csv = CsvExp.GetCsvData(level);
            string tips = Singleton<LanguageMgr>.instance.GetLanguage(csv.level_up_tips);
            mActorDict[actorSword].ShowLevelUp(tips);
        }
    }

    private void OnRemovePlayer(ActorSword actor)
    {
        // Unknown actors are ignored without logging. A known actor is released, its widget
        // destroyed, the actor removed and then unsubscribed.
        if (mActorDict.ContainsKey(actor))
        {
            BattlePlayerInfoCtrl ctrl = mActorDict[actor];
            ctrl.UnInit();
            GameObject.Destroy(ctrl.gameObject);
            mActorDict.Remove(actor);
            actor.mActionLevelUp -= this.OnLevelUp;
        }
    }

    void Update()
    {
        foreach (var kv in mActorDict)
        {
            // A dead actor's widget is hidden but stays tracked until OnRemovePlayer drops it.
            if (!kv.Key.IsAlive)
            {
                kv.Value.gameObject.SetActive(false);
                continue;
            }

            kv.Value.transform.position = UIWindowMgr.ToUGUIPos(kv.Key.GetWorldPosition());
        }

        ActorSword actor = Singleton<CombatMgr>.instance.mActorSword;
        if (actor != null && actor.mExp != null)
        {
            // Fill ratio uses float division; for example, 30 experience out of a 120 maximum
            // gives 0.25.
            this.mSldExp.value = (float)actor.mExp.Val / actor.mExp.GetExpMax();
            this.mTxtLevel.text = $"Lv.{actor.mExp.mLevel}";
        }

        // The button is interactable only when the local actor exists, has a speed-up component
        // and CanSpeedUp is true. In every other case it is disabled.
        if (actor != null && actor.mSpeedUp != null && actor.mSpeedUp.CanSpeedUp())
        {
            this.mBtnSpeedUp.SetInteratable(true);
        }
        else
        {
            this.mBtnSpeedUp.SetInteratable(false);
        }

        // The rank is looked up by the bound battle actor's id. When there is no local actor or no
        // entry, the score keeps its last shown value.
        RankPlayer rankPlayer = actor != null ? Singleton<CombatMgr>.instance.GetRankPlayer(actor.mBindBattleActor.id) : null;
        if (rankPlayer != null)
        {
            this.mImgNumCtrl.SetNum(rankPlayer.mScore);
        }

        // When the drop list is null, mDropNum keeps its previous count.
        if (Singleton<CombatMgr>.instance.mDropList != null)
        {
            mDropNum = Singleton<CombatMgr>.instance.mDropList.Count;
        }
    }

    /// <summary>
    /// 退出按钮
    /// </summary>
    public void OnBtn_Quit()
    {
        // Closes this window, opens the lobby window, ends combat, then loads the "gamelobby"
        // scene, in that order.
        UIWindowMgr.CloseWnd<BattleWnd>(false);
        UIWindowMgr.OpenWnd<GameLobbyWnd>(null);
        Singleton<CombatMgr>.instance.End();
        UnityEngine.SceneManagement.SceneManager.LoadScene("gamelobby");
    }

    /// <summary>
    /// 加速按钮按下事件
    /// </summary>
    public void OnBtn_SpeedDown()
    {
        ActorSword actor = Singleton<CombatMgr>.instance.mActorSword;
        // Repeats the check that Update uses for interactability, so a press never starts a
        // speed-up that is unavailable.
        if (actor != null && actor.mSpeedUp != null && actor.mSpeedUp.CanSpeedUp())
        {
            Singleton<CombatMgr>.instance.mActorSword.mSpeedUp.Start();
        }
    }

    public void OnBtn_SpeedUp()
    {

    }

    public void OnChange_HandleType(int oldVal, int newVal)
    {
        // Reapplies the layout rule from OnWndOpen whenever the handle-type setting changes while
        // the window is open.
        if (Singleton<ME>.instance.mItemHandleType.Val == 0)
        {
            mDragHandleLeft.GetComponent<RectTransform>().anchoredPosition = mLeftPos;
            mBtnSpeedUp.GetComponent<RectTransform>().anchoredPosition = mRightPos;
        }
        else
        {
            mDragHandleLeft.GetComponent<RectTransform>().anchoredPosition = mRightPos;
            mBtnSpeedUp.GetComponent<RectTransform>().anchoredPosition = mLeftPos;
        }
    }

    /// <summary>
    /// 设置按钮
    /// </summary>
    public void OnBtn_Setting()
    {
        // Plays the click sound, then opens the settings window over the battle.
        Singleton<SoundMgr>.instance.PlayAudio("btn_click", false, true);
        UIWindowMgr.OpenWnd<SettingWnd>(null);
    }
}
