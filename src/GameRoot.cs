/*
 * Runs one-time game start-up. It applies frame and sleep settings and loads the tables, then
 * creates a persistent root object carrying platform callback and scheduling components. After
 * that come the managers, first-launch defaults, the player data object, ads, in-app purchase and
 * sign-in. Tables load before anything reads them, and LocalPrefab is initialised before the
 * first-launch block uses its keys.
 */
using System;
using UnityEngine;

public static class GameRoot
{
    public static bool IsInit { get; private set; }

    public static GameObject RootGameObject { get; private set; }

    public static void Init()
    {
        // A repeated call returns at once, so the root object and managers are never created
        // twice.
        if (IsInit == true)
        {
            return;
        }
        IsInit = true;

        // Caps play at 30 frames per second with vSync off, and keeps the screen from sleeping.
        Application.targetFrameRate = 30;
        QualitySettings.vSyncCount = 0;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        CsvFileMgr.LoadFile();

        //由于功能分配，此处代码放前面
        CreateRootGameObject();
        // The root object must exist before components are added to it; CreateRootGameObject sets
        // RootGameObject.
        RootGameObject.AddComponent<PlatformCallBack>();
        
        //1.Platform & Deamon
        Singleton<PlatformCaller>.instance.Init();

        Schedule grSchedule = RootGameObject.AddComponent<Schedule>();
        // Deamon's Update is driven from the Schedule component on the persistent root object.
        grSchedule.RegisterUpdate(Singleton<Deamon>.instance.Update);

        //2.Instance坯胎初始化(非必要无依赖)
        LocalPrefab.Init();

        //3.UI素材加载
        UIWindowMgr.Init();

        //4.声音
        Singleton<SoundMgr>.instance.Init();

        //5.分享
        Singleton<ShareMgr>.instance.Init();

        //初始化数据
        int isBorn = LocalPrefab.GetInt(LocalPrefab.Key.IsFirstInited, 1);

        // IsFirstInited defaults to 1, so this block runs on the first launch only and clears the
        // flag at once.
        if (isBorn == 1)
        {
            LocalPrefab.SetInt(LocalPrefab.Key.IsFirstInited, 0);
            LocalPrefab.SetInt(LocalPrefab.Key.InkNum, 1000);

            LanguageMgr.Language language = LanguageMgr.Language.English;
            // Any Chinese system language selects Chinese; every other language selects English.
            if (Application.systemLanguage == SystemLanguage.Chinese
                || Application.systemLanguage == SystemLanguage.ChineseSimplified
                || Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                language = LanguageMgr.Language.Chinese;
            }
            string name;
            if (language == LanguageMgr.Language.Chinese)
            {
                // The default player name is language row 20, in the chosen language.
                name = CsvLanguage.GetCsvData(20).CN;
            }
            else
            {
                name = CsvLanguage.GetCsvData(20).EN;
            }
            LocalPrefab.SetString(LocalPrefab.Key.Name, name);
            LocalPrefab.SetInt(LocalPrefab.Key.ShopRank, 0);
            LocalPrefab.SetInt(LocalPrefab.Key.LastBuyTime, 0);
            var avaPackages = CsvPackage.GetRankPackage(ShopRankType.Normal);
            int avaPackageId = 0;
            int avaTimeLimit = 100;
            // When there are no Normal-rank packages, package id 0 and a 100 second refresh are
            // stored instead; otherwise the first package's id and time_limit are used.
            if (avaPackages != null)
            {
                avaPackageId = avaPackages[0].id;
                avaTimeLimit = avaPackages[0].time_limit;
            }
            LocalPrefab.SetInt(LocalPrefab.Key.ShopPackageId, avaPackageId);
            var refreshTime = System.DateTime.Now.AddSeconds(avaTimeLimit);
            // Stores the moment of the next package refresh as seconds from Game.ToSeconds: now
            // plus the time limit.
            LocalPrefab.SetInt(LocalPrefab.Key.ShopPackageRefreshTime, Game.ToSeconds(refreshTime));
            // GetAllSkins sorts by unlock, so the starting skin is the one with the lowest unlock
            // value.
            LocalPrefab.SetInt(LocalPrefab.Key.SkinId, CsvSkin.GetAllSkins()[0].id);
            LocalPrefab.SetInt(LocalPrefab.Key.SoundLevel, 3);
            LocalPrefab.SetInt(LocalPrefab.Key.HandleType, 0);
            LocalPrefab.SetInt(LocalPrefab.Key.Language, (int)language);
            LocalPrefab.SetInt(LocalPrefab.Key.RemoveAd, 0);
        }
        

        Singleton<ME>.instance.Init();

        if (Game.InAndroidRuntimeOnly() || Game.InIOSRuntimeOnly())
        {
            // The interstitial ad shows only on device runtimes when mItemRemoveAd is 0, so
            // ME.Init must run before this check.
            if (Singleton<ME>.instance.mItemRemoveAd.Val == 0)
            {
                Singleton<PlatformCaller>.instance.ShowInstlAd();
            }
        }

        // Both device runtimes start in-app purchase with the same call; other runtimes skip it.
        if (Game.InIOSRuntimeOnly())
        {
            LogMgr.Log(ClientLogType.Trace, "IAP=== 开始内购初始化");
            Singleton<PlatformCaller>.instance.InitIAP();
        }
        else if (Game.InAndroidRuntimeOnly())
        {
            LogMgr.Log(ClientLogType.Trace, "IAB=== 开始初始化内购");
            Singleton<PlatformCaller>.instance.InitIAP();
        }

        if (Game.InIOSRuntimeOnly())
        {
            Singleton<PlatformCaller>.instance.AuthenticateLocalPlayer();
        }
        else if (Game.InAndroidRuntimeOnly())
        {
            Singleton<PlatformCaller>.instance.AuthenticateLocalPlayer();
        }
        else
        {
            // Outside device runtimes there is no platform sign-in; LocalPrefab's default user
            // data goes straight to ME.
            var csvUserData = LocalPrefab.GetDefaultUserData();
            Singleton<ME>.instance.UsePlayerData(csvUserData);
        }
    }

    private static void CreateRootGameObject()
    {
        RootGameObject = new GameObject("GameRoot");
        // Kept across scene loads, so its components outlive the scene change that GameInit
        // starts.
        GameObject.DontDestroyOnLoad(RootGameObject);
    }
}
