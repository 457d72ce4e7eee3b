/*
 * Receives billing results from the native side through string-argument methods and applies them
 * to game state. It owns the static mAvaliableProducts list that AndroidCaller.Buy checks, and the
 * IsIAPInit flag. Both are set by InitIAPCallback or QueryInventoryFinish. ExchangePayment grants
 * a bought item to ME and reports the purchase to PlatformCaller. It may also pick a new featured
 * package with a new refresh time. Failure and restore handlers close the connecting window and
 * show a dialog whose confirm resumes the Co_ReliveCountDown coroutine if combat is running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Android回调
/// </summary>
public class PlatformCallBack : MonoBehaviour
{
    /// <summary>
    /// Shared with AndroidCaller.Buy. Each callback that fills it clears it first, so it holds only
    /// the latest set.
    /// </summary>
    public static List<string> mAvaliableProducts = new List<string>();

    /// <summary>
    /// Set true once either init callback completes; nothing here resets it.
    /// </summary>
    public static bool IsIAPInit;

    /// <summary>
    /// 初始化内购成功
    /// </summary>
    /// <param name="productIdsStr">当前可购买商品ID字符串，以#分割</param>
    public void InitIAPCallback(string productIdsStr)
    {
        LogMgr.Log(ClientLogType.Trace, "InitIAPCallback args={0}", productIdsStr);
        mAvaliableProducts.Clear();
        // Product IDs arrive joined by '#', so "a#b" gives two entries. The full list then
        // refreshes the shop, the packages and ME's package data.
        string[] strs = productIdsStr.Split('#');
        if (strs != null)
        {
            for (int i = 0; i < strs.Length; i++)
            {
                mAvaliableProducts.Add(strs[i]);
            }
        }
        else
        {
            LogMgr.Log(ClientLogType.Trace, "strs is null");
        }
        
        CsvShop.RefreshAllItems(mAvaliableProducts);
        CsvPackage.RefreshPackages(mAvaliableProducts);
        Singleton<ME>.instance.RefreshPackage(mAvaliableProducts);
        IsIAPInit = true;
    }

    public void QueryInventoryFinish(string purchasedStr)
    {
        LogMgr.Log(ClientLogType.Trace, "IAB=== QueryInventoryFinish, {0}", purchasedStr);
        // Here the list is rebuilt from every package and shop product in the CSV data plus the
        // remove-ad product, not from the callback argument.
        mAvaliableProducts.Clear();
        foreach (CsvPackage csvPackage in CsvFileMgr.mPackages.Values)
        {
            mAvaliableProducts.Add(csvPackage.ProductId);
        }

        foreach (CsvShop csvShop in CsvFileMgr.mShops.Values)
        {
            mAvaliableProducts.Add(csvShop.ProductId);
        }
        mAvaliableProducts.Add(Singleton<PlatformCaller>.instance.REMOVE_AD_PRODUCT);

        if (!string.IsNullOrEmpty(purchasedStr))
        {
            // Each owned product is passed to ExchangePayment with its ID on both sides of '#'.
            // For example, "p1#p2#" trims to "p1#p2" and sends "p1#p1" then "p2#p2", so each goes
            // through the same grant path as a new purchase.
            string[] sarr = purchasedStr.TrimEnd('#').Split('#');
            for (int i = 0; i < sarr.Length; i++)
            {
                ExchangePayment(sarr[i] + "#" + sarr[i]);
            }
        }
        IsIAPInit = true;

    }

    /// <summary>
    /// 初始化IAP失败
    /// </summary>
    /// <param name="error"></param>
    public void InitIAPFail(string error)
    {
        // Closes the connecting window before showing the store's error text in a confirm-only
        // dialog.
        UIWindowMgr.CloseWnd<NetConnectingWnd>();
        UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty, error, null, null);
    }

    /// <summary>
    /// 兑换支付
    /// </summary>
    /// <param name="args"></param>
    public void ExchangePayment(string args)
    {
        LogMgr.Log(ClientLogType.Trace, "ExchangePayment called args={0}", args);
        // args must be "productId#second"; any other number of parts is logged and ignored with no
        // grant. Below, the second part is passed to PlatformCaller first, as "second#productId".
        string[] strArr = args.Split('#');
        if (strArr.Length != 2)
        {
            //参数错误
            LogMgr.Log(ClientLogType.Error, "参数错误args={0}", args);
            return;
        }

        // Rank before the grant; it is compared below with the rank after the grant to detect a
        // tier change.
        int shopRank = Singleton<ME>.instance.mItemShopRank.Val;

        CsvPackage package = CsvPackage.GetCsvData(strArr[0]);
        CsvShop itemsShop = CsvShop.GetCsvData(strArr[0]);
        // Lookup order is package, then shop item, then remove-ad. Only a package adds base plus
        // extra ink and raises the shop rank by one.
        if (package != null)
        {
            Singleton<ME>.instance.mItemInk.Val += package.base_ink + package.extra_ink;
            Singleton<ME>.instance.LastBuyTime = DateTime.Now;
            Singleton<ME>.instance.mItemShopRank.Val++;
        }
        else if (itemsShop != null)
        {
            Singleton<ME>.instance.mItemInk.Val += itemsShop.ink_num;
            Singleton<ME>.instance.LastBuyTime = DateTime.Now;
        }
        else if (strArr[0] == Singleton<PlatformCaller>.instance.REMOVE_AD_PRODUCT)
        {
            Singleton<ME>.instance.mItemRemoveAd.Val = 1;
            Singleton<ME>.instance.LastBuyTime = DateTime.Now;
        }

        // Called even when the ID matched no product.
        Singleton<PlatformCaller>.instance.ExchangePurchase(strArr[1] + "#" + strArr[0]);

        // 判断购买次数是否发生变化
        int newShopRank = Singleton<ME>.instance.mItemShopRank.Val;
        // Example: if ranks 2 and 3 map to different ShopRankType values, buying a package at rank
        // 2 takes the tier-change branch and picks from the new tier.
        ShopRankType curShopRankType = Game.ToShopRankType(shopRank);
        ShopRankType newShopRankType = Game.ToShopRankType(newShopRank);
        if (curShopRankType != newShopRankType)
        {
            // 购买次数发生变化
            List<CsvPackage> newPackagesList = CsvPackage.GetRankPackage(newShopRankType);
            // Default duration in seconds if the tier has no package list; PackageRefreshTime
            // becomes now plus this.
            int timeLimit = 100;
            if (newPackagesList == null)
            {
                LogMgr.Log(ClientLogType.Error, "list is null");
            }
            else
            {
                if (newPackagesList.Count == 1)
                {
                    // 改阶下只有一种礼包
                    Singleton<ME>.instance.mShopPackageId.Val = newPackagesList[0].id;
                    timeLimit = newPackagesList[0].time_limit;
                }
                else
                {
                    // With int bounds, Random.Range excludes the upper bound, so any index from 0
                    // to Count-1 can be chosen.
                    int random = UnityEngine.Random.Range(0, newPackagesList.Count);
                    Singleton<ME>.instance.mShopPackageId.Val = newPackagesList[random].id;
                    timeLimit = newPackagesList[random].time_limit;
                }
            }
            Singleton<ME>.instance.PackageRefreshTime = DateTime.Now.AddSeconds(timeLimit);
        }
        else if (package != null)
        {
            // 如果购买次数没有发生变化
            // 并且购买的是礼包，需要刷新限时数据
            // 礼包的限时一直按照次数规则刷新
            int timeLimit = 100;
            // Same tier after a package purchase: the featured package is moved to one that
            // differs from the current one.
            List<CsvPackage> newPackagesList = CsvPackage.GetRankPackage(newShopRankType);
            if (newPackagesList == null)
            {
                LogMgr.Log(ClientLogType.Error, "list is null");
            }
            else
            {
                if (newPackagesList.Count == 1)
                {
                    // 改阶下只有一种礼包
                    Singleton<ME>.instance.mShopPackageId.Val = newPackagesList[0].id;
                    timeLimit = newPackagesList[0].time_limit;
                }
                else
                {
                    // Takes the first package whose id differs from the current one, so tier [A,
                    // B] with A current picks B. If every entry equals the current id, neither the
                    // id nor timeLimit changes, and the refresh is 100 seconds away.
                    for (int i = 0; i < newPackagesList.Count; i++)
                    {
                        if (newPackagesList[i].id != Singleton<ME>.instance.mShopPackageId.Val)
                        {
                            Singleton<ME>.instance.mShopPackageId.Val = newPackagesList[i].id;
                            timeLimit = newPackagesList[i].time_limit;
                            break;
                        }
                    }
                }
            }

            Singleton<ME>.instance.PackageRefreshTime = DateTime.Now.AddSeconds(timeLimit);
        }

        if (UIWindowMgr.IsWndOpen<NetConnectingWnd>())
        {
            UIWindowMgr.CloseWnd<NetConnectingWnd>();
        }

        // A purchase made during combat resumes the relive countdown coroutine.
        if (Singleton<CombatMgr>.instance.mIsInCombat)
        {
            Coroutine.ResumeCoroutine("Co_ReliveCountDown");
        }

        
    }

    /// <summary>
    /// 购买货币失败
    /// </summary>
    /// <param name="desc"></param>
    public void BuyFail(string desc)
    {
        // The localized failure text is prefixed to the store's description, and confirming
        // resumes the relive countdown if combat is running. The connecting window is closed right
        // after the dialog opens.
        UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty, Singleton<LanguageMgr>.instance.GetLanguage(LangKey.BuyFail) + desc,
            () =>
            {
                if (Singleton<CombatMgr>.instance.mIsInCombat)
                {
                    Coroutine.ResumeCoroutine("Co_ReliveCountDown");
                }
            }, null);
        UIWindowMgr.CloseWnd<NetConnectingWnd>();
    }

    /// <summary>
    /// 恢复失败
    /// </summary>
    /// <param name="error"></param>
    public void RestoreFail(string error)
    {
        UIWindowMgr.CloseWnd<NetConnectingWnd>();
        // The error is inserted into the localized restore-failure template with string.Format.
        UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty, string.Format(Singleton<LanguageMgr>.instance.GetLanguage(LangKey.RestoreFail), error),
            () =>
            {
                if (Singleton<CombatMgr>.instance.mIsInCombat)
                {
                    Coroutine.ResumeCoroutine("Co_ReliveCountDown");
                }
            }, null);
    }

    /// <summary>
    /// 恢复成功
    /// </summary>
    /// <param name="productIds"></param>
    public void RestoreSuccess(string productIds)
    {
        LogMgr.Log(ClientLogType.Trace, "IAP=== {0}", productIds);

        int productCnt = 0;
        string productStr = Singleton<LanguageMgr>.instance.GetLanguage(LangKey.RestoreResultProductNotFound);
        // Only the remove-ad product is recognized, by a substring match on the raw ID string, so
        // the count is 0 or 1. Any other restored ID leaves the not-found text.
        if (!string.IsNullOrEmpty(productIds))
        {
            if (productIds.Contains(Singleton<PlatformCaller>.instance.REMOVE_AD_PRODUCT))
            {
                productStr = Singleton<LanguageMgr>.instance.GetLanguage(LangKey.RemoveAd);
                productCnt = 1;
            }
        }

        UIWindowMgr.CloseWnd<NetConnectingWnd>();
        // The count and product name fill the localized result template, and confirming resumes
        // the relive countdown in combat.
        UIWindowMgr.OpenConfirmCancelWnd(
            ConfirmCancelWndType.OnlyConfirm,
            string.Empty,
            string.Format(Singleton<LanguageMgr>.instance.GetLanguage(LangKey.RestoreResultCntAndName), productCnt, productStr),
            () => {
                if (Singleton<CombatMgr>.instance.mIsInCombat)
                {
                    Coroutine.ResumeCoroutine("Co_ReliveCountDown");
                }
            },
            null);
    }
}
