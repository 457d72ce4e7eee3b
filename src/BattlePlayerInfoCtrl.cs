/*
 * Shows a battle actor's name label and spaces out level-up popups so that at most one starts per
 * 400 ms. Init binds the actor and creates the queue, so it must run before ShowLevelUp or Update.
 * ShowLevelUp either spawns a popup at once or queues the text. Update then releases queued texts
 * one at a time, oldest first, whenever 400 ms have passed since the last popup started. Example:
 * three tips sent together appear at about t, t+400 ms and t+800 ms.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class BattlePlayerInfoCtrl : MonoBehaviour
{
    public Slider mSldBlood;
    public Slider mSldEnergy;
    public Slider mSldExp;
    public Text mTxtLevel;
    public Text mTxtName;

    private ActorSword mOwner;
    private DateTime mLastShowTime;
    private List<string> mList;

    public void Init(ActorSword actor)
    {
        if (actor == null)
        {
            LogMgr.Log(ClientLogType.Error, "actor is null");
            return;
        }
        mOwner = actor;
        CsvBattleActor csv = actor.mBindBattleActor;
        mTxtName.text = Game.ColorFormat(mOwner.mName, csv.team_color);
        gameObject.name = mOwner.mName;
        mList = new List<string>();
        // Starting from a time far in the past lets the first tip show at once.
        mLastShowTime = new DateTime(2010, 1, 1);
    }

    public void UnInit()
    {
    }
    public void ShowLevelUp(string tips)
    {
        // A tip is shown directly only when nothing is queued, so a new tip never jumps ahead of
        // waiting ones.
        if (mList.Count == 0)
        {
            if ((DateTime.Now - mLastShowTime).TotalMilliseconds > 400)
            {
                GameObject prefab = ResourceMgr.LoadWndMisc("txt_level_up");
                GameObject go = GameObject.Instantiate(prefab);
                // Passing false keeps the prefab's local layout, and SetAsLastSibling draws the
                // popup above the other children.
                go.transform.SetParent(transform, false);
                go.GetComponent<LevelUpTipsCtrl>().StartShow(tips);
                go.transform.SetAsLastSibling();
                mLastShowTime = DateTime.Now;
            }
            else
            {
                mList.Add(tips);
            }
        }
        else
        {
            mList.Add(tips);
        }
    }

    public void Update()
    {
        if (mList.Count != 0)
        {
            if ((DateTime.Now - mLastShowTime).TotalMilliseconds > 400)
            {
                string tips = mList[0];
                // Removing from the front keeps first-in, first-out order.
                mList.RemoveAt(0);
                GameObject prefab = ResourceMgr.LoadWndMisc("txt_level_up");
                GameObject go = GameObject.Instantiate(prefab);
                go.transform.SetParent(transform, false);
                go.GetComponent<LevelUpTipsCtrl>().StartShow(tips);
                go.transform.SetAsLastSibling();
                mLastShowTime = DateTime.Now;
            }
        }
    }
}
