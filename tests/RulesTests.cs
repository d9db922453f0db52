/*
 * Unit-checks two rule classes apart from any scene. DinamicDifficult is given two probability
 * ranges and its result is checked across ranges and win or death streaks. ItemInfo is checked for
 * its one-line-per-entry file, reload and bounded browsing.
 */
using UnityEngine;
using Xunit;

public class DifficultyTests : World
{
    static DinamicDifficult Make()
    {
        var d = new GameObject("Difficult").AddComponent<DinamicDifficult>();
        // Levels 0–9 get 0.2 and 10–19 get 0.6; the wilka field is private, so Set writes it.
        Set(d, "wilka", new[] { new _wilka { min = 0, max = 9, probability = 0.2f }, new _wilka { min = 10, max = 19, probability = 0.6f } });
        return d;
    }

    [Fact]
    public void ProbabilityFollowsTheRangeAndTheStreak()
    {
        var d = Make();
        // With no streak, level 10 falls in the second range and gets 0.6 × 1.01.
        Assert.Equal(0.6f * 1.01f, d.getProbability(10), 4);
        // Level 40 is in no range, and the expected result is 0.5 × 1.01.
        Assert.Equal(0.5f * 1.01f, d.getProbability(40), 4);
        Saver.repeatedDie = 2;
        // Two deaths in a row turn level 9's 0.2 into 0.2 − 0.2 × 0.09 = 0.182.
        Assert.Equal(0.2f - 0.2f * 0.09f, d.getProbability(9), 4);
        Saver.repeatedDie = 0;
        Saver.repeatedWin = 5;
        // Five wins in a row give exactly 1, and five deaths exactly 0, whatever the range says.
        Assert.Equal(1f, d.getProbability(15));
        Saver.repeatedWin = 0;
        Saver.repeatedDie = 5;
        Assert.Equal(0f, d.getProbability(15));
    }
}

public class ItemInfoTests : World
{
    [Fact]
    public void SavesOneLineAnEntryLoadsItBackAndBrowsesWithinBothEnds()
    {
        ItemInfo.addItem("Koluch_01", OpenStatus.OpenFirst, OpenStatus.Close, ItemType.Fish);
        ItemInfo.addItem("Heart", OpenStatus.Open, OpenStatus.Presented, ItemType.Other);
        // Each entry is one line: the id, then the three added values as numbers in argument
        // order.
        Assert.Equal(new[] { "Koluch_01 0 2 0", "Heart 1 3 1" }, System.IO.File.ReadAllLines(System.IO.Path.Combine(DataDir, "info.txt")));

        // isload is a private static field, so reflection is the only way to clear it before
        // calling load again.
        typeof(ItemInfo).GetField("isload", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
        ItemInfo.load();
        Assert.Equal(OpenStatus.Presented, ItemInfo.getName("Heart").mapStatus);
        Assert.Equal(ItemType.Other, ItemInfo.getName("Heart").type);

        Assert.Equal("Koluch_01", ItemInfo.getFirst().id);
        // Browsing stops at both ends: getPrev at the first entry returns it again, and getNext at
        // the last does the same.
        Assert.Equal("Koluch_01", ItemInfo.getPrev().id);
        Assert.False(ItemInfo.isPrev());
        Assert.Equal("Heart", ItemInfo.getNext().id);
        Assert.Equal("Heart", ItemInfo.getNext().id);
        Assert.False(ItemInfo.isNext());
        Assert.True(ItemInfo.isPrev());
    }
}
