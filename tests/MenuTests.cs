/*
 * Checks the startup and menu scenes: the first-install wipe of prefs, the canvases, settings
 * toggles and language, the shop with its boosts, tutorial and purchase paths, and the thousands
 * format. Tests build a GameHost or call Start, then click through canvases by path and assert on
 * Saver, SoundManager and the localization language.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityStub;
using Xunit;

public class MenuTests : World
{
    [Fact]
    public void FreshInstallWipesThenTheMenuOpensAndASecondStartKeepsTheSaves()
    {
        // A stray pref before the first start must be wiped: money ends at the 1000 start value,
        // not 5.
        PlayerPrefs.SetInt("money", 5);
        var host = new GameHost(DataDir);
        // TakeOutput collects what the host logged while starting, before the four-second wait.
        string output = host.TakeOutput() + host.Run("wait 4");
        Assert.Contains("AppsFlyer: LaunchGame Nothing", output);
        Assert.Equal("Menu", Engine.activeScene);
        Assert.True(At("Loader/FirstWave").GetComponent<WaveMover>().isMoved);
        Assert.Equal("0", TextAt("CanvasLogo/Score"));
        Assert.Equal(1000, Saver.money);
        Assert.Equal("1.0", (string)Saver.version);
        var music = SoundManager.instance.musicSource;
        Assert.True(music.isPlaying && music.clip == SoundManager.instance.defoldMenu);

        Saver.money = 777;
        Engine.Reset();
        // A second start over the same data must keep the 777 and not wipe again.
        Start();
        Assert.Equal(777, Saver.money);
    }

    [Fact]
    public void CanvasesScoreDeleteSavesDailyAndPlay()
    {
        var host = Start();
        host.Run("click CanvasLogo/Settings");
        Assert.Null(At("CanvasLogo"));
        host.Run("click CanvasSettings/Home");
        host.Run("click CanvasLogo/ScoreButton");
        // ScoreButton hides the score label; DeleteSaves brings it back and resets money to 1000.
        Assert.Null(At("CanvasLogo/Score"));
        host.Run("click CanvasLogo/DailyTest");
        Assert.NotNull(At("DailyRewardsLandscape/DailyReward"));
        Saver.money = 3;
        host.Run("click CanvasLogo/DeleteSaves");
        host.Run("wait 0.1");
        Assert.Equal(1000, Saver.money);
        Assert.NotNull(At("CanvasLogo/Score"));
        host.Run("click CanvasLogo/Play");
        host.Run("wait 3");
        Assert.Equal("Map", Engine.activeScene);
    }

    [Theory]
    [InlineData("ru_RU.UTF-8", "Russian")]
    [InlineData("de_DE.UTF-8", "English")]
    public void DefaultLanguageFollowsTheSystem(string lang, string expected)
    {
        var old = Environment.GetEnvironmentVariable("LANGUAGE");
        Environment.SetEnvironmentVariable("LANGUAGE", lang);
        try
        {
            // The language is set to the opposite of the expected one first, so the assertion
            // proves that Start changed it. The finally block restores LANGUAGE for other tests.
            I2.Loc.LocalizationManager.CurrentLanguage = expected == "English" ? "Russian" : "English";
            Start();
            Assert.Equal(expected, I2.Loc.LocalizationManager.CurrentLanguage);
        }
        finally { Environment.SetEnvironmentVariable("LANGUAGE", old); }
    }

    [Fact]
    public void TogglesSlidersAndLanguage()
    {
        var host = Start();
        host.Run("click CanvasLogo/Settings");
        // The first Music click sets isMusic to true while the music stops, so the flag marks
        // music switched off.
        host.Run("click CanvasSettings/Music");
        Assert.True(Saver.isMusic);
        Assert.NotNull(At("CanvasSettings/Music/Off"));
        Assert.False(SoundManager.instance.musicSource.isPlaying);
        host.Run("click CanvasSettings/Effects");
        Assert.False(SoundManager.instance.efxSource.enabled);
        host.Run("click CanvasSettings/Music");
        Assert.True(SoundManager.instance.musicSource.isPlaying);
        host.Run("slide CanvasSettings/MusicVolume 0.25");
        Assert.Equal(0.25f, Saver.musicVolume);
        // A slider value of 0.25 is stored as is, but the source plays at 0.1.
        Assert.Equal(0.1f, SoundManager.instance.musicSource.volume, 4);
        host.Run("click CanvasSettings/Russian");
        Assert.Equal("Russian", I2.Loc.LocalizationManager.CurrentLanguage);
        host.Run("click CanvasSettings/English");
        Assert.Equal("English", I2.Loc.LocalizationManager.CurrentLanguage);
    }

    [Fact]
    public void ShopTabsBuyUnlockAndUpgradeToMax()
    {
        var host = Start();
        host.Run("click CanvasLogo/Shop");
        host.Run("click CanvasShop/TabCoins");
        Assert.NotNull(At("CanvasShop/CoinsScroll"));
        Assert.Null(At("CanvasShop/BoostsScroll"));
        host.Run("click CanvasShop/TabBoosts");
        host.Run("click CanvasShop/BoostsScroll/Dynamite/Unlock");
        // Unlocking dynamite costs 600 (1000 to 400) and each buy costs 250 (400 to 150), so the
        // second buy fails and opens NotEnoughCoins.
        Assert.Equal(400, Saver.money);
        host.Run("click CanvasShop/BoostsScroll/Dynamite/Buy");
        Assert.Equal((1, 150), (Saver.babah, Saver.money));
        host.Run("click CanvasShop/BoostsScroll/Dynamite/Buy");
        Assert.Equal((1, 150), (Saver.babah, Saver.money));
        Assert.NotNull(At("CanvasShop/NotEnoughCoins"));
        host.Run("click CanvasShop/NotEnoughCoins/Close");
        Saver.money = 100000;
        // Eight clicks, but only seven upgrades are paid: progress stops at 7, the price reads
        // MAX, and money drops by 550+800+1200+1800+2700+4000+6000 = 17050, to 82950.
        for (int i = 0; i < 8; i++) host.Run("click CanvasShop/BoostsScroll/Dynamite/Bar/Upgrade");
        Assert.Equal(7, Saver.boostProgressIntValue(0));
        Assert.Equal("MAX", TextAt("CanvasShop/BoostsScroll/Dynamite/Bar/Upgrade/Price"));
        Assert.Equal(100000 - 550 - 800 - 1200 - 1800 - 2700 - 4000 - 6000, Saver.money);
    }

    [Fact]
    public void ShopTutorial()
    {
        // With these saved values the menu opens straight into the shop tutorial and money is
        // expected at 1550.
        Saver.activeMenuCanvas = 666;
        Saver.version = "1.0";
        Saver.boostProgressIntValue(0, 0);
        var host = Start();
        Assert.Equal(1550, Saver.money);
        Assert.NotNull(At("CanvasShop/Tutor"));
        // Tapping the gray overlay ends the tutorial, shows the map button and activates the daily
        // reward.
        host.Run("click CanvasShop/Gray");
        host.Run("wait 0.1");
        Assert.NotNull(At("CanvasShop/ToMapButton"));
        Assert.True(Saver.isDailyActive);
    }

    [Fact]
    public void PackAnswersUnpaidAndTestSuite()
    {
        var host = Start();
        host.Run("click CanvasLogo/Shop");
        host.Run("click CanvasShop/TabItems");
        string output = host.Run("click CanvasShop/ItemsScroll/health.10");
        // The stub store declines payment, so nothing is granted and health and money stay at 2
        // and 1000.
        Assert.Contains("OnPurchaseFailed", output);
        Assert.Contains("AppsFlyer: FailPurchase health.10=PaymentDeclined", output);
        Assert.Equal((2, 1000), (Saver.health, Saver.money));
        host.Run("click CanvasShop/Home");
        Assert.Contains("Heyzap mediation test suite opened", host.Run("click CanvasLogo/HeyzapTestSuite"));
    }

    [Fact]
    public void PaidPurchasesGrantEachProduct()
    {
        Start();
        var grants = new (string id, Func<int> count, int amount)[]
        {
            ("health.10", () => Saver.health, 10), ("health.120", () => Saver.health, 120),
            ("heinz.36", () => Saver.heinz, 36), ("heinz.160", () => Saver.heinz, 160),
            ("money.3600", () => Saver.money, 3600), ("money.100000", () => Saver.money, 100000),
        };
        // Each product adds exactly its amount to its counter and returns Complete; the counter is
        // read fresh before each purchase.
        foreach (var (id, count, amount) in grants)
        {
            int before = count();
            var paid = new PurchaseEventArgs(new Product(new ProductDefinition(id, ProductType.Consumable)));
            Assert.Equal(PurchaseProcessingResult.Complete, Purchaser.instance.ProcessPurchase(paid));
            Assert.Equal(before + amount, count());
        }
    }

    [Fact]
    public void FormatsThousandsOnlyAboveTheLimit()
    {
        var data = new GameObject("Data").AddComponent<DataController>();
        // Values at or below the limit stay plain; 100001 gives "100к", with a Cyrillic к.
        Assert.Equal("100000", data.toFormatK(100000, 100000));
        Assert.Equal("100к", data.toFormatK(100001, 100000));
    }
}
