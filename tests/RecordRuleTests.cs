/*
 * Checks the stored-settings parser, the encrypted save files, the shop-rank decay, package
 * refresh and store payment handling against the shared ME singleton and PlatformCallBack
 * component. Tests in the "game" collection share one live game state, so each test saves or
 * resets what it changes: files are restored in finally blocks and shop tests end with Shop(0, 1,
 * Game.mFromDate, ...). Time-based checks compare against DateTime.Now with a tolerance rather
 * than exact values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;
using static GameFixture;

[Collection("game")]
public class RecordRuleTests
{
    static ME Me => Singleton<ME>.instance;

    static PlatformCallBack Store => GameRoot.RootGameObject.GetComponent<PlatformCallBack>();

    /// <summary>
    /// Sets all four shop fields the rank and package logic reads, so each test starts from a known
    /// rank, package id, last purchase and next refresh time.
    /// </summary>
    static void Shop(int rank, int package, DateTime lastBuy, DateTime refresh)
    {
        Me.mItemShopRank.Val = rank;
        Me.mShopPackageId.Val = package;
        Me.LastBuyTime = lastBuy;
        Me.PackageRefreshTime = refresh;
    }

    /// <summary>
    /// Passes when time lies the given number of seconds after now, within ten seconds either way:
    /// AssertSoon(t, 7200) accepts 7190 to 7210 seconds ahead, and AssertSoon(t, 0) accepts a time
    /// within ten seconds of now.
    /// </summary>
    static void AssertSoon(DateTime time, double seconds)
    {
        Assert.InRange((time - DateTime.Now).TotalSeconds, seconds - 10, seconds + 10);
    }

    [Fact]
    public void LocalPrefab_ParsesEntries_SkippingMalformed_LaterDuplicateWins()
    {
        // Current values are read before the file is overwritten so the finally block can write
        // them back.
        string name = LocalPrefab.GetString(LocalPrefab.Key.Name);
        int sound = LocalPrefab.GetInt(LocalPrefab.Key.SoundLevel);
        int handle = LocalPrefab.GetInt(LocalPrefab.Key.HandleType);
        int language = LocalPrefab.GetInt(LocalPrefab.Key.Language);
        LocalPrefab.Delete(LocalPrefab.Key.HandleType);
        LocalPrefab.Delete(LocalPrefab.Key.Language);
        // Per the assertions below, "HandleType=1=1" (two separators), the empty entry and the
        // key-only "Language" are dropped, "SoundLevel=x" gives no integer, and the second Name
        // replaces "Ann".
        CsvFileMgr.SaveToFile(new CsvUserRecord { player_prefab = "Name=Ann;HandleType=1=1;;Language;SoundLevel=x;Name=Bob;" });
        // Init reloads from the file just written, so the getters below see the parsed string
        // rather than cached values.
        LocalPrefab.Init();
        try
        {
            Assert.Equal("Bob", LocalPrefab.GetString(LocalPrefab.Key.Name));
            Assert.Equal("none", LocalPrefab.GetString(LocalPrefab.Key.HandleType, "none"));
            Assert.Equal("none", LocalPrefab.GetString(LocalPrefab.Key.Language, "none"));
            Assert.Equal(-1, LocalPrefab.GetInt(LocalPrefab.Key.SoundLevel, -1));
        }
        finally
        {
            LocalPrefab.SetString(LocalPrefab.Key.Name, name);
            LocalPrefab.SetInt(LocalPrefab.Key.SoundLevel, sound);
            LocalPrefab.SetInt(LocalPrefab.Key.HandleType, handle);
            LocalPrefab.SetInt(LocalPrefab.Key.Language, language);
            Player.Step();
        }
    }

    [Fact]
    public void Record_SaveAndLoad_RoundTripThroughTheEncryptedFiles()
    {
        // ReadAllBytes throws if user_record is missing, so this test needs an existing record;
        // user_data may be absent and is deleted again afterwards in that case.
        string recordPath = Path.Combine(Application.persistentDataPath, "user_record");
        string dataPath = Path.Combine(Application.persistentDataPath, "user_data");
        byte[] record = File.ReadAllBytes(recordPath);
        byte[] data = File.Exists(dataPath) ? File.ReadAllBytes(dataPath) : null;
        try
        {
            // Apostrophe, comma, quotes and a newline in the value, together with the comma in the
            // "a,b" key, check that field separators inside values survive the round trip.
            string prefab = "Name=O'Neil, \"Jr\"\nII;InkNum=5;";
            var datas = new Dictionary<string, CsvUserData>
            {
                { "a,b", new CsvUserData { player_id = "a,b", kill_num = 7 } },
                { "c", new CsvUserData { player_id = "c" } },
            };
            CsvFileMgr.SaveToFile(new CsvUserRecord { player_prefab = prefab });
            CsvFileMgr.SaveToFile(ref datas);
            // The plain key names must not appear in the file bytes, showing that the content is
            // stored encrypted rather than as readable CSV.
            Assert.DoesNotContain("InkNum", Encoding.UTF8.GetString(File.ReadAllBytes(recordPath)));
            Assert.DoesNotContain("kill_num", Encoding.UTF8.GetString(File.ReadAllBytes(dataPath)));

            CsvUserRecord loaded = null;
            Dictionary<string, CsvUserData> loadedDatas = null;
            CsvFileMgr.LoadRecord(ref loaded, ref loadedDatas);
            Assert.Equal(prefab, loaded.player_prefab);
            Assert.Equal(2, loadedDatas.Count);
            Assert.Equal(7, loadedDatas["a,b"].kill_num);
            Assert.Equal(0, loadedDatas["c"].kill_num);

            // An empty prefab must load back as an empty string, not as null or as the previous
            // content.
            CsvFileMgr.SaveToFile(new CsvUserRecord { player_prefab = string.Empty });
            loaded = null;
            CsvFileMgr.LoadRecord(ref loaded, ref loadedDatas);
            Assert.Equal(string.Empty, loaded.player_prefab);
        }
        finally
        {
            File.WriteAllBytes(recordPath, record);
            if (data != null)
                File.WriteAllBytes(dataPath, data);
            else
                File.Delete(dataPath);
        }
    }

    [Fact]
    public void ShopRank_HalvesOnceRefreshHoursAfterTheLastBuy_PickingAPackageOfTheNewRank()
    {
        int hours = CsvGeneral.GetInt(GeneralKey.CodeShopRankRefresh);
        DateTime later = DateTime.Now.AddHours(1);
        // A last purchase one minute inside the refresh window must leave rank 4 untouched.
        Shop(4, 4, DateTime.Now.AddHours(-hours).AddMinutes(1), later);
        Run("wait 1.1");
        Assert.Equal(4, Me.mItemShopRank.Val);

        // One minute past the window, rank 4 halves to 2, a package of that rank (id 3) is chosen
        // and the next refresh is about two hours away.
        Shop(4, 4, DateTime.Now.AddHours(-hours).AddMinutes(-1), later);
        Run("wait 1.1");
        Assert.Equal(2, Me.mItemShopRank.Val);
        Assert.Equal(3, Me.mShopPackageId.Val);
        AssertSoon(Me.PackageRefreshTime, 7200);
        // A further wait must not halve again, because the last-buy time has been reset to now and
        // saved to LocalPrefab, as the next assertion shows.
        Run("wait 1.1");
        Assert.Equal(2, Me.mItemShopRank.Val);
        AssertSoon(Game.GetDateTime(LocalPrefab.GetInt(LocalPrefab.Key.LastBuyTime)), 0);
        Shop(0, 1, Game.mFromDate, later);
    }

    [Fact]
    public void Package_ChangesWhenItsTimeRunsOut()
    {
        Shop(0, 1, Game.mFromDate, DateTime.Now.AddMinutes(1));
        Run("wait 1.1");
        Assert.Equal(1, Me.mShopPackageId.Val);

        // Moving the refresh time one second into the past is what triggers the change of package
        // from 1 to 2.
        Me.PackageRefreshTime = DateTime.Now.AddSeconds(-1);
        Run("wait 1.1");
        Assert.Equal(2, Me.mShopPackageId.Val);
        AssertSoon(Me.PackageRefreshTime, 7200);
    }

    [Fact]
    public void RefreshPackage_PicksOneOfTheRankWhenNone_AndClearsOneNotOnSale()
    {
        var onSale = new List<string> { "com.soul.package4" };
        Shop(3, 0, Game.mFromDate, DateTime.Now);
        // With no package set at rank 3, the rank's package 4 is chosen because its product id is
        // in the on-sale list; calling again keeps it.
        Me.RefreshPackage(onSale);
        Assert.Equal(4, Me.mShopPackageId.Val);
        AssertSoon(Me.PackageRefreshTime, 7200);
        Me.RefreshPackage(onSale);
        Assert.Equal(4, Me.mShopPackageId.Val);

        // When the current package's product is not on sale, the package is cleared to 0 and a
        // retry is due in about 100 seconds.
        Me.RefreshPackage(new List<string> { "com.soul.ink1" });
        Assert.Equal(0, Me.mShopPackageId.Val);
        AssertSoon(Me.PackageRefreshTime, 100);

        Shop(3, 99, Game.mFromDate, DateTime.Now.AddHours(1));
        Me.RefreshPackage(onSale);
        Assert.Equal(0, Me.mShopPackageId.Val);
        AssertSoon(Me.PackageRefreshTime, 100);
        Shop(0, 1, Game.mFromDate, DateTime.Now.AddHours(1));
    }

    [Fact]
    public void Payment_PackageCreditsBaseAndExtraInk_RaisesRank_AndRefreshesThePackage()
    {
        Shop(0, 1, Game.mFromDate, DateTime.Now.AddMinutes(1));
        int ink = Me.mItemInk.Val;
        // Arguments take the form product#transaction; package 1 adds 1000 ink, raises rank 0 to 1
        // and moves to package 3.
        Store.ExchangePayment("com.soul.package1#t1");
        Assert.Equal(ink + 1000, Me.mItemInk.Val);
        Assert.Equal(1, Me.mItemShopRank.Val);
        Assert.Equal(3, Me.mShopPackageId.Val);
        AssertSoon(Me.PackageRefreshTime, 7200);
        AssertSoon(Me.LastBuyTime, 0);

        Shop(3, 4, Game.mFromDate, DateTime.Now.AddMinutes(1));
        // Package 4 at rank 3 adds 5000 more ink, for 6000 in total since the test began, and
        // raises the rank to 4.
        Store.ExchangePayment("com.soul.package4#t2");
        Assert.Equal(ink + 6000, Me.mItemInk.Val);
        Assert.Equal(4, Me.mItemShopRank.Val);
        Assert.Equal(4, Me.mShopPackageId.Val);
        AssertSoon(Me.PackageRefreshTime, 7200);
        Shop(0, 1, Game.mFromDate, DateTime.Now.AddHours(1));
    }

    [Fact]
    public void Payment_ItemCreditsInk_AdRemovalRemovesAds()
    {
        Shop(1, 3, Game.mFromDate, DateTime.Now.AddMinutes(1));
        int ink = Me.mItemInk.Val;
        Store.ExchangePayment("com.soul.ink2#t");
        Assert.Equal(ink + 1200, Me.mItemInk.Val);
        Assert.Equal((1, 3), (Me.mItemShopRank.Val, Me.mShopPackageId.Val));
        // Buying plain ink leaves the refresh time set by Shop, about one minute ahead, unchanged.
        AssertSoon(Me.PackageRefreshTime, 60);

        Me.mItemRemoveAd.Val = 0;
        Store.ExchangePayment("com.soul.removead#t");
        Assert.Equal(1, Me.mItemRemoveAd.Val);
        Assert.Equal(ink + 1200, Me.mItemInk.Val);
        Me.mItemRemoveAd.Val = 0;
        Shop(0, 1, Game.mFromDate, DateTime.Now.AddHours(1));
    }

    [Fact]
    public void Payment_MalformedArgsCreditNothing()
    {
        Shop(0, 1, Game.mFromDate, DateTime.Now.AddHours(1));
        int ink = Me.mItemInk.Val;
        // No transaction part, two '#' separators, and the ad-removal product without '#' must
        // each be ignored with no change at all.
        foreach (string args in new[] { "com.soul.package1", "com.soul.package1#t#t", "com.soul.removead" })
            Store.ExchangePayment(args);
        Assert.Equal(ink, Me.mItemInk.Val);
        Assert.Equal((0, 1, 0), (Me.mItemShopRank.Val, Me.mShopPackageId.Val, Me.mItemRemoveAd.Val));
    }
}
