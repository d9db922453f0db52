/*
 * Plays ordinary levels through the host's commands and checks the start panel, fish spawning,
 * jumps and energy, a coin drop, win rewards, repeat and revive rules, fish injuries and
 * swallowing, and each boost. FishAt takes a fish prefab from LevelMeneger's private level table
 * by reflection and puts a copy beside the worm at a chosen speed, and Energy reads the energy
 * bar's fill. Each test calls Saved, reaches the level through ToLevel or Playing, moves time with
 * wait commands, and asserts on scene paths, Saver's fields and Time.timeScale.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

public class LevelTests : World
{
    /// <summary>
    /// An Image fill, so always within 0..1, and 1 when the bar is full.
    /// </summary>
    static float Energy => At("Canvas/Panel/EnergyBar").GetComponent<Image>().fillAmount;

    /// <summary>
    /// A fish of the level table swims in at speed vx onto the worm (or dx, dy beside it), facing
    /// its way as EnemyGeneration turns it: a negative x scale swims right.
    /// </summary>
    static GameObject FishAt(string name, float vx = 0, float dx = 0, float dy = 0)
    {
        // Reads a private instance field, so if it is renamed, GetField gives null and this line
        // throws.
        var levels = (Level[])typeof(LevelMeneger).GetField("levels", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .GetValue(At("LevelMeneger").GetComponent<LevelMeneger>());
        // Fish are always taken from entry 63 of the table, and First throws when no fish in it
        // has a prefab of that name.
        var prefab = levels[63].fishes.First(f => f.prefab.name == name).prefab;
        // Parented under EnemyGeneration, like the fish the level itself spawns.
        var fish = Object.Instantiate(prefab, At("EnemyGeneration").transform);
        var worm = At("NewPlayer").transform.position;
        fish.transform.position = new Vector3(worm.x + dx, worm.y + dy, 0);
        // A vx of 0 also keeps scale 1, so a still fish faces left. For example, vx 3 gives scale
        // -1 and a rightward velocity of 3.
        fish.transform.localScale = new Vector3(vx > 0 ? -1 : 1, 1, 1);
        fish.GetComponent<Rigidbody2D>().velocity = new Vector2(vx, 0);
        return fish;
    }

    [Fact]
    public void StartPanelThenFishJumpsAndEnergy()
    {
        Saved(5);
        var host = ToLevel(5);
        Assert.NotNull(At("Canvas/StartPanel/BoostImage"));
        // The last cord joint hangs more than 5 units below the cord's top, and the worm hangs
        // below that joint.
        Assert.True(At("Cord/LastJoint").transform.position.y < At("Cord").transform.position.y - 5);
        Assert.True(At("Cord/NewPlayer").transform.position.y < At("Cord/LastJoint").transform.position.y);
        // The timer bar must not drain during the second before Play is clicked.
        float fill = At("Canvas/Panel/TimerBar").GetComponent<Image>().fillAmount;
        host.Run("wait 1");
        Assert.Equal(fill, At("Canvas/Panel/TimerBar").GetComponent<Image>().fillAmount);
        host.Run("click Canvas/StartPanel/Play");
        host.Run("wait 6");
        var names = At("EnemyGeneration").transform.Cast<Transform>().Select(t => t.name).ToList();
        Assert.NotEmpty(names);
        Assert.All(names, n => Assert.Contains(n, new[] { "Koluch01(Clone)", "Zaglot01(Clone)", "TravmE(Clone)", "TravmT(Clone)" }));
        // After Play, 6 seconds must drain more than a tenth of the timer bar.
        Assert.True(At("Canvas/Panel/TimerBar").GetComponent<Image>().fillAmount < fill - 0.1f);
        var before = Worm.transform.position;
        // One tap from a full bar leaves 0.8 energy (to two places), so a jump costs 0.2. Within
        // 0.3 seconds it carries the worm more than 0.5 units to the right, and 2 seconds refill
        // the bar above 0.95.
        host.Run("tap 5 4");
        Assert.Equal(0.8f, Energy, 2);
        host.Run("wait 0.3");
        Assert.True(Worm.transform.position.x > before.x + 0.5f);
        host.Run("wait 2");
        Assert.True(Energy > 0.95f);
    }

    [Fact]
    public void ClosingTheStartPanelGoesBackToARunningMapWithoutTakingAHeart()
    {
        Saved(5);
        var host = ToLevel(5);
        host.Run("click Canvas/StartPanel/Close");
        host.Run("wait 3");
        // Both the scene and a running clock are checked in one tuple.
        Assert.Equal(("Map", 1f), (Engine.activeScene, Time.timeScale));
        Assert.False(Saver.isNeedDecreaseHeart);
    }

    [Fact]
    public void CoinDropWinX2PauseAndMap()
    {
        Saved(5);
        ItemInfo.addItem("Travm_T", OpenStatus.OpenFirst, OpenStatus.Close, ItemType.Fish);
        var host = Playing(5);
        Worm.isGodMode = true;
        host.Run("click Canvas/Panel/Pause");
        Assert.Equal(0f, Time.timeScale);
        host.Run("click Canvas/PanelPause/Resume");
        Assert.Equal(1f, Time.timeScale);
        GameObject drop = null;
        // Waits up to 30 seconds for the drop to appear, then puts it 2 units above the worm so it
        // lands on the worm.
        for (int i = 0; i < 30 && drop == null; i++) { host.Run("wait 1"); drop = At("LevelMeneger/6(Clone)"); }
        drop.transform.position = Worm.transform.position + new Vector3(0, 2, 0);
        host.Run("wait 3");
        Assert.Equal(1020, Saver.money);
        host.Run("click Canvas/Panel/FinishLevel");
        host.Run("wait 10");
        Assert.Equal("Level complete!", TextAt("Canvas/PanelPause/Title"));
        Assert.Equal("150", TextAt("Canvas/PanelPause/LevelCoins"));
        Assert.Equal((1120, 6), (Saver.money, Saver.progressCount));
        Assert.Equal(OpenStatus.OpenFirst, ItemInfo.getName("Travm_T").mapStatus);
        // X2 adds 150, the level coins shown, taking the money from 1120 to 1270, and then the
        // button is no longer interactable.
        host.Run("click Canvas/PanelPause/X2");
        host.Run("wait 3");
        Assert.Equal(1270, Saver.money);
        Assert.False(At("Canvas/PanelPause/X2").GetComponent<Button>().interactable);
        host.Run("click Canvas/PanelPause/Map");
        host.Run("wait 3");
        Assert.Equal("Map", Engine.activeScene);
    }

    [Fact]
    public void WinPaysLevelMoneyAndProgressOnlyTheFirstTimeAndEveryFourthOpensABoss()
    {
        Saved(3);
        var host = Playing(3);
        host.Run("click Canvas/Panel/FinishLevel");
        host.Run("wait 10");
        Assert.Equal((1080, 4, 1), (Saver.money, Saver.progressCount, Saver.bossCountOpened));
        // No Saved call follows the reset, so the second run starts from what the first left.
        // Replaying the lower level 2 shows 30 coins but leaves the money, progress and opened
        // bosses unchanged.
        Engine.Reset();
        var again = Playing(2);
        again.Run("click Canvas/Panel/FinishLevel");
        again.Run("wait 10");
        Assert.Equal("30", TextAt("Canvas/PanelPause/LevelCoins"));
        Assert.Equal((1080, 4, 1), (Saver.money, Saver.progressCount, Saver.bossCountOpened));
    }

    [Fact]
    public void SpinyFishCarriesTheWormOffThenReviveWithHealth()
    {
        Saved(5);
        var host = Playing(5);
        // A fish swimming right at speed 3 onto the worm. After 6 seconds the worm is gone and a
        // heart fraction of 0.2 has been taken (hearts 0.8).
        FishAt("Koluch01", 3);
        host.Run("wait 6");
        Assert.Null(At("NewPlayer"));
        Assert.Equal(0.8f, Saver.hearts, 4);
        Assert.Equal("Oh no!", TextAt("Canvas/PanelPause/Died"));
        Assert.NotNull(At("Canvas/PanelPause/HealthHint"));
        // Reviving puts the worm back in a cage, with health expected at 1 and time running again.
        host.Run("click Canvas/PanelPause/Revive");
        Assert.NotNull(At("NewPlayer/Cage"));
        Assert.Equal((1, 1f), (Saver.health, Time.timeScale));
    }

    [Fact]
    public void RepeatNeedsMoreThanAQuarterHeartElseTheHealthPanelAdOrItemRepeats()
    {
        Saved(5);
        var host = Playing(5);
        Worm.isGodMode = true;
        host.Run("click Canvas/Panel/Pause");
        // With hearts at 1, Repeat takes 0.2 (leaving 0.8) and restarts without a start panel.
        host.Run("click Canvas/PanelPause/Repeat");
        host.Run("wait 0.1");
        Assert.Equal(0.8f, Saver.hearts, 4);
        Assert.Null(At("Canvas/StartPanel"));
        // Three more decHearts calls: hearts are below a quarter by the next Repeat, which
        // therefore opens the health panel instead of restarting.
        for (int i = 0; i < 3; i++) Saver.decHearts();
        host.Run("click Canvas/Panel/Pause");
        host.Run("click Canvas/PanelPause/Repeat");
        Assert.NotNull(At("Canvas/HealthPanel"));
        host.Run("wait 1");
        host.Run("click Canvas/HealthPanel/WatchAd");
        host.Run("wait 0.1");
        // Repeating through the ad leaves hearts at 0.2.
        Assert.Equal(0.2f, Saver.hearts, 4);
        // With no health left, UseHealth opens the buy panel instead.
        Saver.health = 0;
        host.Run("click Canvas/Panel/Pause");
        host.Run("click Canvas/PanelPause/Repeat");
        host.Run("click Canvas/HealthPanel/UseHealth");
        Assert.NotNull(At("Canvas/BuyHealth"));
    }

    [Theory]
    [InlineData("TravmE", Player.Effect.Shock)]
    [InlineData("TravmT", Player.Effect.Toxin)]
    [InlineData("TravmI", Player.Effect.Ice)]
    [InlineData("TravmF", Player.Effect.Fire)]
    public void InjuryLocksJumpsAndBoostsForAGrowingTime(string fish, Player.Effect effect)
    {
        Saved(20, 5, 5);
        // One steroid is stocked so that its icon can be checked for the injury lock.
        Saver.steroid = 1;
        var host = Playing(20);
        FishAt(fish);
        host.Run("wait 0.1");
        Assert.Equal(effect, Worm.currentAnim);
        Assert.NotNull(At("NewPlayer/" + effect));
        // While injured a tap costs no energy and the steroid icon turns grey. The first injury
        // lasts 2.6 seconds, which shockTime then holds.
        host.Run("tap 5 4");
        Assert.True(Energy > 0.99f);
        Assert.Equal(Grey, At("Canvas/Boosts/Steroid/Icon").GetComponent<Image>().color);
        host.Run("wait 2.6");
        Assert.Equal(Player.Effect.Defold, Worm.currentAnim);
        Assert.Equal(2.6f, At("UIManagerMainScene").GetComponent<UIManagerScript>().shockTime, 4);
    }

    [Fact]
    public void SwallowFreedByEnoughTapsAndCarriedOffWithTooFew()
    {
        Saved(5);
        // Set to 2 here; FirstSwallowShowsTheTapHintAndANearMissIsPraised leaves it unset and sees
        // the tap hint stop time.
        Saver.isTutorEnd = 2;
        var host = Playing(5);
        // A vx of -3 swims left onto the worm; 10 taps free the worm, while the second fish,
        // swimming right, gets only 5 and carries the worm off.
        FishAt("Zaglot01", -3);
        host.Run("wait 1.5");
        Assert.True(Worm.isZaglotActiveNow);
        Assert.NotNull(At("Canvas/ZaglotCircle"));
        for (int i = 0; i < 10; i++) host.Run("click Canvas/ZaglotCircle");
        Assert.Null(At("Canvas/ZaglotCircle"));
        host.Run("wait 5");
        Assert.False(Worm.isZaglotActiveNow);

        FishAt("Zaglot01", 3);
        host.Run("wait 1.5");
        for (int i = 0; i < 5; i++) host.Run("click Canvas/ZaglotCircle");
        host.Run("wait 6");
        Assert.Null(At("NewPlayer"));
        Assert.NotNull(At("Canvas/PanelPause/Died"));
    }

    [Fact]
    public void FirstSwallowShowsTheTapHintAndANearMissIsPraised()
    {
        Saved(5);
        var host = Playing(5);
        // Starts 1.1 units to the right of the worm and swims right at 4, so it passes close
        // without a hit. Any of four praise texts is accepted.
        FishAt("Koluch01", 4, 1.1f);
        host.Run("wait 0.8");
        Assert.Contains(TextAt("Canvas/Awesome"), new[] { "Awesome!", "Close one!", "Nice dodge!", "Lucky worm!" });
        host.Run("wait 2");

        FishAt("Zaglot01", -3);
        host.Run("wait 1.5");
        Assert.NotNull(At("Canvas/ZaglotTapText"));
        // Time stays frozen while the tap hint shows, and freeing the worm clears the hint and
        // restarts time.
        Assert.Equal(0f, Time.timeScale);
        for (int i = 0; i < 10; i++) host.Run("click Canvas/ZaglotCircle");
        Assert.Null(At("Canvas/ZaglotTapText"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void DynamiteDraggedOntoFishKillsThemAndPays()
    {
        Saved(5);
        Saver.babah = 1;
        var host = Playing(5);
        Worm.isGodMode = true;
        var a = FishAt("Koluch01", 0, 3, 3);
        var b = FishAt("TravmE", 0, 3.5f, 3.5f);
        host.Run("press Canvas/Boosts/Dynamite");
        host.Run("wait 0.2");
        var at = a.transform.position;
        // Releases the dynamite where the first fish is; the second, half a unit further up and
        // right, dies too.
        host.Run($"release {at.x} {at.y}");
        host.Run("wait 2");
        Assert.True(a == null && b == null);
        // Two kills pay 30 × 2² = 120, taking 1000 to 1120, and use up the single dynamite.
        Assert.Equal((0, 1120), (Saver.babah, Saver.money));
    }

    [Fact]
    public void DynamitePaysThirtyTimesKillsSquaredUpTo150()
    {
        Saved(5);
        Saver.babah = 1;
        var host = Playing(5);
        Worm.isGodMode = true;
        var fish = new[] { FishAt("Koluch01", 0, 3, 3), FishAt("Koluch01", 0, 3.3f, 3), FishAt("Koluch02", 0, 3, 3.3f) };
        host.Run("press Canvas/Boosts/Dynamite");
        host.Run("release " + fish[0].transform.position.x + " " + fish[0].transform.position.y);
        host.Run("wait 2");
        // Three kills would pay 30 × 3² = 270, but the pay is capped at 150, giving 1150.
        Assert.Equal(1150, Saver.money);
    }

    [Fact]
    public void SteroidMakesJumpsFreeAndLocksTheOtherButtons()
    {
        Saved(13, 3, 3);
        Saver.steroid = 1;
        Saver.godeMode = 1;
        var host = Playing(13);
        host.Run("click Canvas/Boosts/Steroid");
        // The steroid is used up, and while it lasts the cage is greyed and clicking it leaves the
        // cage count at 1. Jumps cost nothing until, after 4.5 seconds, the cage icon is white
        // again and a tap costs 0.2.
        Assert.Equal(0, Saver.steroid);
        Assert.Equal(Grey, At("Canvas/Boosts/Cage/Icon").GetComponent<Image>().color);
        host.Run("click Canvas/Boosts/Cage");
        Assert.Equal(1, Saver.godeMode);
        host.Run("tap 5 4");
        Assert.True(Energy > 0.99f);
        host.Run("wait 4.5");
        Assert.Equal(Color.white, At("Canvas/Boosts/Cage/Icon").GetComponent<Image>().color);
        host.Run("tap 5 4");
        Assert.Equal(0.8f, Energy, 2);
    }

    [Fact]
    public void CageMakesTheWormUntouchable()
    {
        Saved(13, 3, 3);
        Saver.godeMode = 1;
        var host = Playing(13);
        host.Run("click Canvas/Boosts/Cage");
        Assert.NotNull(At("NewPlayer/Cage"));
        // The same fish that kills the worm in SpinyFishCarriesTheWormOffThenReviveWithHealth here
        // leaves it alive and its hearts full.
        FishAt("Koluch01", 3);
        host.Run("wait 2");
        Assert.NotNull(At("NewPlayer"));
        Assert.Equal(1f, Saver.hearts);
    }

    [Fact]
    public void NetDropsCatchesFishAndLiftsThemAway()
    {
        Saved(17, 4, 4);
        Saver.net = 1;
        var host = Playing(17);
        Worm.isGodMode = true;
        host.Run("click Canvas/Boosts/Net");
        var net = At("FishNet(Clone)");
        var fish = FishAt("TravmT");
        // Put at the net's x, at height 0, where the falling net reaches it.
        fish.transform.position = new Vector3(net.transform.position.x, 0, 0);
        host.Run("wait 1.2");
        // Within 1.2 seconds the caught fish is retagged Respawn and parented to the net, and 6
        // seconds later both are destroyed.
        Assert.Equal(("Respawn", net.transform), (fish.tag, fish.transform.parent));
        host.Run("wait 6");
        Assert.True(net == null && fish == null);
    }

    [Fact]
    public void PepperSpeedsUpEnergyAndAnEmptyBoostIsLocked()
    {
        Saved(5);
        Saver.heinz = 1;
        var host = Playing(5);
        // Dynamite is not stocked in this test, and its icon shows the locked grey.
        Assert.Equal(Grey, At("Canvas/Boosts/Dynamite/Icon").GetComponent<Image>().color);
        host.Run("click Canvas/Boosts/Pepper");
        // Pepper sets the energy increase to 0.3 and switches the worm to the Heinz effect.
        Assert.Equal(0.3f, (float)Worm.energyInc, 4);
        Assert.Equal(Player.Effect.Heinz, Worm.currentAnim);
    }

    [Fact]
    public void BackgroundSpawnedOneAndAHalfBordersOutStillCrosses()
    {
        Saved(5);
        var host = Playing(5);
        var back = At("BackManager").GetComponent<BackManager>();
        var weed = new GameObject("Weed");
        // World x of the viewport's right edge. With the camera at x 0 that is 5 × 1920 / 1080 ≈
        // 8.89, so the weed starts near 13.3.
        float border = Camera.main.ViewportToWorldPoint(Vector2.right).x;
        weed.transform.position = new Vector3(border + border / 2, 0, 0);
        var cross = typeof(BackManager).GetMethod("translateStraight", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        // Calls the private coroutine by reflection with the arguments (transform, 0,
        // Vector3.left, true).
        back.StartCoroutine((System.Collections.IEnumerator)cross.Invoke(back, new object[] { weed.transform, 0, Vector3.left, true }));
        host.Run("wait 2");
        Assert.True(weed.activeSelf);
        // After 2 seconds the weed is still active, 2 units to the left of where it started,
        // checked to one decimal place.
        Assert.Equal(border * 1.5f - 2, weed.transform.position.x, 1);
    }

    /// <summary>
    /// The colour of a locked boost icon.
    /// </summary>
    static readonly Color Grey = new Color(0.4f, 0.4f, 0.4f, 1);
}
