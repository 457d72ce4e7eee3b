using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The one booted game all in-process tests share (the game keeps static state), on Android with a
/// fresh save folder.
/// </summary>
public class GameFixture
{
    public GameFixture()
    {
        string dir = Path.Combine(Path.GetTempPath(), "sword-rules-" + Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
        Player.Boot();
        Run("wait 0.5");
    }

    public static string Run(string command)
    {
        var output = new StringWriter();
        Player.Execute(command, output);
        return output.ToString();
    }

    public static void ToLobby()
    {
        if (UIWindowMgr.IsWndOpen<ConfirmCancelWnd>())
            Run("click ConfirmCancelWnd/confirm");
        if (UIWindowMgr.IsWndOpen<ShopWnd>())
            Run("click ShopWnd/back");
        if (UIWindowMgr.IsWndOpen<ReliveWnd>())
            Run("click ReliveWnd/close");
        if (Singleton<CombatMgr>.instance.mIsInCombat)
            Run("click BattleWnd/quit");
        Run("wait 0.1");
        if (UIWindowMgr.IsWndOpen<GuideWnd>())
            Run("click GuideWnd/close");
    }

    /// <summary>A new battle, one frame in: every sword is in the arena and invulnerable.</summary>
    public static CombatMgr NewBattle()
    {
        ToLobby();
        Run("click GameLobbyWnd/start");
        CombatMgr combat = Singleton<CombatMgr>.instance;
        for (int i = 0; i < 10 && combat.mActorSwords.Count == 0; i++)
            Player.Step();
        Player.Step();
        Assert.True(combat.mIsInCombat);
        return combat;
    }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
