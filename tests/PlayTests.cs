/*
 * End-to-end tests that run the built game as its own process through PlayerRun: they send line
 * commands and check the printed screen text and the standard-error log. Arena plays a live battle
 * by reading sword positions from each screen and steering with drag commands. Each test makes its
 * own PlayerRun with its own data folder, so calling Start or Play again on the same instance is a
 * restart that sees the saved files. Passing "LinuxPlayer" instead of the default Android changes
 * how ads, the shop, share and the leaderboard behave. Output holding several show listings is
 * split on window headers such as "[GameLobbyWnd]" to look at each listing in turn.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Live-arena moves made as a person would: look at the screen, steer, boost.</summary>
static class Arena
{
    public const string ME = "Alice";
    /// <summary>
    /// Closes the first-run guide, types the name so the player's sword can be found by ME, and
    /// starts a battle.
    /// </summary>
    public const string START = "click GuideWnd/close\ntype GameLobbyWnd/name " + ME + "\nclick GameLobbyWnd/start";
    /// <summary>
    /// Fixed points to steer towards when not hunting bots.
    /// </summary>
    static readonly (float X, float Y)[] SPAWNS = { (-7, 4), (7, 4), (0, -5) };

    /// <summary>
    /// True only if the player's sword appears in the last arena listing, so a screen without an
    /// arena counts as dead.
    /// </summary>
    public static bool Alive(string screen) => PlayerRun.Swords(screen).Any(s => s.Name == ME);

    /// <summary>
    /// Gives 0 when the player's sword is absent, through FirstOrDefault.
    /// </summary>
    public static int Kills(string screen) => PlayerRun.Swords(screen).Where(s => s.Name == ME).Select(s => s.Kills).FirstOrDefault();

    /// <summary>
    /// Plays 0.2 s steps until done(screen), steering at the nearest bot (hunt, boosting when
    /// close if boost) or energy spawn; a dead player is revived through the video ad.
    /// </summary>
    public static string Until(PlayerRun run, Func<string, bool> done, bool hunt, bool boost = false, float seconds = 180)
    {
        // Each round plays 0.2 s, so the default 180 s allows about 900 rounds before the timeout.
        for (float t = 0; t < seconds; t += 0.2f)
        {
            string screen = run.Send("wait 0.2\nshow");
            // done is checked before the alive test, so a screen that ends the loop is returned
            // before any revive click.
            if (done(screen))
                return screen;
            var swords = PlayerRun.Swords(screen);
            if (!Alive(screen))
            {
                // A dead player is revived through the ad and skips steering that round.
                run.Send("click ReliveWnd/watch_ad");
                continue;
            }
            var me = swords.First(s => s.Name == ME);
            var targets = hunt ? swords.Where(s => s.Name != ME).Select(s => (s.X, s.Y)).ToArray() : SPAWNS;
            // With no other sword listed there is nothing to hunt, so the round only waits.
            if (targets.Length == 0)
                continue;
            // Picks the nearest target by squared distance; the square root is not needed just to
            // compare.
            var (x, y) = targets.MinBy(p => (p.X - me.X) * (p.X - me.X) + (p.Y - me.Y) * (p.Y - me.Y));
            // d has a floor of 0.01 so the division below cannot be by zero when the sword is on
            // its target.
            float dx = x - me.X, dy = y - me.Y, d = MathF.Max(MathF.Sqrt(dx * dx + dy * dy), 0.01f);
            // The drag always has length 60 in the target's direction; for dx 3 and dy 4, d is 5
            // and the command is "drag BattleWnd/handle 36 48". InvariantCulture keeps '.' as the
            // decimal point whatever the machine locale.
            string move = string.Create(CultureInfo.InvariantCulture, $"drag BattleWnd/handle {60 * dx / d:0.#} {60 * dy / d:0.#}");
            // Boosts only within 3 units of the target, and only when boost is set.
            run.Send(boost && d < 3 ? move + "\npress BattleWnd/speed\nrelease BattleWnd/speed" : move);
        }
        throw new TimeoutException("not reached in " + seconds + " s of play");
    }

    /// <summary>
    /// Hunts while boosting until the player has at least one kill.
    /// </summary>
    public static string Kill(PlayerRun run) => Until(run, s => Kills(s) > 0, true, true);

    public static string Die(PlayerRun run)
    {
        run.Send("click ReliveWnd/watch_ad");
        // Hunts without boosting until a screen shows the revive window, which Until returns
        // before it can click the ad.
        return Until(run, s => s.Contains("[ReliveWnd]"), true);
    }
}

public class LobbyTests
{
    [Fact]
    public void FirstRunSetsDefaultsAndALaterRunKeepsThem()
    {
        using var run = new PlayerRun();
        // First run on an empty data folder: the guide shows, and the defaults for ink, name, best
        // kills, skin, sound, leaderboard and shop are printed.
        string first = run.Play("show\nclick GuideWnd/close\nclick GameLobbyWnd/setting\nshow\nclick SettingWnd/close\n" +
            "click GameLobbyWnd/rank\nclick GameLobbyWnd/add_ink\nshow\nclick ShopWnd/back\n" +
            "type GameLobbyWnd/name Bob\nclick GameLobbyWnd/start\nclick BattleWnd/quit");
        Assert.Contains("[GuideWnd]", first);
        Assert.Contains("text GameLobbyWnd/ink: 1010", first);
        Assert.Contains("input GameLobbyWnd/name: Swordsman", first);
        Assert.Contains("image GameLobbyWnd/kills/0: 0", first);
        Assert.Contains("image GameLobbyWnd/skin: skin_1", first);
        Assert.Contains("image SettingWnd/sound: sound_3", first);
        Assert.Contains("leaderboard: empty", first);
        Assert.Contains("text ShopWnd/package/title: Starter Pack", first);
        Assert.Contains("text ShopWnd/items/item_ink/ink: 500 ink", first);

        // A second Play reuses the data folder: the guide is gone, the name is kept, and ink has
        // risen from 1010 to 1020.
        string later = run.Play("show");
        Assert.DoesNotContain("[GuideWnd]", later);
        Assert.Contains("text GameLobbyWnd/ink: 1020", later);
        Assert.Contains("input GameLobbyWnd/name: Bob", later);

        // A Chinese locale gives a different default name on first run.
        using var chinese = new PlayerRun(lang: "zh_CN.UTF-8");
        Assert.Contains("input GameLobbyWnd/name: 无名剑客", chinese.Play("show"));
    }

    [Fact]
    public void LobbySkinsNeedBestKillsAndAnEmptyNameIsRefused()
    {
        using var run = new PlayerRun();
        run.Start();
        // At the first skin, left is greyed out; right shows a dialog instead of switching to
        // skin_2, and starting with an empty name is refused.
        string screen = run.Send("click GuideWnd/close\nclick GameLobbyWnd/left\nclick GameLobbyWnd/right\nshow\n" +
            "click ConfirmCancelWnd/confirm\ntype GameLobbyWnd/name\nclick GameLobbyWnd/start\nwait 1\nshow");
        Assert.Contains("GameLobbyWnd/left is greyed out", screen);
        Assert.Contains("text ConfirmCancelWnd/content: Unlocks at 5 best kills", screen);
        Assert.DoesNotContain("image GameLobbyWnd/skin: skin_2", screen);
        // Only the text after the last lobby listing is checked, which is where the refusal dialog
        // appears.
        Assert.Contains("text ConfirmCancelWnd/content: 请先输入名字", screen.Substring(screen.LastIndexOf("[GameLobbyWnd]")));
        Assert.DoesNotContain("[arena]", screen);

        run.Send("click ConfirmCancelWnd/confirm\n" + Arena.START);
        // Five kills in one battle unlock the second skin.
        Arena.Until(run, s => Arena.Kills(s) >= 5, true, true);
        screen = run.Send("click BattleWnd/quit\nclick GameLobbyWnd/right\nshow\nclick GameLobbyWnd/left\nshow");
        // shows[1] is the listing after right and shows[2] the listing after left.
        string[] shows = screen.Split("[GameLobbyWnd]");
        Assert.Contains("image GameLobbyWnd/skin: skin_2", shows[1]);
        Assert.Contains("button GameLobbyWnd/left\n", shows[1]);
        Assert.Contains("image GameLobbyWnd/skin: skin_1", shows[2]);
    }

    [Fact]
    public void SettingsCycleSoundTurnHandleAndChangeLanguage()
    {
        using var run = new PlayerRun();
        // Listings in order: sound after one click, after a second click plus handle, handle
        // switched back then Chinese, and the lobby after the battle.
        string screen = run.Play("click GuideWnd/close\nclick GameLobbyWnd/setting\nclick SettingWnd/sound\nshow\n" +
            "click SettingWnd/sound\nclick SettingWnd/handle\nshow\nclick SettingWnd/handle\nclick SettingWnd/chinese\nshow\n" +
            "click SettingWnd/close\nclick GameLobbyWnd/start\nwait 0.1\nshow\nclick BattleWnd/quit\nshow");
        string[] shows = screen.Split("[GameLobbyWnd]");
        // The first click takes the sound from sound_3 to sound_0, so it wraps around.
        Assert.Contains("image SettingWnd/sound: sound_0", shows[1]);
        Assert.Contains("image SettingWnd/sound: sound_1", shows[2]);
        Assert.Contains("image SettingWnd/handle: handle_right", shows[2]);
        Assert.Contains("image SettingWnd/handle: handle_left", shows[3]);
        // Battle text follows the Chinese setting, and so do the sword names matched below.
        Assert.Contains("text BattleWnd/rank/view: 在线人数：8", screen);
        Assert.Matches(@"sword \p{IsCJKUnifiedIdeographs}+ at", screen);
        Assert.Contains("text GameLobbyWnd/label: 最高击杀", shows[4]);
        Assert.Contains("image GameLobbyWnd/logo: title_cn", shows[4]);
    }

    [Fact]
    public void SettingsAndNameSurviveARestartInTheEncryptedRecord()
    {
        using var run = new PlayerRun();
        run.Play("click GuideWnd/close\nclick GameLobbyWnd/setting\nclick SettingWnd/sound\nclick SettingWnd/handle\n" +
            "click SettingWnd/chinese\nclick SettingWnd/close\ntype GameLobbyWnd/name Zed\nclick GameLobbyWnd/start\nclick BattleWnd/quit");
        // The saved record shows neither the name nor the setting key in plain text.
        string record = File.ReadAllText(Path.Combine(run.DataPath, "user_record"));
        Assert.DoesNotContain("Zed", record);
        Assert.DoesNotContain("SoundLevel", record);

        // After the restart the name, language, sound and handle read back from that record.
        string screen = run.Play("show\nclick GameLobbyWnd/setting\nshow");
        Assert.Contains("input GameLobbyWnd/name: Zed", screen);
        Assert.Contains("text GameLobbyWnd/label: 最高击杀", screen);
        Assert.Contains("image SettingWnd/sound: sound_0", screen);
        Assert.Contains("image SettingWnd/handle: handle_right", screen);
    }
}

public class BattleTests
{
    [Fact]
    public void StartFillsTheArenaAndTheHandleSteersAndTheButtonBoosts()
    {
        using var run = new PlayerRun();
        string screen = run.Play(Arena.START + "\nshow\ndrag BattleWnd/handle 0 60\nwait 1\nshow\n" +
            "press BattleWnd/speed\nrelease BattleWnd/speed\nwait 0.5\nshow");
        // Skip(1) drops the text before the first battle listing, leaving one entry per show.
        string[] shows = screen.Split("[BattleWnd]").Skip(1).ToArray();
        var swords = shows.Select(PlayerRun.Swords).ToArray();
        // The battle starts with 8 swords, all at level 1.
        Assert.Equal(8, swords[0].Count);
        Assert.All(swords[0], s => Assert.Equal(1, s.Level));
        Assert.Contains("text BattleWnd/players/Alice/name: <color=#00ff00>Alice</color>", shows[0]);
        Assert.Contains("text BattleWnd/rank/me/name: <color=#ffff00>Alice</color>", shows[1]);
        Assert.Contains("text BattleWnd/rank/view: Players: 8", shows[1]);
        Assert.Contains("text BattleWnd/level: Lv.1", shows[1]);
        Assert.Contains("image BattleWnd/speed: speed_on", shows[1]);
        Assert.Contains("image BattleWnd/speed: speed_off", shows[2]);
        var me = swords.Select(s => s.First(x => x.Name == Arena.ME)).ToArray();
        // Dragging the handle to (0, 60) takes the sword more than 2 units up in 1 s.
        Assert.True(me[1].Y > me[0].Y + 2, "the handle turns the sword up");
        // The boost covers more than 3.5 units in 0.5 s.
        Assert.True(me[2].Y > me[1].Y + 3.5, "the boost doubles the speed");
        // At least one bot moved in the first second: more than 0.3 left or vertically.
        Assert.Contains(swords[0].Where(s => s.Name != Arena.ME), s => swords[1].Any(t => t.Name == s.Name &&
            (t.X < s.X - 0.3 || MathF.Abs(t.Y - s.Y) > 0.3)));
    }

    [Fact]
    public void ABoostingSwordKillsAndTheBestKillsAreKept()
    {
        using var run = new PlayerRun();
        run.Start();
        run.Send(Arena.START);
        string screen = Arena.Kill(run);
        int kills = Arena.Kills(screen);
        // The score and kill digits in battle must match the kill count, and after quitting so
        // must the lobby's best kills.
        screen = run.Send("wait 0.1\nshow\nclick BattleWnd/quit\nshow");
        Assert.Contains($"text BattleWnd/rank/me/score: <color=#ffff00>{kills}</color>", screen);
        Assert.Contains($"image BattleWnd/kills/0: {kills}", screen);
        Assert.Contains($"image GameLobbyWnd/kills/0: {kills}", screen.Substring(screen.LastIndexOf("[GameLobbyWnd]")));
        // Quitting a battle writes user_data to the data folder.
        Assert.True(File.Exists(Path.Combine(run.DataPath, "user_data")));
    }

    [Fact]
    public void EnergyLevelsTheSwordUpWithTips()
    {
        using var run = new PlayerRun();
        run.Start();
        run.Send(Arena.START);
        string[] expected = { "Level up! Your sword grows", "Level up! Your sword grows longer", "Lv.3", "level 3" };
        var seen = new HashSet<string>();
        Arena.Until(run, s =>
        {
            // Results are gathered across screens, since a level-up tip may show on only one
            // screen; hunt is false, so the sword steers to SPAWNS.
            seen.UnionWith(Regex.Matches(s, @"txt_level_up/text: (.*)").Select(m => m.Groups[1].Value));
            if (s.Contains("text BattleWnd/level: Lv.3"))
                seen.Add("Lv.3");
            if (PlayerRun.Swords(s).Any(x => x.Name == Arena.ME && x.Level == 3))
                seen.Add("level 3");
            return seen.IsSupersetOf(expected);
        }, false);
    }

    [Fact]
    public void SettingsInBattleAndQuitToTheLobby()
    {
        using var run = new PlayerRun();
        // The settings window opens over the battle; after it closes, the battle goes on with 8
        // swords; quitting leaves no arena behind.
        string screen = run.Play(Arena.START + "\nclick BattleWnd/setting\nclick SettingWnd/handle\nshow\nclick SettingWnd/close\n" +
            "wait 1\nshow\nclick BattleWnd/quit\nwait 1\nshow");
        string[] shows = screen.Split("[BattleWnd]");
        // shows[1] is the listing with settings open, where the arena is still printed; shows[2]
        // comes after closing it.
        Assert.Contains("image SettingWnd/handle: handle_right", shows[1]);
        Assert.Contains("[arena]", shows[1]);
        Assert.DoesNotContain("[SettingWnd]", shows[2]);
        Assert.Equal(8, PlayerRun.Swords(shows[2]).Count);
        string lobby = screen.Substring(screen.LastIndexOf("[GameLobbyWnd]"));
        Assert.Contains("input GameLobbyWnd/name: Alice", lobby);
        Assert.DoesNotContain("[arena]", lobby);
    }
}

public class DeathTests
{
    [Fact]
    public void BotsRespawnAndThePlayerIsOfferedARevive()
    {
        using var run = new PlayerRun();
        run.Start();
        run.Send(Arena.START);
        // Names present at the start, less those present once the player has a kill, leave the
        // killed bots.
        var names = PlayerRun.Swords(run.Send("show")).Select(s => s.Name).ToHashSet();
        names.ExceptWith(PlayerRun.Swords(Arena.Kill(run)).Select(s => s.Name));
        Assert.NotEmpty(names);
        // Up to 16 checks 0.5 s apart, 8 s in all, for every killed name to appear again.
        for (int i = 0; i < 16 && names.Count > 0; i++)
            names.ExceptWith(PlayerRun.Swords(run.Send("wait 0.5\nshow")).Select(s => s.Name));
        Assert.Empty(names);

        string screen = Arena.Die(run);
        Assert.Matches(@"text ReliveWnd/killer: You were killed by <color=#ff0000>\S+</color>", screen);
        // The countdown digits read 10, and the cost digit reads 1; ink is 1010 and is 910 on the
        // next death, so this revive costs 100.
        Assert.Contains("image ReliveWnd/countdown/1: 1\n  image ReliveWnd/countdown/0: 0", screen);
        Assert.Contains("image ReliveWnd/cost/2: 1", screen);
        Assert.Contains("text ReliveWnd/ink: 1010", screen);
        // 2.1 s later the countdown reads 8.
        Assert.Contains("image ReliveWnd/countdown/0: 8", run.Send("wait 2.1\nshow"));
        screen = run.Send("click ReliveWnd/relive_ink\nwait 0.1\nshow");
        Assert.DoesNotContain("[ReliveWnd]", screen);
        Assert.True(Arena.Alive(screen));

        screen = Arena.Die(run);
        // The second revive costs more: its digit reads 2.
        Assert.Contains("image ReliveWnd/cost/2: 2", screen);
        Assert.Contains("text ReliveWnd/ink: 910", screen);
        // Opening the shop pauses the countdown: the digit is the same before and after 12 s in
        // the shop.
        screen = run.Send("click ReliveWnd/add_ink\nwait 2\nshow\nwait 12\nshow\nclick ShopWnd/back");
        string[] shows = screen.Split("[ReliveWnd]");
        Assert.Equal(3, shows.Length);
        Assert.Equal(Regex.Match(shows[1], "countdown/0: \\d").Value, Regex.Match(shows[2], "countdown/0: \\d").Value);
        screen = run.Send("click ReliveWnd/watch_ad\nwait 0.1\nshow");
        Assert.True(Arena.Alive(screen));

        Arena.Die(run);
        // Waiting out the countdown without a revive ends the battle and returns to the lobby.
        screen = run.Send("wait 11\nshow");
        Assert.Contains("[GameLobbyWnd]", screen);
        Assert.DoesNotContain("[arena]", screen);
        run.Stop();
        // On Android the ad revive goes through the ad callback, which shows in the log.
        Assert.Contains("AdShowSuccessCallback : YOUR_TGSDK_ANDROID_VIDEO_SCENE_ID", run.Err);
    }

    [Fact]
    public void OnLinuxTheVideoReviveIsAtOnce()
    {
        using var run = new PlayerRun("LinuxPlayer");
        run.Start();
        run.Send(Arena.START);
        Arena.Die(run);
        // On Linux the ad revive takes effect at once, with no ad callback logged.
        string screen = run.Send("click ReliveWnd/watch_ad\nwait 0.1\nshow");
        Assert.DoesNotContain("[ReliveWnd]", screen);
        Assert.True(Arena.Alive(screen));
        run.Stop();
        Assert.DoesNotContain("AdShowSuccessCallback", run.Err);
    }

    [Fact]
    public void InterstitialsGiveInkAtStartAndInTheReviveWindowWithABanner()
    {
        using var run = new PlayerRun();
        run.Start();
        Assert.Contains("text GameLobbyWnd/ink: 1010", run.Send("show"));
        run.Send(Arena.START);
        // Three deaths, each revived with ink, show cost digits 1, 2 and 3.
        for (int cost = 1; cost <= 3; cost++)
        {
            Assert.Contains($"image ReliveWnd/cost/2: {cost}", Arena.Die(run));
            run.Send("click ReliveWnd/relive_ink");
        }
        // 1010 less 100 + 200 + 300 is 410, so the 420 shown includes 10 more from the
        // interstitial in the revive window.
        Assert.Contains("text ReliveWnd/ink: 420", Arena.Die(run));
        run.Stop();
        // Two interstitials close: one at start and one in the revive window.
        Assert.Equal(2, Regex.Matches(run.Err, "AdCloseCallback : YOUR_TGSDK_ANDROID_INSTL_SCENE_ID").Count);
        Assert.Contains("AdBanner=== HandleAdLoaded event received", run.Err);
    }
}

public class ServiceTests
{
    [Fact]
    public void ShopShowsItsOffersAndTheStoreAnswersUnpaid()
    {
        using var run = new PlayerRun();
        run.Start();
        // The package, the ink item and ad removal are each bought, and each gets a
        // purchase-failed dialog.
        string screen = run.Send("click GuideWnd/close\nclick GameLobbyWnd/add_ink\nshow\nclick ShopWnd/package/buy\nshow\n" +
            "click ConfirmCancelWnd/confirm\nclick ShopWnd/items/item_ink/buy\nshow\nclick ConfirmCancelWnd/confirm\n" +
            "click ShopWnd/back\nclick GameLobbyWnd/remove_ad\nshow\nclick ConfirmCancelWnd/confirm");
        Assert.Contains("text ShopWnd/package/title: Starter Pack", screen);
        // The package countdown is below three hours.
        Assert.Matches(@"text ShopWnd/package/time: 0[12]:\d\d:\d\d", screen);
        Assert.Contains("text ShopWnd/package/price: $0.99", screen);
        Assert.Contains("text ShopWnd/items/item_ink/ink: 3000 ink", screen);
        Assert.Equal(3, Regex.Matches(screen, "ConfirmCancelWnd/content: Purchase failed: ").Count);
        // The lookahead fails on any ink line whose value is not exactly 1010, so no failed
        // purchase changed the ink.
        Assert.DoesNotMatch(@"(ShopWnd|GameLobbyWnd)/ink: (?!1010\n)", screen);

        run.Send(Arena.START);
        Arena.Die(run);
        // The shop is opened from the revive window, kept open 12 s, and a purchase fails there;
        // 11 s after closing it the battle ends in the lobby.
        string[] shows = run.Send("click ReliveWnd/add_ink\nwait 12\nshow\nclick ShopWnd/items/item_ink/buy\nshow\n" +
            "click ConfirmCancelWnd/confirm\nwait 11\nshow").Split("[GameLobbyWnd]");
        Assert.Equal(2, shows.Length);
        // Exactly two revive listings appear before the lobby, one before the purchase and one
        // after it.
        Assert.Equal(3, shows[0].Split("[ReliveWnd]").Length);
        Assert.Contains("ConfirmCancelWnd/content: Purchase failed: ", shows[0]);
    }

    [Fact]
    public void OnLinuxTheShopWaitsForPurchasing()
    {
        using var run = new PlayerRun("LinuxPlayer");
        // After 5 s the Linux shop still shows its initializing cover, with an empty package title
        // and no ink item.
        string screen = run.Play("click GuideWnd/close\nclick GameLobbyWnd/add_ink\nwait 5\nshow");
        Assert.Contains("text ShopWnd/cover/tips: 正在初始化内购", screen);
        Assert.Contains("text ShopWnd/package/title: \n", screen);
        Assert.DoesNotContain("item_ink", screen);
    }

    [Fact]
    public void ShareGoesToThePluginAndTheBoardIsPrinted()
    {
        using var run = new PlayerRun();
        // On Android, share is handed to the plugin and writes the icon file to the data folder;
        // restore is not a control.
        string screen = run.Play("click GuideWnd/close\nclick GameLobbyWnd/share\nclick GameLobbyWnd/restore\nclick GameLobbyWnd/rank");
        string icon = Path.Combine(run.DataPath, "sword_share_icon.png");
        Assert.Contains($"AndroidPlugin share: Come and fly swords with me!, {icon}, YOUR_GOOGLE_PLAY_URL, Share via", run.Err);
        Assert.True(File.Exists(icon));
        Assert.Contains("no such control: GameLobbyWnd/restore", screen);
        Assert.Contains("leaderboard: empty", screen);
    }

    [Fact]
    public void OnLinuxShareAndRestoreAreComingAndTheBoardIsUnsupported()
    {
        using var run = new PlayerRun("LinuxPlayer");
        // Three dialogs follow: share and restore get the same message, the leaderboard a
        // different one, and no plugin share is logged.
        string screen = run.Play("click GuideWnd/close\nclick GameLobbyWnd/share\nshow\nclick ConfirmCancelWnd/confirm\n" +
            "click GameLobbyWnd/restore\nshow\nclick ConfirmCancelWnd/confirm\nclick GameLobbyWnd/rank\nshow");
        string[] dialogs = screen.Split("[ConfirmCancelWnd]");
        Assert.Equal(4, dialogs.Length);
        Assert.Contains("content: 敬请期待", dialogs[1]);
        Assert.Contains("content: 敬请期待", dialogs[2]);
        Assert.Contains("content: 平台不支持", dialogs[3]);
        Assert.DoesNotContain("AndroidPlugin share", run.Err);
    }

    [Fact]
    public void SignedInBestKillsAreReportedAndKeptOverTheEmptyBoard()
    {
        using var run = new PlayerRun();
        run.Start();
        run.Send(Arena.START);
        int kills = Arena.Kills(Arena.Kill(run));
        // The board line carries the local user's name and the battle's kill count.
        string board = $"leaderboard YOUR_PLAY_GAMES_LEADERBOARD_ID: local_{Environment.UserName} {kills}\n";
        Assert.Contains(board, run.Send("click BattleWnd/quit\nclick GameLobbyWnd/rank"));
        run.Stop();

        // After a restart the board still holds the reported best kills, and the lobby shows them
        // too.
        string screen = run.Play("show\nclick GameLobbyWnd/rank");
        Assert.Contains(board, screen);
        Assert.Contains($"image GameLobbyWnd/kills/0: {kills}", screen);
    }

    [Fact]
    public void OnLinuxBestKillsUseTheLocalProfile()
    {
        using var run = new PlayerRun("LinuxPlayer");
        run.Start();
        run.Send(Arena.START);
        int kills = Arena.Kills(Arena.Kill(run));
        run.Send("click BattleWnd/quit");
        run.Stop();

        // On Linux the best kills come back from the local save after a restart, while the
        // leaderboard only shows its dialog.
        string screen = run.Play("show\nclick GameLobbyWnd/rank\nshow");
        Assert.Contains($"image GameLobbyWnd/kills/0: {kills}", screen);
        Assert.Contains("content: 平台不支持", screen);
    }
}
