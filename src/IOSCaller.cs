/*
 * Routes iOS-only features through native plugin functions, and Game Center through Unity's Social
 * API. Each native wrapper first checks Game.InIOSRuntimeOnly, so off iOS the call does nothing.
 * Sign-in opens a connecting window. On failure, GCAuthCB falls back to default user data. On
 * success it goes on to load the leaderboard, and LoadLeaderboardCB builds the player's data,
 * closes the window and runs the stored success action. mSuccAction is the state carried across
 * that asynchronous chain.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class IOSCaller : Singleton<IOSCaller>
{
    public const string AD_VIDEO_SCENE_ID = "YOUR_TGSDK_IOS_VIDEO_SCENE_ID";
    public const string AD_INSTL_SCENE_ID = "YOUR_TGSDK_IOS_INSTL_SCENE_ID";
    public const string REMOVE_AD_PRODUCT = "com.soul2.removead";

	public const string ADMOB_APP_ID = "YOUR_ADMOB_IOS_APP_ID";
	public const string ADMOB_BANNER_ID = "YOUR_ADMOB_IOS_BANNER_ID";

	/// <summary>
	/// Set by AuthenticateLocalPlayer and run then cleared by LoadLeaderboardCB, so it fires at
	/// most once per load; the failure branch of GCAuthCB neither runs nor clears it.
	/// </summary>
	private Action mSuccAction;

    /// <summary>
    /// These entry points are looked up in the app binary itself ("__Internal") and exist only in
    /// an iOS build, which is why every public wrapper below checks the platform before calling
    /// them.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _Share(string content, string imgPath, string url);
    [DllImport("__Internal")]
    private static extern void _InitIAP(string productIdsStr);
    [DllImport("__Internal")]
    private static extern void _Buy(string productId);
    [DllImport("__Internal")]
    private static extern void _ExchangePurchaseSucc(string arg);
    [DllImport("__Internal")]
    private static extern void _QuitGame();
    [DllImport("__Internal")]
    private static extern void _Restore();

    /// <summary>
    /// PlatformCaller.Init sets TGSDK.SDKInitFinishedCallback before calling this, so the ad
    /// preload starts once the SDK reports it is ready.
    /// </summary>
    public void Init()
    {
        if (Game.InIOSRuntimeOnly())
            Together.TGSDK.Initialize("YOUR_TGSDK_IOS_APP_ID");
    }
    public void Share(string content, string imgPath, string url)
    {
        if (Game.InIOSRuntimeOnly())
            _Share(content, imgPath, url);
    }
    /// <summary>
    /// Receives the '#'-joined id list built by PlatformCaller.InitIAP and passes it to native code
    /// unchanged.
    /// </summary>
    public void InitIAP(string productIdsStr)
    {
        if (Game.InIOSRuntimeOnly())
            _InitIAP(productIdsStr);
    }
    public void Buy(string productId)
    {
        if (Game.InIOSRuntimeOnly())
            _Buy(productId);
    }
    /// <summary>
    /// Receives the purchase argument from PlatformCaller.ExchangePurchase and passes it on whole.
    /// </summary>
    public void ExchangePurchaseSucc(string arg)
    {
        if (Game.InIOSRuntimeOnly())
            _ExchangePurchaseSucc(arg);
    }

	public void QuitGame()
	{
		if (Game.InIOSRuntimeOnly())
			_QuitGame();
	}

    public void Restore()
    {
        if (Game.InIOSRuntimeOnly())
            _Restore();
    }

    #region GameCenter
    /// <summary>
    /// GC认证
    /// </summary>
    public void AuthenticateLocalPlayer(Action succAction = null)
    {
        LogMgr.Log(ClientLogType.Trace, "GameCenter=== 开始认证");
		// Stored before Authenticate starts, because the asynchronous chain ending in
		// LoadLeaderboardCB reads it later; a null argument means nothing runs at the end.
		mSuccAction = succAction;
		List<string> label = new List<string>{
			Singleton<LanguageMgr>.instance.GetLanguage(LangKey.NetConnecting1),
			Singleton<LanguageMgr>.instance.GetLanguage(LangKey.NetConnecting2),
			Singleton<LanguageMgr>.instance.GetLanguage(LangKey.NetConnecting3),
			Singleton<LanguageMgr>.instance.GetLanguage(LangKey.NetConnecting4)
		};
		// The connecting window stays open until GCAuthCB fails or LoadLeaderboardCB finishes.
		NetConnectingBiz biz = new NetConnectingBiz(label);
		UIWindowMgr.OpenWnd<NetConnectingWnd>(biz);
        Social.localUser.Authenticate(GCAuthCB);
    }

    /// <summary>
    /// GC认证回调
    /// </summary>
    private void GCAuthCB(bool isSuccess, string msg)
    {
        if (isSuccess)
        {
            LogMgr.Log(ClientLogType.Trace, string.Format("GameCenter=== 认证成功, msg = {0}", msg));
            this.LoadLeaderboard();
        }
        else
        {
            // On failure the window closes, a one-button notice with text 67 appears, and ME still
            // receives player data, here the defaults.
            UIWindowMgr.CloseWnd<NetConnectingWnd>(false);
            LogMgr.Log(ClientLogType.Trace, string.Format("GameCenter=== 认证失败, msg = {0}", msg));
			UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty,
				Singleton<LanguageMgr>.instance.GetLanguage(67), null, null);
            CsvUserData defaultData = LocalPrefab.GetDefaultUserData();
            Singleton<ME>.instance.UsePlayerData(defaultData);
        }
    }

    /// <summary>
    /// 开始加载排行榜
    /// </summary>
    public void LoadLeaderboard()
    {
        // Without sign-in nothing is requested, so LoadLeaderboardCB is not reached from this
        // call.
        if (Social.localUser.authenticated)
        {
            LogMgr.Log(ClientLogType.Trace, "GameCenter=== 开始加载排行榜");
            Social.LoadScores(PlatformCaller.LEADERBOARD_SCORE, this.LoadLeaderboardCB);
        }
    }

    private void LoadLeaderboardCB(UnityEngine.SocialPlatforms.IScore[] scores)
    {
        LogMgr.Log(ClientLogType.Trace, "GameCenter=== 排行榜加载回调");
        if (Social.localUser.authenticated)
        {
            string playerId = Social.localUser.id;
            CsvUserData userData = new CsvUserData();
            userData.player_id = playerId;

            // An empty or missing score list starts the kill count at 0.
            if (scores == null || scores.Length == 0)
            {
                LogMgr.Log(ClientLogType.Trace, "GameCenter=== 没有排行榜数据");
                userData.kill_num = 0;
            }
            else
            {
                // Stops at the first entry whose userID equals the local player id; when none
                // matches, kill_num keeps whatever new CsvUserData set. The score is cast to int.
                for (int i = 0;i < scores.Length; i ++)
                {
                    LogMgr.Log(ClientLogType.Trace, string.Format("GameCenter=== id = {0}, val = {1}", scores[i].userID, scores[i].value));
                    if (scores[i].userID == playerId)
                    {
                        userData.kill_num = (int)scores[i].value; 
                        break;
                    }
                }
            }

            // The higher count wins. If the board says 12 and the local save says 20, kill_num
            // becomes 20 and 20 is reported back. If the board says 20 and local says 12, 20 stays
            // and nothing is reported.
            if (LocalPrefab.ContainsPlayerData(playerId))
            {
                CsvUserData oldData = LocalPrefab.GetUserData(playerId);
                if (oldData.kill_num > userData.kill_num)
                {
                    userData.kill_num = oldData.kill_num;
                    this.ReportLeaderboard(PlatformCaller.LEADERBOARD_SCORE, userData.kill_num);
                }
            }

            Singleton<ME>.instance.UsePlayerData(userData);
        }
        else
        {
            CsvUserData defaultData = LocalPrefab.GetDefaultUserData();
            Singleton<ME>.instance.UsePlayerData(defaultData);
        }

		// Checked first because LoadLeaderboard is public and can run without this class having
		// opened the window.
		if (UIWindowMgr.IsWndOpen<NetConnectingWnd>())
        	UIWindowMgr.CloseWnd<NetConnectingWnd>(false);
        
        // Cleared after running so a later leaderboard load does not repeat the action.
        if (mSuccAction != null)
        {
            mSuccAction.Invoke();
            mSuccAction = null;
        }
    }

    public void ReportLeaderboard(string leaderboardId, int score)
    {
        if (Social.localUser.authenticated)
        {
            // The result only reaches GCReportLeaderboardCB, which logs it.
            Social.ReportScore(score, leaderboardId, GCReportLeaderboardCB);
        }
        else
        {
            LogMgr.Log(ClientLogType.Trace, "GameCenter=== 未认证");
        }
    }

    /// <summary>
    /// 上传排行榜回调
    /// </summary>
    private void GCReportLeaderboardCB(bool isSuccess)
    {
        LogMgr.Log(ClientLogType.Trace, string.Format("GameCenter=== 上传排行榜isSuccess = {0}", isSuccess));
    }

    /// <summary>
    /// 显示本地排行榜
    /// </summary>
    public void ShowLeaderboard()
    {
        // When not signed in, the same notice (text 67) as a failed sign-in is shown.
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            LogMgr.Log(ClientLogType.Trace, "GameCenter=== 未认证");
			UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty,
				Singleton<LanguageMgr>.instance.GetLanguage(67), null, null);
        }
    }
    #endregion
}
