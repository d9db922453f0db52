/*
 * Drives the map scene through a scripted host and checks that what it shows and does follows
 * saved progress. Each test seeds saves with Saved or Saver fields, opens the map with ToMap, then
 * sends click and wait commands and asserts on scene paths and Saver values. The areas covered are
 * slots and bosses, the hearts panel and its ad, new-creature and collection flows, map gifts, the
 * hearts and boost cooldowns, and the daily, comic, rate and open-all buttons. Engine.Reset
 * between steps starts a fresh map over the same save data.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

public class MapTests : World
{
    /// <summary>
    /// Prefix of every map slot path; each LevelN holds Slot0 to Slot3 and a Boss.
    /// </summary>
    const string Content = "Canvas/Scroll/Content/";

    /// <summary>
    /// True when the Button at the path can be pressed; a missing object makes At return null and
    /// this throws.
    /// </summary>
    static bool Enabled(string path) => At(path).GetComponent<Button>().enabled;

    [Fact]
    public void LevelsBossesAndSilhouettesFollowProgressAndALevelStarts()
    {
        // Under these saves Level0 is fully passed, Level1/Slot0 is passed, Level1/Slot1 is the
        // current slot with a label and light, and Level1/Slot2 is still locked.
        Saved(5, 1);
        var host = ToMap();
        Assert.NotNull(At(Content + "Level0/Slot3/Passed"));
        Assert.NotNull(At(Content + "Level1/Slot0/Passed"));
        Assert.NotNull(At(Content + "Level1/Slot1/Label"));
        Assert.NotNull(At(Content + "Level1/Slot1/LightParticle(Clone)"));
        Assert.False(Enabled(Content + "Level1/Slot2"));
        Assert.True(Enabled(Content + "Level0/Boss"));
        // Creatures of reached slots are shown white, while the current slot's creature stays a
        // black silhouette.
        Assert.Equal(Color.white, At(Content + "Level0/Boss/BossImage").GetComponent<Image>().color);
        Assert.Equal(Color.white, At(Content + "Level0/Slot3/Travm_E").GetComponent<Image>().color);
        Assert.Equal(Color.black, At(Content + "Level1/Slot1/Travm_T").GetComponent<Image>().color);
        Assert.NotNull(At(Content + "Level1/Slot2/Koluch_02"));
        host.Run("click " + Content + "Level1/Slot1");
        host.Run("wait 3");
        // With four slots per level, Level1/Slot1 maps to level 1 * 4 + 1 = 5; this is a regular
        // level, so isBoss is false.
        Assert.Equal(("MainScene", 5, false), (Engine.activeScene, Saver.currentLevel, Saver.isBoss));
    }

    [Fact]
    public void EpisodeBoundaryWaitsForTheOpenedBoss()
    {
        // The first level of the next episode stays locked until the boss is opened, and the third
        // Saved argument decides that.
        Saved(4, 1, 0);
        var host = ToMap();
        Assert.False(Enabled(Content + "Level1/Slot0"));
        Assert.NotNull(At(Content + "Level0/Boss/LightParticle(Clone)"));
        host.Run("click " + Content + "Level0/Boss/BossImage");
        host.Run("wait 3");
        // The boss of Level0 starts level 0 with isBoss set, not a slot level.
        Assert.Equal(("MainScene", 0, true), (Engine.activeScene, Saver.currentLevel, Saver.isBoss));

        Engine.Reset();
        Saved(4, 1, 1);
        ToMap();
        // Reloading with the third argument at 1 unlocks Level1/Slot0.
        Assert.True(Enabled(Content + "Level1/Slot0"));
    }

    [Fact]
    public void NoHeartsShowsTheHealthPanelAndHealthOrAnAdRefills()
    {
        var host = ToMap();
        // Five decrements empty the hearts, so the next slot click opens the health panel instead
        // of a level.
        for (int i = 0; i < 5; i++) Saver.decHearts();
        host.Run("click " + Content + "Level0/Slot0");
        Assert.NotNull(At("Canvas/HealthPanel"));
        host.Run("click Canvas/HealthPanel/UseHealth");
        Assert.Equal(1, Saver.health);
        // UseHealth takes one of the two default health items and refills hearts to 0.2, then
        // closes the panel.
        Assert.Equal(0.2f, Saver.hearts, 4);
        Assert.Null(At("Canvas/HealthPanel"));
    }

    [Fact]
    public void AdHeartBuyPopupAndShop()
    {
        var host = ToMap();
        for (int i = 0; i < 5; i++) Saver.decHearts();
        host.Run("click " + Content + "Level0/Slot0");
        host.Run("click Canvas/HealthPanel/Close");
        // The panel is reopened after Close; the one-second wait lets it come up before WatchAd is
        // pressed.
        host.Run("click " + Content + "Level0/Slot0");
        host.Run("wait 1");
        // The watched ad refills hearts to the same 0.2 as UseHealth.
        Assert.Contains("Ad shown: rewardedVideo", host.Run("click Canvas/HealthPanel/WatchAd"));
        Assert.Equal(0.2f, Saver.hearts, 4);
        Saver.decHearts();
        Saver.health = 0;
        host.Run("click " + Content + "Level0/Slot0");
        // With no health items left, UseHealth opens the BuyHealth popup instead of refilling.
        host.Run("click Canvas/HealthPanel/UseHealth");
        Assert.NotNull(At("Canvas/BuyHealth"));
        host.Run("click Canvas/BuyHealth/Close");
        host.Run("click Canvas/Shop");
        host.Run("wait 3");
        Assert.NotNull(At("CanvasShop"));
    }

    [Fact]
    public void NewCreatureFliesToTheCollection()
    {
        Saved(1);
        // An entry added with both statuses OpenFirst makes its slot play the opened-fish effect
        // on this visit.
        ItemInfo.addItem("Koluch_01", OpenStatus.OpenFirst, OpenStatus.OpenFirst, ItemType.Fish);
        var host = ToMap();
        Assert.NotNull(At("Canvas/Scroll/Content/Level0/Slot0/Koluch_01/OpenedFish"));
        host.Run("wait 3");
        Assert.NotNull(At("Canvas/Collection/NewLabel"));
        // Once the three-second flight ends, the collection shows a new label and the entry's map
        // status becomes Open, so the effect is not played on the next visit.
        Assert.Equal(OpenStatus.Open, ItemInfo.getName("Koluch_01").mapStatus);
    }

    [Fact]
    public void CollectionUnlocksReachedEntriesAndPaysItsGiftOnce()
    {
        Saved(2);
        Saver.newLabelCount = 1;
        ItemInfo.addItem("Zaglot_01", OpenStatus.Open, OpenStatus.Open, ItemType.Fish);
        var host = ToMap();
        host.Run("click Canvas/Collection");
        const string list = "CanvasCollection/List/Content/";
        Assert.NotNull(At(list + "Zaglot01/Picture"));
        Assert.Null(At(list + "TravmE/Picture"));
        // Entries not yet reached have no picture and show the level that reaches them.
        Assert.Equal("Level 4", TextAt(list + "TravmE/LevelLabel"));
        host.Run("click " + list + "Zaglot01/WikiPresent(Clone)");
        host.Run("click " + list + "Zaglot01/WikiPresent(Clone)");
        // Two clicks on the gift pay only once: money goes from 1000 to 1050 and the new-label
        // count from 1 to 0.
        Assert.Equal((1050, 0), (Saver.money, (int)Saver.newLabelCount));
        // The entry's second value goes from 3 to... the stored line changes from the added "1 1
        // 0" form to "1 3 0"; per ItemInfoTests, 3 is the Presented status.
        Assert.Contains("Zaglot_01 1 3 0", File.ReadAllText(Path.Combine(DataDir, "info.txt")));
        host.Run("wait 2");
        Assert.Null(At(list + "Zaglot01/WikiPresent(Clone)"));
    }

    [Fact]
    public void GiftAfterTheFirstLevelIsGrantedOnceAndKept()
    {
        Saved(1);
        var host = ToMap();
        // After level one only Present0 offers a gift; Present2 has none yet.
        Assert.Null(At(Content + "Level0/Presents/Present2/Gift"));
        host.Run("click " + Content + "Level0/Presents/Present0/Gift");
        Assert.Equal(1, Saver.babah);
        host.Run("wait 1.1");
        // After 1.1 s the gift's clone has risen to 40 units above its slot.
        Assert.Equal(new Vector3(0, 40, 0), At(Content + "Level0/Presents/Present0/MapPresent0(Clone)").transform.localPosition);
        host.Run("wait 1");
        Assert.Null(At(Content + "Level0/Presents/Present0"));
        // Taking the gift removes the present and writes isGetted to MapPresentData.bin, which is
        // why a fresh map after Engine.Reset shows no gift.
        Assert.Contains("\"isGetted\":true", File.ReadAllText(Path.Combine(DataDir, "MapPresentData.bin")));

        Engine.Reset();
        ToMap();
        Assert.Null(At(Content + "Level0/Presents/Present0/Gift"));
    }

    [Fact]
    public void AMapGiftIsGrantedOnlyOnce()
    {
        Saved(3);
        ToMap();
        var present = At(Content + "Level0/Presents/Present2").GetComponent<MapPresentButton>();
        // The second direct getPresent call must not grant again; the expected net total after
        // both calls is 2.
        present.getPresent();
        present.getPresent();
        Assert.Equal(2, Saver.net);
    }

    [Fact]
    public void HeartsCountdownAndWholeCooldownsAndTheBoostCooldown()
    {
        Saved(5);
        var host = ToMap();
        for (int i = 0; i < 3; i++) Saver.decHearts();
        host.Run("wait 1.1");
        // Three lost hearts start the refill countdown, shown as about ten seconds.
        Assert.Matches("^0:(8|9|10)$", TextAt("Canvas/HeartCooldown/Timer"));
        // Moving the start 25 s into the past forces refills on the next tick; the hearts are then
        // expected at 0.8.
        Saver.lastTimeStartGenHearts = DateTime.Now.AddSeconds(-25);
        host.Run("wait 1");
        Assert.Equal(0.8f, Saver.hearts, 4);

        // The start panel's boost ad starts the cooldown; the next level entered shows it.
        host.Run("click Canvas/Scroll/Content/Level1/Slot1");
        host.Run("wait 3");
        host.Run("click Canvas/StartPanel/TakeBoost");
        host.Run("wait 6");
        host.Run("click Canvas/Panel/FinishLevel");
        host.Run("wait 12");
        host.Run("click Canvas/PanelPause/Map");
        host.Run("wait 3");
        host.Run("click Canvas/Scroll/Content/Level1/Slot2");
        host.Run("wait 3");
        Assert.False(Enabled("Canvas/StartPanel/TakeBoost"));
        // The cooldown began on the earlier level, so the next level's start panel shows it with
        // the boost disabled.
        Assert.Matches("^0:(8|9|10)$", TextAt("Canvas/StartPanel/TakeBoost/Timer"));
    }

    [Fact]
    public void DailyComicRateAndOpenAll()
    {
        Saved(3);
        Saver.isDailyActive = true;
        // With isDailyActive set, the map opens the daily reward, and with the open count at 2 it
        // opens the comic after 2.6 s and resets the count to 0.
        Saver.mapOpenCount = 2;
        var host = ToMap();
        Assert.NotNull(At("Canvas/DailyReward"));
        host.Run("wait 2.6");
        Assert.NotNull(At("Canvas/Comix/Pages"));
        Assert.Equal(1, At("Canvas/Comix/Pages").transform.childCount);
        Assert.False(string.IsNullOrEmpty(TextAt("Canvas/Comix/Caption")));
        Assert.Equal(0, (int)Saver.mapOpenCount);

        host.Run("click Canvas/Rate");
        // RateNow opens the store page; two seconds later it pays 500 on top of the 1000 start and
        // hides the Rate button.
        Assert.Contains("OpenURL: market://details?id=", host.Run("click Canvas/RatePanel/RateNow"));
        host.Run("wait 2");
        Assert.Equal((1500, true), (Saver.money, (bool)Saver.isRated));
        Assert.Null(At("Canvas/Rate"));

        host.Run("click Canvas/OpenAll");
        host.Run("wait 0.1");
        // OpenAll marks 16 levels of 4 slots, 64 in all, and all 16 bosses as opened and killed,
        // so Level15/Slot3 becomes pressable.
        Assert.Equal((64, 16, 16), (Saver.progressCount, Saver.bossCountOpened, Saver.bossCountKilled));
        Assert.True(Enabled(Content + "Level15/Slot3"));
    }
}
