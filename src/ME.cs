/*
 * Singleton player profile: Init loads name, ink, shop, skin, sound and other settings from local
 * storage into Item wrappers whose setters save changes back. After Init registers with Deamon,
 * Drive ticks a heartbeat that calls OnHeartBeat_UserRecord every HEARTBEAT_USER_RECORD seconds.
 * That handler halves the shop rank after a period without purchases and rotates the offered shop
 * package when its refresh time passes. RefreshPackage fills an empty package or clears one whose
 * product is unavailable, and UsePlayerData must be called before the kill count changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ME : Singleton<ME>, IDrivedAction {
	private string mName;
    public ItemInk mItemInk;
    public ItemShopRank mItemShopRank;
    private DateTime mLastBuyTime;
    public ItemPackageId mShopPackageId;
    private DateTime mPackageRefreshTime;
    private Heartbeat mHeartbeat;
    /// <summary>
    /// Rank decay period in seconds; the config value is in hours, e.g. 2 gives 7200.
    /// </summary>
    private int mShopRankRefreshSec;
	public ItemSkinId mItemSkinId;
    public ItemHisKill mItemHisKill;
	public ItemSoundLevel mItemSoundLevel;
	public ItemHandleType mItemHandleType;
	public ItemLanguage mItemLanguage;
	public ItemRemoveAd mItemRemoveAd;

	public string Name {
		get { return mName; }
		set {
			if (value != mName) {
				mName = value;
				LocalPrefab.SetString(LocalPrefab.Key.Name, mName);
			}
		}
	}

    /// <summary>
    /// Saved as seconds via Game.ToSeconds and read back in Init through Game.GetDateTime.
    /// </summary>
    public DateTime LastBuyTime
    {
        get { return mLastBuyTime; }
        set
        {
            mLastBuyTime = value;
            LocalPrefab.SetInt(LocalPrefab.Key.LastBuyTime, Game.ToSeconds(mLastBuyTime));
        }
    }

    public DateTime PackageRefreshTime
    {
        get { return mPackageRefreshTime; }
        set
        {
            mPackageRefreshTime = value;
            LocalPrefab.SetInt(LocalPrefab.Key.ShopPackageRefreshTime, Game.ToSeconds(mPackageRefreshTime));
        }
    }

	public void Init() {
        // Registered before any field is set, which is why Drive checks mHeartbeat for null.
        Singleton<Deamon>.instance.RegisterAsDrivedAction(this);
		mName = LocalPrefab.GetString(LocalPrefab.Key.Name, string.Empty);
        mItemInk = new ItemInk(LocalPrefab.GetInt(LocalPrefab.Key.InkNum, 0));
        mItemShopRank = new ItemShopRank(LocalPrefab.GetInt(LocalPrefab.Key.ShopRank, 0));

        int tmpSec = LocalPrefab.GetInt(LocalPrefab.Key.LastBuyTime, 0);
        mLastBuyTime = Game.GetDateTime(tmpSec);
        mShopPackageId = new ItemPackageId(LocalPrefab.GetInt(LocalPrefab.Key.ShopPackageId, 0));
        tmpSec = LocalPrefab.GetInt(LocalPrefab.Key.ShopPackageRefreshTime, 0);
        mPackageRefreshTime = Game.GetDateTime(tmpSec);

        // A stored refresh time already in the past is pushed forward by the package's time_limit,
        // or by 100 seconds if its row is missing.
        if(mPackageRefreshTime < DateTime.Now)
        {
            CsvPackage csvData = CsvPackage.GetCsvData(mShopPackageId.Val);
            int refreshSec = 100;
            if(csvData != null)
            {
                refreshSec = csvData.time_limit;
            }
            PackageRefreshTime = DateTime.Now.AddSeconds(refreshSec);
        }

        mItemSkinId = new ItemSkinId(LocalPrefab.GetInt(LocalPrefab.Key.SkinId, 0));

        mItemHisKill = new ItemHisKill();

        mItemSoundLevel = new ItemSoundLevel(LocalPrefab.GetInt(LocalPrefab.Key.SoundLevel, 0));

		mItemHandleType = new ItemHandleType(LocalPrefab.GetInt(LocalPrefab.Key.HandleType, 0));

		mItemLanguage = new ItemLanguage(LocalPrefab.GetInt(LocalPrefab.Key.Language, 0));

		mItemRemoveAd = new ItemRemoveAd(LocalPrefab.GetInt(LocalPrefab.Key.RemoveAd, 0));

        mShopRankRefreshSec = CsvGeneral.GetInt(GeneralKey.CodeShopRankRefresh) * 3600;

        mHeartbeat = new Heartbeat();
        mHeartbeat.SetHeartbeatInterval(HeartbeatType.UserRecord, HeartbeatConst.HEARTBEAT_USER_RECORD);
        mHeartbeat.RegisterHeartbeat(HeartbeatType.UserRecord, OnHeartBeat_UserRecord);

        // Level maps to volume in quarters: 4 gives 1.0, 2 gives 0.5.
        Singleton<SoundMgr>.instance.AudioVolume = mItemSoundLevel.Val / 4f;
	}

    /// <summary>
    /// Runs on each heartbeat tick. Rank decay resets LastBuyTime to now, so it happens at most
    /// once per refresh period, and a new package is forced only when halving crosses a rank-type
    /// boundary.
    /// </summary>
    void OnHeartBeat_UserRecord()
    {
        if(mLastBuyTime != Game.mFromDate)
        {
            if((DateTime.Now - mLastBuyTime).TotalSeconds >= mShopRankRefreshSec)
            {
                //刷新ShopRank
                LastBuyTime = DateTime.Now;
                int oldRank = mItemShopRank.Val;
                // Halves, rounding up: 5 becomes 3, 1 stays 1, 0 stays 0.
                mItemShopRank.Val = Mathf.CeilToInt(mItemShopRank.Val / 2f);
                int newRank = mItemShopRank.Val;
                ShopRankType oldShopRankType = Game.ToShopRankType(oldRank);
                ShopRankType newShopRankType = Game.ToShopRankType(newRank);

                if(oldShopRankType != newShopRankType)
                {
                    List<CsvPackage> rankList = CsvPackage.GetRankPackage(newShopRankType);
                    int refreshSec = 100;
                    // With no list, the package id is kept but its refresh time still moves 100
                    // seconds ahead.
                    if(rankList == null)
                    {
                        LogMgr.Log(ClientLogType.Error, "list is null");
                    }
                    else if(rankList.Count == 1)
                    {
                        Singleton<ME>.instance.mShopPackageId.Val = rankList[0].id;
                        refreshSec = rankList[0].time_limit;
                    }
                    else
                    {
                        // The integer Random.Range excludes its upper bound, so any index in the
                        // list can be chosen.
                        int packageIndex = UnityEngine.Random.Range(0, rankList.Count);
                        Singleton<ME>.instance.mShopPackageId.Val = rankList[packageIndex].id;
                        refreshSec = rankList[packageIndex].time_limit;
                    }

                    Singleton<ME>.instance.PackageRefreshTime = DateTime.Now.AddSeconds(refreshSec);
                }
            }
        }

        // Once the refresh time passes, a package for the current rank is chosen, different from
        // the current one where possible.
        if(DateTime.Now > PackageRefreshTime)
        {
            //刷新ShopPackageId After PackageRefreshTime
            ShopRankType rankType = Game.ToShopRankType(mItemShopRank.Val);
            List<CsvPackage> rankList = CsvPackage.GetRankPackage(rankType);
            int packageId = 0;
            int refreshSec = 100;
            if(rankList != null)
            {
                if(rankList.Count == 1)
                {
                    packageId = rankList[0].id;
                    refreshSec = rankList[0].time_limit;
                }
                else
                {
                    // Takes the first entry whose id differs from the current one: with [A, B, C],
                    // current A yields B and current B yields A. If every id matches or the list
                    // is null, packageId stays 0, so the package is cleared and retried in 100
                    // seconds.
                    for(int i = 0; i < rankList.Count; ++i)
                    {
                        if(rankList[i].id != Singleton<ME>.instance.mShopPackageId.Val)
                        {
                            packageId = rankList[i].id;
                            refreshSec = rankList[i].time_limit;
                            break;
                        }
                    }
                }
            }

            mShopPackageId.Val = packageId;
            PackageRefreshTime = DateTime.Now.AddSeconds(refreshSec);
        }
    }

    /// <summary>
    /// Always reports no pending work to the driver.
    /// </summary>
    public bool IsPending()
    {
        return false;
    }

	public void Drive(float elapseTime) {
        if(mHeartbeat != null)
        {
            mHeartbeat.Drive();
        }
	}

    /// <summary>
    /// An empty package (id 0) gets one for the current rank without checking availability.
    /// Otherwise the current package is cleared when its row is missing or its ProductId is not in
    /// avaliableProduct, and the heartbeat refills it after 100 seconds.
    /// </summary>
    public void RefreshPackage(List<string> avaliableProduct)
    {
        //packageId = 0, return
        if(mShopPackageId.Val == 0)
        {
            ShopRankType rankType = Game.ToShopRankType(mItemShopRank.Val);
            List<CsvPackage> rankList = CsvPackage.GetRankPackage(rankType);
            if(rankList != null)
            {
                if (rankList.Count == 1)
                {
                    mShopPackageId.Val = rankList[0].id;
                    PackageRefreshTime = DateTime.Now.AddSeconds(rankList[0].time_limit);
                }
                else
                {
                    int packageIndex = UnityEngine.Random.Range(0, rankList.Count);
                    mShopPackageId.Val = rankList[packageIndex].id;
                    PackageRefreshTime = DateTime.Now.AddSeconds(rankList[packageIndex].time_limit);
                }
            }
            return;
        }
        CsvPackage csvData = CsvPackage.GetCsvData(mShopPackageId.Val);
        if(csvData == null || avaliableProduct.IndexOf(csvData.ProductId) == -1)
        {
            //not in avaliableProduct, clear package
            mShopPackageId.Val = 0;
            PackageRefreshTime = DateTime.Now.AddSeconds(100);
        }
    }

    /// <summary>
    /// Binds the kill record so ItemHisKill saves changes into it, loading kill_num at once.
    /// </summary>
    public void UsePlayerData(CsvUserData csvUserData)
    {
        mItemHisKill.BindUserData(csvUserData);
    }
}
