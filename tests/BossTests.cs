/*
 * Plays boss levels through the host's text commands and checks the boss music and title, boss
 * movement, win rewards, a kill by each boss, dodging, and the generator, shooter and rain bosses.
 * Each test calls Saved with its numbers, reaches a boss level through ToLevel or Playing, then
 * sends click, wait and tap commands with host.Run. It asserts on scene objects looked up by path
 * and on Saver's counters. Killer searches a boss's hierarchy for the part that touches the worm.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

public class BossTests : World
{
    [Fact]
    public void BossPlaysItsMusicAndTitleSweepsAndSurvivingWins()
    {
        Saved(4, 1, 0);
        var host = ToLevel(0, true);
        Assert.Equal(SoundManager.instance.defoldBoss, SoundManager.instance.musicSource.clip);
        host.Run("click Canvas/StartPanel/Play");
        host.Run("wait 1");
        Assert.NotNull(At("Canvas/BossTitle"));
        Worm.isGodMode = true;
        var body = At("Boss0/Body").transform;
        var before = body.position;
        host.Run("wait 2");
        Assert.NotEqual(before, body.position);
        host.Run("click Canvas/Panel/FinishLevel");
        host.Run("wait 5");
        // This first win over boss 0 shows 330 level coins, ten times the 30 that the replay in
        // the next test shows.
        Assert.Equal("330", TextAt("Canvas/PanelPause/LevelCoins"));
        Assert.Equal((1, 1300), (Saver.bossCountKilled, Saver.money));
        host.Run("click Canvas/PanelPause/Map");
        host.Run("wait 3");
        // After the win, the map is expected to enable the first slot of Level1.
        Assert.True(At("Canvas/Scroll/Content/Level1/Slot0").GetComponent<Button>().enabled);
    }

    [Fact]
    public void OnlyTheNewestOpenedBossCountsAndPays()
    {
        Saved(8, 2, 2);
        var host = Playing(0, true);
        Worm.isGodMode = true;
        host.Run("click Canvas/Panel/FinishLevel");
        host.Run("wait 5");
        // Boss 0 is older than the newest opened boss here, so the 30 level coins are still shown,
        // but the killed count is expected to stay at 2 and the money at 1000.
        Assert.Equal("30", TextAt("Canvas/PanelPause/LevelCoins"));
        Assert.Equal((2, 1000), (Saver.bossCountKilled, Saver.money));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(5)]
    [InlineData(8)]
    public void EachBossKillsThroughItsOwnDiePath(int boss)
    {
        Saved(64, 16, 16);
        var host = Playing(boss, true);
        var worm = At("NewPlayer").transform;
        // Boss8: the worm outlives the first copy's sweeps; the older of two copies touches it while the newer one waits.
        Worm.isGodMode = boss == 8;
        // Waits in quarter-second steps, at most 80 of them (20 simulated seconds), until Boss8
        // has a second copy, and other bosses skip the loop at once.
        for (int i = 0; i < 80 && boss == 8 && At("Boss8").transform.childCount < 2; i++) host.Run("wait 0.25");
        Worm.isGodMode = false;
        var killer = Killer(At("Boss" + boss).transform);
        var body = killer.GetComponent<Rigidbody2D>();
        // These three bosses are first given up to 10 seconds to start moving, so the part is
        // moved while its body already has a velocity.
        if (boss == 0 || boss == 1 || boss == 5)
            for (int i = 0; i < 40 && body.velocity == Vector2.zero; i++) host.Run("wait 0.25");
        // Placed 0.9 units to the right of the worm, close enough to touch it.
        killer.transform.position = worm.position + new Vector3(0.9f, 0, 0);
        // Gives the kill up to 15 seconds in quarter-second steps.
        for (int i = 0; i < 60 && At("NewPlayer") != null; i++) host.Run("wait 0.25");
        Assert.Null(At("NewPlayer"));
        host.Run("wait 2.5");
        Assert.NotNull(At("Canvas/PanelPause/BossWon"));
    }

    [Fact]
    public void HorizontalBossKeepsDodgingTheJumpingWormToTheEnd()
    {
        Saved(64, 16, 16);
        var host = Playing(0, true);
        Worm.isGodMode = true;
        float last = Time.time;
        // Runs at most 120 half-second steps (60 seconds) and stops early once time is frozen.
        // Every third step taps, and if 6 seconds pass with no output line containing "jump", the
        // test fails.
        for (int i = 0; i < 120 && Time.timeScale > 0; i++)
        {
            if (host.Run("wait 0.5").Contains("jump")) last = Time.time;
            if (i % 3 == 0) host.Run("tap 5 4");
            Assert.True(Time.time - last < 6, "no dodge since " + last);
        }
    }

    [Fact]
    public void CatStartsAtARandomPlace()
    {
        Saved(64, 16, 16);
        ToLevel(4, true);
        Assert.NotEqual(0f, At("Boss4/Body").transform.position.x);
    }

    [Fact]
    public void GeneratorAddsACopyAtEachQuarterOfTheClock()
    {
        Saved(64, 16, 16);
        var host = Playing(8, true);
        Worm.isGodMode = true;
        var copies = At("Boss8").transform;
        var counts = new System.Collections.Generic.List<int>();
        // Counts are read at 2, 12, 22 and 32 seconds and are expected to climb one copy at a
        // time, from 1 to 4.
        foreach (var seconds in new[] { 2, 10, 10, 10 })
        {
            host.Run("wait " + seconds);
            counts.Add(copies.childCount);
        }
        Assert.Equal(new[] { 1, 2, 3, 4 }, counts);
    }

    [Fact]
    public void ShooterFiresAtTheWormAndRainFalls()
    {
        Saved(64, 16, 16);
        var host = Playing(6, true);
        Worm.isGodMode = true;
        GameObject shot = null;
        for (int i = 0; i < 80 && shot == null; i++)
        {
            host.Run("wait 0.25");
            // Only a shot already given a velocity counts, so one that was made but not yet fired
            // is passed over.
            shot = Engine.Roots.FirstOrDefault(g => g.name == "ZaglotVoid(Clone)" && g.GetComponent<Rigidbody2D>().velocity != Vector2.zero);
        }
        Assert.NotNull(shot);

        // The second half starts from a fresh engine and fresh save values.
        Engine.Reset();
        Saved(64, 16, 16);
        host = Playing(7, true);
        Worm.isGodMode = true;
        host.Run("wait 6");
        // Keeps only active drops within 9 units of x 0 and below y 6.
        var drops = At("Boss7/Rain").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && Mathf.Abs(t.position.x) < 9 && t.position.y < 6).ToList();
        Assert.NotEmpty(drops);
    }

    /// <summary>
    /// Depth-first: it returns t itself when tagged Boss, otherwise the first tagged descendant in
    /// child order, and null when none is tagged.
    /// </summary>
    static Transform Killer(Transform t)
    {
        if (t.CompareTag("Boss")) return t;
        foreach (Transform child in t)
            if (Killer(child) is Transform found) return found;
        return null;
    }
}
