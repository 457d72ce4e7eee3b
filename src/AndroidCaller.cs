/*
 * Connects the game to the Android activity for billing and sharing, and to Google Play Games for
 * sign-in and the leaderboard. Init must run first: it calls Together.TGSDK.Initialize, caches the
 * current Unity activity in mAjo and activates Play Games, but only when
 * Game.InAndroidRuntimeOnly() is true. The other native calls check the same condition.
 * AuthPlayGameServices shows a connecting window and starts sign-in. On success LoadLeaderboard
 * fetches scores, then LoadLeaderboardCB merges the remote kill count with the stored local one,
 * hands the result to ME, closes the window, runs the stored callback once and clears
 * PlatformCaller.mIsAuthenticating.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AndroidCaller : Singleton<AndroidCaller>
{
    /// <summary>
    /// The Unity player class and its currentActivity object are set only by Init on Android.
    /// InitIAB, Buy, ConsumeProduct and Share call Java methods on mAjo, so Init must have run
    /// before them.
    /// </summary>
    AndroidJavaClass mAjc;
    AndroidJavaObject mAjo;

    public const string AD_VIDEO_SCENE_ID = "YOUR_AD_VIDEO_SCENE_ID";
    public const string AD_INSTL_SCENE_ID = "YOUR_AD_INSTL_SCENE_ID";
    public const string REMOVE_AD_PRODUCT = "com.soul.removead";

    public const string ADMOB_APP_ID = "YOUR_ADMOB_APP_ID";
    public const string ADMOB_BANNER_ID = "YOUR_ADMOB_BANNER_ID";

    /// <summary>
    /// 认证成功回调
    /// </summary>
    System.Action mSuccAction;


    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // Outside the Android runtime nothing is set up and mAjo stays null. Every later native
        // call repeats this check, so on other platforms it never reaches mAjo.
        if (Game.InAndroidRuntimeOnly())
        {
            Together.TGSDK.Initialize("YOUR_TGSDK_APP_KEY");

            mAjc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            mAjo = mAjc.GetStatic<AndroidJavaObject>("currentActivity");

            // Play Games is activated here, before AuthPlayGameServices or any Social call,
            // because Activate makes it the platform that Social uses.
            InitPlayGameServices();
        }
    }

    /// <summary>
    /// Makes no native call; it only shows a confirm-only dialog with a fixed message and no
    /// callbacks.
    /// </summary>
    public void Restore()
    {
        UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty, "敬请期待", null, null);
    }

    /// <summary>
    /// Passes the key of CsvIab row 1 and the caller's product ID string to the Java initIAB
    /// method. The list that Buy checks is filled separately, by PlatformCallBack.InitIAPCallback
    /// or QueryInventoryFinish.
    /// </summary>
    public void InitIAB(string productIds)
    {
        if (Game.InAndroidRuntimeOnly())
        {
            mAjo.Call("initIAB", CsvIab.GetCsvData(1).key, productIds);
        }
    }

    public void Buy(string productId)
    {
        if (Game.InAndroidRuntimeOnly())
        {
            // A product not listed in PlatformCallBack.mAvaliableProducts is refused with an error
            // log and no Java call. Until an IAP callback fills the list it is empty, so every Buy
            // is refused.
            if (PlatformCallBack.mAvaliableProducts.IndexOf(productId) == -1)
            {
                LogMgr.Log(ClientLogType.Error, "product id = {0} 不可用", productId);
                return;
            }

            mAjo.Call("buy", productId);
        }
    }

    public void ConsumeProduct(string productId)
    {
        if (Game.InAndroidRuntimeOnly())
        {
            // Forwards the product ID to Java unchanged; unlike Buy, it does not check the
            // available list.
            mAjo.Call("consumeProduct", productId);
        }
    }

    /// <summary>
    /// 初始化Play游戏服务
    /// </summary>
    void InitPlayGameServices()
    {
        // Builds a default Play Games client configuration with no extra options, which then
        // initializes the platform instance.
        var config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().
        Build();
        PlayGamesPlatform.InitializeInstance(config);
        // recommended for debugging:
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// 认证Play游戏服务
    /// </summary>
    public void AuthPlayGameServices(System.Action succAction = null)
    {
        LogMgr.Log(ClientLogType.Trace, "PlayGameServices=== 开始认证");
        // Replaces any earlier pending callback. It runs only from LoadLeaderboardCB, so a failed
        // sign-in never calls it.
        mSuccAction = succAction;
        List<string> contents = new List<string>()
        {
            Singleton<LanguageMgr>.instance.GetLanguage(LangKey.NetConnecting1),
            Singleton<LanguageMgr>.instance.GetLanguage(LangKey.NetConnecting2),
            Singleton<LanguageMgr>.instance.GetLanguage(LangKey.NetConnecting3),
            Singleton<LanguageMgr>.instance.GetLanguage(LangKey.NetConnecting4)
        };
        NetConnectingBiz biz = new NetConnectingBiz(contents);
        // This connecting window is closed by PGSAuthCB on failure, or by LoadLeaderboardCB once
        // scores arrive.
        UIWindowMgr.OpenWnd<NetConnectingWnd>(biz);

        // Authentication is asynchronous; PGSAuthCB receives the result.
        Social.localUser.Authenticate(PGSAuthCB);
    }

    /// <summary>
    /// 认证成功回调
    /// </summary>
    /// <param name="isSuccess"></param>
    /// <param name="msg"></param>
    void PGSAuthCB(bool isSuccess, string msg)
    {
        // Success continues into the leaderboard load, which is what closes the window and clears
        // the authenticating flag.
        if (isSuccess)
        {
            LogMgr.Log(ClientLogType.Trace, "PlayGameServices=== 认证成功");
            LoadLeaderboard();
        }
        else
        {
            UIWindowMgr.CloseWnd<NetConnectingWnd>();
            LogMgr.Log(ClientLogType.Trace, "PlayGameServices=== 认证失败, msg = {0}", msg);
            UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty, "请先登录 Play 游戏", null, null);
            // On failure the player falls back to the default local user data.
            // PlatformCaller.mIsAuthenticating is cleared here because LoadLeaderboardCB, which
            // normally clears it, will not run.
            CsvUserData userData = LocalPrefab.GetDefaultUserData();
            Singleton<ME>.instance.UsePlayerData(userData);
            Singleton<PlatformCaller>.instance.mIsAuthenticating = false;
        }
    }

    /// <summary>
    /// 加载排行榜上报的数据
    /// </summary>
    public void LoadLeaderboard()
    {
        // When not signed in this does nothing, so LoadLeaderboardCB is not called.
        if (Social.localUser.authenticated)
        {
            LogMgr.Log(ClientLogType.Trace, "PlayGameServices=== 加载排行榜数据");
            Social.LoadScores(PlatformCaller.LEADERBOARD_SCORE, LoadLeaderboardCB);
        }
    }

    /// <summary>
    /// 排行榜加载完成
    /// </summary>
    /// <param name="scores"></param>
    void LoadLeaderboardCB(IScore[] scores)
    {
        LogMgr.Log(ClientLogType.Trace, "PlayGameServices=== 排行榜数据加载完成");
        if (Social.localUser.authenticated)
        {
            CsvUserData csvUserData = new CsvUserData();

            string id = Social.localUser.id;
            csvUserData.player_id = id;

            // No scores at all gives 0. If scores exist but none belongs to this user, kill_num is
            // left as the new CsvUserData set it.
            if (scores == null || scores.Length == 0)
            {
                LogMgr.Log(ClientLogType.Trace, "PlayGameServices=== 没有积分数据");
                csvUserData.kill_num = 0;
            }
            else
            {
                for (int i = 0; i < scores.Length; i++)
                {
                    LogMgr.Log(ClientLogType.Trace, "PlayGameServices=== id = {0}, score = {1}", scores[i].userID, scores[i].value);
                    // Takes the first entry whose userID matches the signed-in id; the long score
                    // is cast to int.
                    if (scores[i].userID == id)
                    {
                        csvUserData.kill_num = (int)scores[i].value;
                        break;
                    }
                }
            }


            // The higher of the remote and local kill counts wins, and a higher local count is
            // reported back to the leaderboard. Example: remote 30 and local 50 gives 50 and
            // reports 50; remote 30 and local 20 keeps 30 with no report.
            if (LocalPrefab.ContainsPlayerData(id))
            {
                CsvUserData localData = LocalPrefab.GetUserData(id);
                if (localData.kill_num > csvUserData.kill_num)
                {
                    csvUserData.kill_num = localData.kill_num;
                    ReportLeaderboard(PlatformCaller.LEADERBOARD_SCORE, csvUserData.kill_num);
                }
            }

            Singleton<ME>.instance.UsePlayerData(csvUserData);
        }
        else
        {
            // Reached when the user is no longer authenticated by the time the scores return; the
            // default local data is used instead.
            LogMgr.Log(ClientLogType.Trace, "PlayGameServices=== 未认证，使用本地账号");
            CsvUserData userData = LocalPrefab.GetDefaultUserData();
            Singleton<ME>.instance.UsePlayerData(userData);
        }

        if (UIWindowMgr.IsWndOpen<NetConnectingWnd>())
        {
            UIWindowMgr.CloseWnd<NetConnectingWnd>();
        }

        // The success callback is cleared after it runs, so a later leaderboard load does not
        // repeat it.
        if (mSuccAction != null)
        {
            mSuccAction();
            mSuccAction = null;
        }

        Singleton<PlatformCaller>.instance.mIsAuthenticating = false;

    }

    /// <summary>
    /// 上传积分榜
    /// </summary>
    /// <param name="leaderboardId"></param>
    /// <param name="score"></param>
    public void ReportLeaderboard(string leaderboardId, int score)
    {
        // Reporting needs a signed-in user; otherwise the score is dropped with only a trace log.
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(score, leaderboardId, PGSReportLeaderboardCB);
        }
        else
        {
            LogMgr.Log(ClientLogType.Trace, "PlayGameServices=== 未认证");
        }

    }

    /// <summary>
    /// Only logs the report result; a failed report is not retried.
    /// </summary>
    void PGSReportLeaderboardCB(bool isSuccess)
    {
        LogMgr.Log(ClientLogType.Trace, "PlayGameServices=== 上传积分榜isSuccess = {0}", isSuccess);
    }

    /// <summary>
    /// 显示排行榜UI
    /// </summary>
    public void ShowLeaderboard()
    {
        // If signed in, the Play Games leaderboard UI opens; otherwise a dialog asks the player to
        // sign in first.
        if (Social.localUser.authenticated)
        {
            LogMgr.Log(ClientLogType.Trace, "PlayGameServices=== ShowLeaderboard() called");
            Social.ShowLeaderboardUI();
        }
        else
        {
            LogMgr.Log(ClientLogType.Trace, "PlayGameServices=== 未认证");
            UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty, "请先登录 Play 游戏", null, null);
        }

    }

    /// <summary>
    /// 显示成就UI
    /// </summary>
    public void ShowAchievement()
    {
        // Same gate as ShowLeaderboard, but opens the achievements UI.
        if (Social.localUser.authenticated)
        {
            LogMgr.Log(ClientLogType.Trace, "PlayGameServices=== ShowAchievement() called");
            Social.ShowAchievementsUI();
        }
        else
        {
            LogMgr.Log(ClientLogType.Trace, "PlayGameServices=== 未认证");
            UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty, "请先登录 Play 游戏", null, null);
        }
    }

    public void Share(string content, string imgPath, string url, string title)
    {
        if (Game.InAndroidRuntimeOnly())
        {
            // Passes content, image path, URL and title to the Java share method in that order, so
            // the Java side must take the same order.
            mAjo.Call("share", content, imgPath, url, title);
        }
    }


}
