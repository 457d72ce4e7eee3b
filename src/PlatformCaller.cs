/*
 * Chooses the Android or iOS implementation for ads, in-app purchases, sharing and leaderboards,
 * and keeps the ad state. Each per-platform id property returns the Android value, the iOS value,
 * or an empty string elsewhere. Init comes first: it registers the TGSDK init callback, starts the
 * platform caller and initializes AdMob. The init callback then calls PreloadAd, which wires every
 * TGSDK ad callback. mIsInInstlShow and mIsInVideoShow are set when an ad is shown and read on
 * close to grant ink or fire the video-close event; Time.timeScale is 0 between show and close.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GoogleMobileAds.Api;


public class PlatformCaller : Singleton<PlatformCaller>
{
    /// <summary>
    /// Like every id property here, it checks Android first, then iOS, and falls back to an empty
    /// string in the editor or on other platforms.
    /// </summary>
    public string AD_VIDEO_SCENE_ID
    {
        get
        {
            if (Game.InAndroidRuntimeOnly())
                return "YOUR_TGSDK_ANDROID_VIDEO_SCENE_ID";
            else if (Game.InIOSRuntimeOnly())
                return "YOUR_TGSDK_IOS_VIDEO_SCENE_ID";
            return string.Empty;
        }
    }
    public string AD_INSTL_SCENE_ID
    {
        get
        {
            if (Game.InAndroidRuntimeOnly())
                return "YOUR_TGSDK_ANDROID_INSTL_SCENE_ID";
            else if (Game.InIOSRuntimeOnly())
                return "YOUR_TGSDK_IOS_INSTL_SCENE_ID";
            return string.Empty;
        }
    }
    /// <summary>
    /// InitIAP appends this id last to the product list, and ExchangePurchase does not consume it
    /// on Android.
    /// </summary>
    public string REMOVE_AD_PRODUCT
    {
        get
        {
            if (Game.InAndroidRuntimeOnly())
                return "com.soul.removead";
            else if (Game.InIOSRuntimeOnly())
                return "com.soul2.removead";
            return string.Empty;
        }
    }

    public string ADMOB_APP_ID
    {
        get
        {
            if (Game.InAndroidRuntimeOnly())
                return "YOUR_ADMOB_ANDROID_APP_ID";
            else if (Game.InIOSRuntimeOnly())
                return "YOUR_ADMOB_IOS_APP_ID";
            return string.Empty;
        }
    }

    public string ADMOB_BANNER_ID
    {
        get
        {
            if (Game.InAndroidRuntimeOnly())
                return "YOUR_ADMOB_ANDROID_BANNER_ID";
            else if (Game.InIOSRuntimeOnly())
                return "YOUR_ADMOB_IOS_BANNER_ID";
            return string.Empty;
        }
    }

    /// <summary>
    /// Each flag is true from ShowInstlAd or ShowVideoAd until the ad closes or fails to show;
    /// AdCloseCallback reads them to choose the ink bonus or the close event.
    /// </summary>
    private bool mIsInInstlShow;
    private bool mIsInVideoShow;

    /// <summary>
    /// The one AdMob banner now shown, or null; ShowBanner replaces it and CloseBanner destroys it.
    /// </summary>
    private BannerView bannerView;


    public void Init()
    {
        // Clears both ad flags and the sign-in flag before any SDK starts.
        mIsInInstlShow = false;
        mIsInVideoShow = false;
        mIsAuthenticating = false;


        // Registered before the platform Init starts the TGSDK, so it is in place when the SDK
        // reports ready; PreloadAd runs only from here.
        Together.TGSDK.SDKInitFinishedCallback = (msg) =>
        {
            Log("TGSDK finished : " + msg);
            this.PreloadAd();
        };

        if (Game.InAndroidRuntimeOnly())
            Singleton<AndroidCaller>.instance.Init();
        else if (Game.InIOSRuntimeOnly())
            Singleton<IOSCaller>.instance.Init();

        // AdMob starts only on a device, using the app id for the current platform.
        if (Game.InAndroidRuntimeOnly() || Game.InIOSRuntimeOnly())
        {
            MobileAds.Initialize(ADMOB_APP_ID);
            LogMgr.Log(ClientLogType.Trace, string.Format("AdBanner=== init appId = {0}", ADMOB_APP_ID));
        }
    }

    public void Log(string message)
    {
        Debug.Log("[TGSDK-Unity]  " + message);
    }

    /// <summary>
    /// Replaces every TGSDK callback and then starts the preload, so the handlers exist before any
    /// ad is shown through them.
    /// </summary>
    public void PreloadAd()
    {
        Together.TGSDK.PreloadAdSuccessCallback = (msg) =>
        {
            Log("PreloadAdSuccessCallback : " + msg);
            // The success message is a comma-separated list of scenes. For each scene the four
            // named parameters are logged, with the given defaults shown when the scene does not
            // define them.
            string[] scenes = System.Text.RegularExpressions.Regex.Split(msg, ",", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            foreach (string scene in scenes)
            {
                Log(string.Format("TGSDK Scene [{0}] Parameter [intParam] = {1}", scene, Together.TGSDK.GetIntParameterFromAdScene(scene, "intParam", -44)));
                Log(string.Format("TGSDK Scene [{0}] Parameter [floatParam] = {1}", scene, Together.TGSDK.GetFloatParameterFromAdScene(scene, "floatParam", -44.44f)));
                Log(string.Format("TGSDK Scene [{0}] Parameter [stringParam] = {1}", scene, Together.TGSDK.GetStringParameterFromAdScene(scene, "stringParam", "NONE")));
                Log(string.Format("TGSDK Scene [{0}] Parameter [imageParam] = {1}", scene, Together.TGSDK.GetStringParameterFromAdScene(scene, "imageParam", string.Empty)));
            }
        };

        Together.TGSDK.PreloadAdFailedCallback = (msg) =>
        {
            Log("PreloadAdFailedCallback : " + msg);
        };

        Together.TGSDK.CPAdLoadedCallback = (msg) =>
        {
            Log("CPAdLoadedCallback : " + msg);
        };

        Together.TGSDK.VideoAdLoadedCallback = (msg) =>
        {
            Log("VideoAdLoadedCallback : " + msg);
        };

        Together.TGSDK.AdShowSuccessCallback = (msg) =>
        {
            // The game is paused while an ad is on screen; AdCloseCallback sets timeScale back to
            // 1.
            Time.timeScale = 0;
            Log("AdShowSuccessCallback : " + msg);
        };

        Together.TGSDK.AdShowFailedCallback = (msg) =>
        {
            Log("AdShowFailedCallback : " + msg);
            // Both flags are cleared so a failed show grants no ink and fires no close event.
            mIsInInstlShow = false;
            mIsInVideoShow = false;
        };

        Together.TGSDK.AdCompleteCallback = (msg) =>
        {
            Log("AdCompleteCallback : " + msg);
        };

        Together.TGSDK.AdCloseCallback = (msg) =>
        {
            Log("AdCloseCallback : " + msg);
            // A closing interstitial adds Game.InstlInkBonus ink to ME's ink item. The flag is
            // cleared first, so a repeated close callback grants nothing.
            if(mIsInInstlShow){
                mIsInInstlShow = false;
                Singleton<ME>.instance.mItemInk.Val += Game.InstlInkBonus();
            }
            Time.timeScale = 1;
            // A video close only fires EVENT_VIDEO_AD_CLOSE; nothing is granted here or in
            // AdRewardSuccessCallback, which only logs.
            if (mIsInVideoShow)
            {
                mIsInVideoShow = false;
                EventMgr.FireEvent(EventMgrEventType.EVENT_VIDEO_AD_CLOSE);
            }
        };

        Together.TGSDK.AdClickCallback = (msg) =>
        {
            Log("AdClickCallback : " + msg);
        };

        Together.TGSDK.AdRewardSuccessCallback = (msg) =>
        {
            Log("AdRewardSuccessCallback : " + msg);
        };

        Together.TGSDK.AdRewardFailedCallback = (msg) =>
        {
            Log("AdRewardFailedCallback : " + msg);
        };

        Together.TGSDK.PreloadAd();
    }

    public bool CanShowAd(string sceneId)
    {
        return Together.TGSDK.CouldShowAd(sceneId);
    }

    /// <summary>
    /// When the scene has a CP image, the CP view is shown and its close reported before the normal
    /// ad is shown.
    /// </summary>
    private void ShowAd(string sceneid)
    {
        string cpImagePath = Together.TGSDK.GetCPImagePath(sceneid);
        if (cpImagePath != null)
        {
            Log("cpImagePath : " + cpImagePath);
            Together.TGSDK.ShowCPView(sceneid);
            Together.TGSDK.ReportCPClose(sceneid);
        }
        Together.TGSDK.ShowAd(sceneid);
    }

    public void ShowVideoAd()
    {
        if (Together.TGSDK.CouldShowAd(AD_VIDEO_SCENE_ID))
        {
            // Set before ShowAd so the close callback knows a video was on screen; when the scene
            // cannot show, only a log line results.
            mIsInVideoShow = true;
            ShowAd(AD_VIDEO_SCENE_ID);
        }
        else
        {
            Log("Scene " + AD_VIDEO_SCENE_ID + " could not to show");
        }
    }

    public void ShowInstlAd()
    {
        if (Together.TGSDK.CouldShowAd(AD_INSTL_SCENE_ID))
        {
            mIsInInstlShow = true;
            ShowAd(AD_INSTL_SCENE_ID);
        }
        else
        {
            Log("Scene " + AD_INSTL_SCENE_ID + " could not to show");
        }
    }

    public void Share(string content, string imgPath, string url)
    {
        if (Game.InIOSRuntimeOnly())
            Singleton<IOSCaller>.instance.Share(content, imgPath, url);
        else if (Game.InAndroidRuntimeOnly())
            Singleton<AndroidCaller>.instance.Share(
                content, imgPath, url, Singleton<LanguageMgr>.instance.GetLanguage(66));
    }

    /// <summary>
    /// Joins ids with '#': packages first, then shop items, then the remove-ad id. For example,
    /// packages p1 and p2 with shop item s1 give "p1#p2#s1#" followed by the remove-ad id.
    /// </summary>
    public void InitIAP()
    {
        string productIdsStr = string.Empty;
        List<CsvPackage> packages = CsvPackage.GetAllPackages();
        for (int i = 0; i < packages.Count; i ++)
        {
            productIdsStr += packages[i].ProductId;
            if (i != packages.Count - 1)
                productIdsStr += "#";
        }
        List<CsvShop> shopItems = CsvShop.GetAllItems();
        for (int i = 0; i < shopItems.Count; i ++)
        {
            productIdsStr += "#" + shopItems[i].ProductId;
        }
        productIdsStr += "#" + REMOVE_AD_PRODUCT;
        if (Game.InAndroidRuntimeOnly())
            Singleton<AndroidCaller>.instance.InitIAB(productIdsStr);
        else if (Game.InIOSRuntimeOnly())
            Singleton<IOSCaller>.instance.InitIAP(productIdsStr);
    }
    /// <summary>
    /// Both platforms open a connecting window with four localized texts (54–57 on Android, 50–53
    /// on iOS) before starting the native purchase; the window is not closed here, and nothing
    /// happens elsewhere.
    /// </summary>
    public void Buy(string productId)
    {
        if (Game.InAndroidRuntimeOnly())
        {
            List<string> label = new List<string>{
                Singleton<LanguageMgr>.instance.GetLanguage(54),
                Singleton<LanguageMgr>.instance.GetLanguage(55),
                Singleton<LanguageMgr>.instance.GetLanguage(56),
                Singleton<LanguageMgr>.instance.GetLanguage(57)
            };
            NetConnectingBiz biz = new NetConnectingBiz(label);
            UIWindowMgr.OpenWnd<NetConnectingWnd>(biz);
            Singleton<AndroidCaller>.instance.Buy(productId);
        }
        else if (Game.InIOSRuntimeOnly())
        {
            List<string> label = new List<string>{
                Singleton<LanguageMgr>.instance.GetLanguage(50),
                Singleton<LanguageMgr>.instance.GetLanguage(51),
                Singleton<LanguageMgr>.instance.GetLanguage(52),
                Singleton<LanguageMgr>.instance.GetLanguage(53)
            };
            NetConnectingBiz biz = new NetConnectingBiz(label);
            UIWindowMgr.OpenWnd<NetConnectingWnd>(biz);
            Singleton<IOSCaller>.instance.Buy(productId);
        }
    }

    public void ExchangePurchase(string args)
    {
        if (Game.InAndroidRuntimeOnly())
        {
            // On Android the argument must split on '#' into exactly two parts, and the first is
            // the product id; "gem#x" consumes gem, while the remove-ad product is not consumed.
            // iOS gets the whole string.
            string[] splits = args.Split('#');
            if (splits.Length == 2 && splits[0] != REMOVE_AD_PRODUCT)
                Singleton<AndroidCaller>.instance.ConsumeProduct(splits[0]);
        }
        else if (Game.InIOSRuntimeOnly())
        {
            Singleton<IOSCaller>.instance.ExchangePurchaseSucc(args);
        }
    }

    /// <summary>
    /// Outside Android and iOS a notice is shown instead.
    /// </summary>
    public void Restore()
    {
        if (Game.InAndroidRuntimeOnly())
            Singleton<AndroidCaller>.instance.Restore();
        else if (Game.InIOSRuntimeOnly())
            Singleton<IOSCaller>.instance.Restore();
        else
            UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty,
                "敬请期待", null, null);
    }

    public void ShowBanner()
    {
        if (Game.InAndroidRuntimeOnly() || Game.InIOSRuntimeOnly())
        {
            // The old banner is destroyed first, so at most one exists; the new one uses the
            // standard size, sits at the bottom and loads with an empty request.
            CloseBanner();
            bannerView = new BannerView(ADMOB_BANNER_ID, AdSize.Banner, AdPosition.Bottom);

            // Called when an ad request has successfully loaded.
            bannerView.OnAdLoaded += HandleOnAdLoaded;
            // Called when an ad request failed to load.
            bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
            // Called when an ad is clicked.
            bannerView.OnAdOpening += HandleOnAdOpened;
            // Called when the user returned from the app after an ad click.
            bannerView.OnAdClosed += HandleOnAdClosed;
            // Called when the ad click caused the user to leave the application.
            bannerView.OnAdLeavingApplication += HandleOnAdLeftApplication;

            AdRequest request = new AdRequest.Builder().Build();
            // Load the banner with the request.
            bannerView.LoadAd(request);
            LogMgr.Log(ClientLogType.Trace, "AdBanner=== show banner called");
        }
    }

    public void CloseBanner()
    {
        // Does nothing when no banner exists; clearing the field lets ShowBanner create a fresh
        // one.
        if (bannerView != null)
        {
            bannerView.Destroy();
            bannerView = null;
        }
    }

    #region Banner callback handlers

    /// <summary>
    /// The banner handlers only write to the Unity log; none changes game state.
    /// </summary>
    private void HandleOnAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("AdBanner=== HandleAdLoaded event received");
    }

    private void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("AdBanner=== HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    private void HandleOnAdOpened(object sender, EventArgs args)
    {
        Debug.Log("AdBanner=== HandleAdOpened event received");
    }

    void HandleOnAdClosed(object sender, EventArgs args)
    {
        Debug.Log("AdBanner=== HandleAdClosed event received");
    }

    private void HandleOnAdLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("AdBanner=== HandleAdLeftApplication event received");
    }

    #endregion


    #region GameCenter 与 Google Play Games leaderboard
    /// <summary>
    /// AuthenticateLocalPlayer sets this to true; in this class only Init sets it back to false.
    /// </summary>
    public bool mIsAuthenticating;


    /// <summary>
    /// IOSCaller reads this when loading scores. The value is empty outside Android and iOS.
    /// </summary>
    public static string LEADERBOARD_SCORE
    {
        get
        {
            if (Game.InIOSRuntimeOnly())
                return "sword2.kill";
            else if (Game.InAndroidRuntimeOnly())
                return "YOUR_PLAY_GAMES_LEADERBOARD_ID";
            return string.Empty;
        }
    }

    public void AuthenticateLocalPlayer()
    {
        // Passes null, so no success action runs after sign-in; outside Android and iOS a notice
        // is shown.
        mIsAuthenticating = true;
        if (Game.InAndroidRuntimeOnly())
            Singleton<AndroidCaller>.instance.AuthPlayGameServices(null);
        else if (Game.InIOSRuntimeOnly())
            Singleton<IOSCaller>.instance.AuthenticateLocalPlayer(null);
        else
            UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty,
                "平台不支持", null, null);
    }
    /// <summary>
    /// Does nothing outside Android and iOS, unlike ShowLeaderboard and LoadLeaderboard, which show
    /// a notice.
    /// </summary>
    public void ReportLeaderboard(string leaderboardId, int score)
    {
        if (Game.InAndroidRuntimeOnly())
            Singleton<AndroidCaller>.instance.ReportLeaderboard(leaderboardId, score);
        else if (Game.InIOSRuntimeOnly())
            Singleton<IOSCaller>.instance.ReportLeaderboard(leaderboardId, score);
    }
    public void ShowLeaderboard()
    {
        if (Game.InAndroidRuntimeOnly())
            Singleton<AndroidCaller>.instance.ShowLeaderboard();
        else if (Game.InIOSRuntimeOnly())
            Singleton<IOSCaller>.instance.ShowLeaderboard();
        else
            UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty,
                "平台不支持", null, null);
    }
    public void LoadLeaderboard()
    {
        if (Game.InAndroidRuntimeOnly())
            Singleton<AndroidCaller>.instance.LoadLeaderboard();
        else if (Game.InIOSRuntimeOnly())
            Singleton<IOSCaller>.instance.LoadLeaderboard();
        else
            UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty,
                "平台不支持", null, null);
    }
    #endregion
}
