/*
 * In-process tests that drive battle rules directly on the one game shared through the "game"
 * collection fixture, rather than through the screen. Most tests open a battle with NewBattle,
 * take the player's sword and one or two bots, and call rule methods such as CollisionCheck,
 * SpeedUp or AttribExp, checking fields afterwards. Ready sets up a contact: it clears
 * invulnerability and stacks the swords on one point. The game instance persists between tests, so
 * tests put back what they change: ink, team, window position, culture, and the lobby through
 * ToLobby.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameFixture;

[Collection("game")]
public class BattleRuleTests
{
    static ActorSword Bot(CombatMgr combat, int index = 0)
    {
        // Skips the player's sword (is_me), so index 0 is the first bot in mActorSwords order;
        // ElementAt throws if there are too few bots.
        return combat.mActorSwords.Where(s => !s.mBindBattleActor.is_me).ElementAt(index);
    }

    /// <summary>Ends the swords' invulnerability, lets it go for a frame, stops any boost and puts them all on one spot.</summary>
    static void Ready(params ActorSword[] swords)
    {
        foreach (ActorSword s in swords)
            s.EndUnBeatableStatus();
        Player.Step();
        foreach (ActorSword s in swords)
        {
            Assert.True(s.IsAlive);
            Assert.False(s.IsUnBeatable());
            // Any boost left over from battle start is stopped, so each contact's outcome depends
            // only on the boosts the test starts afterwards.
            s.mSpeedUp.Stop();
            s.LocalMoveTo(new Vector2(-5, 5));
        }
    }

    [Fact]
    public void Exp_LevelsUpCarryingTheRest_AndStopsFullAtTheTopLevel()
    {
        var levels = new List<int>();
        var exp = new AttribExp(levels.Add);
        // Worked numbers: Add(4) at level 1 leaves 4, and Add(3) reaches level 2 with 2 left, so
        // level 1 needs 5 (4 + 3 - 5 = 2). The callback receives the new level.
        exp.Add(4);
        Assert.Equal((1, 4), (exp.mLevel, exp.Val));
        exp.Add(3);
        Assert.Equal((2, 2), (exp.mLevel, exp.Val));
        Assert.Equal(new[] { 2 }, levels);
        // Val is 2 here, so Sub(5) shows that experience stops at 0.
        exp.Sub(5);
        Assert.Equal(0, exp.Val);

        exp.SetLevel(exp.mMaxLevel);
        Assert.True(exp.IsTopLevel());
        exp.Add(exp.GetExpMax() + 10);
        Assert.Equal(exp.mMaxLevel, exp.mLevel);
        Assert.True(exp.IsExpFull());
        // Neither SetLevel nor the capped Add calls the level-up callback; only the earlier
        // level-up was recorded.
        Assert.Equal(new[] { 2 }, levels);
    }

    [Fact]
    public void SpeedUp_BotWaitsOutItsFirstSecondOfInvulnerability()
    {
        ActorSword bot = Bot(NewBattle());
        StatusUnBeatable status = bot.GetUnBeatableStatus();
        // NewBattle returns one frame in, so less than 1 s of invulnerability has passed and a
        // bot's Start does nothing.
        Assert.True(status.mElapseTime < 1f);
        Assert.False(bot.mSpeedUp.CanSpeedUp());
        bot.mSpeedUp.Start();
        Assert.False(bot.mSpeedUp.IsInSpeedUp());
        Assert.False(status.IsEnd);

        // Once 1 s has elapsed the bot may boost, and starting the boost ends its invulnerability.
        status.mElapseTime = 1f;
        Assert.True(bot.mSpeedUp.CanSpeedUp());
        bot.mSpeedUp.Start();
        Assert.True(bot.mSpeedUp.IsInSpeedUp());
        Assert.True(status.IsEnd);
    }

    [Fact]
    public void SpeedUp_PlayerBoostsAtOnceEndingInvulnerability_ForItsLevelTime_ThenCoolsDown()
    {
        ActorSword me = NewBattle().mActorSword;
        StatusUnBeatable status = me.GetUnBeatableStatus();
        Assert.True(status.mElapseTime < 1f);
        me.mExp.SetLevel(3);
        SpeedUp speedUp = me.mSpeedUp;
        speedUp.Start();
        Assert.True(speedUp.IsInSpeedUp());
        Assert.True(status.IsEnd);

        // At level 3 the boost lasts between 1.55 s and 1.65 s: still on after 1.55, off after 0.1
        // more.
        speedUp.Drive(1.55f);
        Assert.True(speedUp.IsInSpeedUp());
        speedUp.Drive(0.1f);
        Assert.False(speedUp.IsInSpeedUp());
        Assert.True(speedUp.IsInCooldown());
        speedUp.Start();
        Assert.False(speedUp.IsInSpeedUp());
        // A Start during the cooldown is ignored; the cooldown outlasts 2.5 s more of driving and
        // ends within 0.01 s after that.
        speedUp.Drive(2.5f);
        Assert.True(speedUp.IsInCooldown());
        speedUp.Drive(0.01f);
        Assert.False(speedUp.IsInCooldown());
        Assert.True(speedUp.CanSpeedUp());
        speedUp.Start();
        Assert.True(speedUp.IsInSpeedUp());
    }

    [Fact]
    public void Contact_BoostingKillsNonBoosting_CountingKillsAndRank()
    {
        CombatMgr combat = NewBattle();
        ActorSword me = combat.mActorSword, bot = Bot(combat), bot2 = Bot(combat, 1);
        // The history kill count persists across tests in the shared game, so it is zeroed for the
        // exact check below.
        Singleton<ME>.instance.mItemHisKill.Val = 0;
        Ready(me, bot);
        me.mSpeedUp.Start();
        combat.CollisionCheck();
        Assert.False(bot.IsAlive);
        Assert.Equal(me.mName, bot.mKiller);
        Assert.Equal(1, me.mKillNum);
        Assert.Equal(1, combat.GetRankPlayer(me.mBindBattleActor.id).mScore);
        Assert.Equal(1, Singleton<ME>.instance.mItemHisKill.Val);

        // The same contact with roles reversed: the boosting bot kills the non-boosting player and
        // gets the kill and the rank point.
        Ready(me, bot2);
        bot2.mSpeedUp.Start();
        combat.CollisionCheck();
        Assert.False(me.IsAlive);
        Assert.True(bot2.IsAlive);
        Assert.Equal(bot2.mName, me.mKiller);
        Assert.Equal(1, bot2.mKillNum);
        Assert.Equal(1, combat.GetRankPlayer(bot2.mBindBattleActor.id).mScore);
    }

    [Fact]
    public void Contact_BothOrNeitherBoosting_OnlyBump()
    {
        CombatMgr combat = NewBattle();
        ActorSword me = combat.mActorSword, bot = Bot(combat);
        Ready(me, bot);
        combat.CollisionCheck();
        me.mSpeedUp.Start();
        bot.mSpeedUp.Start();
        combat.CollisionCheck();
        Assert.True(me.IsAlive && bot.IsAlive);
        Assert.Equal(0, me.mKillNum + bot.mKillNum);
    }

    [Fact]
    public void Contact_SameTeamAndInvulnerableAreIgnored()
    {
        CombatMgr combat = NewBattle();
        ActorSword me = combat.mActorSword, mate = Bot(combat), shielded = Bot(combat, 1);
        Ready(me, mate);
        // Placed on the same spot but left out of Ready, so this bot keeps its starting
        // invulnerability.
        shielded.LocalMoveTo(new Vector2(-5, 5));
        int team = mate.mTeamId;
        mate.mTeamId = me.mTeamId;
        me.mSpeedUp.Start();
        combat.CollisionCheck();
        Assert.True(mate.IsAlive && shielded.IsAlive);

        // With the team restored the mate dies on the same check, while the invulnerable bot still
        // survives.
        mate.mTeamId = team;
        combat.CollisionCheck();
        Assert.False(mate.IsAlive);
        Assert.True(shielded.IsAlive);
        Assert.Equal(1, me.mKillNum);
    }

    [Fact]
    public void Revive_CostsRisingInk_OrOpensTheShopWhenShort()
    {
        CombatMgr combat = NewBattle();
        ItemInk ink = Singleton<ME>.instance.mItemInk;
        // The first revive costs 100 ink: 1000 → 900.
        ink.Val = 1000;
        combat.mActorSword.Die(Bot(combat).mName);
        Run("wait 1.2");
        Assert.True(UIWindowMgr.IsWndOpen<ReliveWnd>());
        Run("click ReliveWnd/relive_ink");
        Assert.Equal(900, ink.Val);
        Assert.Equal(1, combat.mReliveTimes);
        Assert.False(UIWindowMgr.IsWndOpen<ReliveWnd>());
        Player.Step();
        Assert.True(combat.mActorSword.IsAlive);

        combat.mActorSword.Die(Bot(combat).mName);
        Run("wait 1.2");
        // The second revive costs more than 150 ink, so nothing is spent and the shop opens over
        // the revive window.
        ink.Val = 150;
        Run("click ReliveWnd/relive_ink");
        Assert.Equal(150, ink.Val);
        Assert.Equal(1, combat.mReliveTimes);
        Assert.True(UIWindowMgr.IsWndOpen<ShopWnd>());
        Assert.True(UIWindowMgr.IsWndOpen<ReliveWnd>());
        // Restores ink for later tests; ToLobby closes the shop, the revive window and the battle.
        ink.Val = 1000;
        ToLobby();
    }

    [Fact]
    public void Tips_FloatUpAndCloseByThemselves()
    {
        UIWindowMgr.ShowTips("well done");
        Assert.True(UIWindowMgr.IsWndOpen<TipsWnd>());
        Transform wnd = GameObject.Find("TipsWnd").transform;
        Transform tip = wnd.GetComponentInChildren<TipItemCtrl>().transform;
        float startY = tip.position.y;
        Run("wait 0.3");
        Assert.Contains("well done", Run("show"));
        Assert.True(tip.position.y > startY);
        Run("wait 1");
        Assert.False(UIWindowMgr.IsWndOpen<TipsWnd>());

        // On a canvas the window is not at the origin: each reopening starts at its own place.
        wnd.position = new Vector3(0, 100, 0);
        for (int i = 0; i < 2; i++)
        {
            UIWindowMgr.ShowTips("again");
            // The tip's start point follows the window's world position (y 100) on both
            // reopenings.
            Assert.Equal(100f, wnd.GetComponentInChildren<TipItemCtrl>().movePosition.startPosition.y);
            Run("wait 1.1");
        }
        // Moves the shared window back for later tests.
        wnd.position = Vector3.zero;
    }

    [Fact]
    public void Move_AnAttachedSwordMovesFromItsPlaceUnderItsParent()
    {
        CombatMgr combat = NewBattle();
        ActorSword me = combat.mActorSword, bot = Bot(combat);
        me.LocalMoveTo(new Vector2(3, 2));
        me.AddChild(bot);
        bot.LocalMoveTo(new Vector2(1, 0));
        bot.LocalMoveBy(new Vector2(0, 1));
        // The bot, attached under a parent at (3, 2), is moved to (1, 0) and then by (0, 1),
        // giving local position (1, 1), unaffected by the parent's place.
        Assert.Equal(new Vector2(1, 1), bot.GetLocalPosition());
        ToLobby();
    }

    [Fact]
    public void Settings_ReadDecimalPointsOnACommaLocaleToo()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // German culture uses a comma as decimal separator, so culture-dependent parsing of the
        // stored setting would not yield 0.1.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            Assert.Equal(0.1f, CsvGeneral.GetFloat(GeneralKey.CodeMoveTime));
        }
        finally
        {
            // CurrentCulture is restored even on failure, since the tests share one process.
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }
}
