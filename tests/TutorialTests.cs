/*
 * Plays tutorial levels and checks that each one grants its boost once and teaches how to use it.
 * PlayTutorial shares the play-through: seed saves, survive with god mode until the gift appears,
 * take it, then use the boost while its hint pauses time. Further tests cover the first level's
 * taps and dynamite drag, the bottle's description card, and exporting the shipped map data.
 */
using System.IO;
using UnityEngine;
using UnityStub;
using Xunit;

public class TutorialTests : World
{

    /// <summary>Plays the tutorial level until its gift shows, takes it and uses the boost it teaches.</summary>
    GameHost PlayTutorial(int level, string boost)
    {
        // Level / 4 gives the episode, for example level 12 seeds 3 and 3.
        Saved(level, level / 4, level / 4);
        var host = Playing(level);
        Worm.isGodMode = true;
        for (int i = 0; i < 4; i++) host.Run("tap 5 4");
        // Waits up to 60 half-second steps, 30 s in all, for the gift to appear.
        for (int i = 0; i < 60 && At("Canvas/Present") == null; i++) host.Run("wait 0.5");
        Worm.isGodMode = false;
        host.Run("wait 1.2");
        host.Run("click Canvas/Present");
        host.Run("wait 5");
        Assert.NotNull(At("Canvas/Hint" + boost));
        // The hint pauses the game with timeScale 0 until the boost is used.
        Assert.Equal(0f, Time.timeScale);
        host.Run("click Canvas/Boosts/" + boost);
        // For every boost except Cage, god mode is turned back on for the 14-second wait.
        if (boost != "Cage") Worm.isGodMode = true;
        host.Run("wait 14");
        Assert.Null(At("Canvas/Hint" + boost));
        return host;
    }

    [Theory]
    [InlineData(4, "Pepper", 4)]
    [InlineData(8, "Steroid", 1)]
    [InlineData(12, "Cage", 2)]
    [InlineData(16, "Net", 3)]
    public void TutorialLevelGivesItsBoostAndTeachesIt(int level, string boost, int index)
    {
        PlayTutorial(level, boost);
        Assert.Equal(4, Saver.getBoostCount(index));
        Assert.True(Saver.tutorBoost(index));
        if (index < 4) Assert.Equal(0, Saver.boostProgressIntValue(index));
    }

    [Fact]
    public void ATutorialGrantsItsBoostOnlyOnce()
    {
        PlayTutorial(12, "Cage");
        Engine.Reset();
        PlayTutorial(12, "Cage");
        // A second play after Engine.Reset must not add to the count, so 4 is still the expected
        // total.
        Assert.Equal(4, Saver.godeMode);
    }

    [Fact]
    public void FirstLevelTapsDynamiteTutorialAndShopTutorialButton()
    {
        var host = ToLevel(0);
        host.Run("wait 3.2");
        // After 3.2 s the first tap circle shows and the game pauses; two taps clear it.
        Assert.Equal(0f, Time.timeScale);
        host.Run("click Canvas/FirstCircle");
        host.Run("wait 1.2");
        host.Run("click Canvas/FirstCircle");
        Assert.Null(At("Canvas/FirstCircle"));
        for (int i = 0; i < 60 && At("Canvas/Present") == null; i++) host.Run("wait 0.5");
        host.Run("wait 1.2");
        host.Run("click Canvas/Present");
        host.Run("wait 5");
        Assert.NotNull(At("Canvas/HintDynamite"));
        var target = At("BoostTutor/Target").transform.position;
        host.Run("press Canvas/Boosts/Dynamite");
        // The dynamite is dragged from its button and released on the tutorial target's position.
        host.Run($"release {target.x} {target.y}");
        host.Run("wait 0.5");
        Assert.Null(At("BoostTutor/Target"));
        // Using dynamite removes the target, and the expected stock afterward is 4.
        Assert.Equal(4, Saver.babah);
        Worm.isGodMode = true;
        for (int i = 0; i < 60 && At("Canvas/ShopTutorial") == null; i++) host.Run("wait 1");
        host.Run("click Canvas/ShopTutorial");
        host.Run("wait 3");
        Assert.Equal(1, Saver.progressCount);
        // The shop tutorial button ends the level with one level counted and opens the shop's
        // tutorial.
        Assert.NotNull(At("CanvasShop/Tutor"));
    }

    [Fact]
    public void BottleOpensTheCardAtTheFirstOpenedEntry()
    {
        Saved(5);
        var host = Playing(5);
        Worm.isGodMode = true;
        host.Run("click Canvas/Bottle");
        // The bottle pauses the game and opens the card at its first entry, Coins; that entry has
        // no Prev button.
        Assert.Equal((0f, "Coins"), (Time.timeScale, TextAt("Canvas/DescriptionPanel/Name")));
        Assert.NotNull(At("Canvas/DescriptionPanel/Next"));
        Assert.Null(At("Canvas/DescriptionPanel/Prev"));
        host.Run("click Canvas/DescriptionPanel/Next");
        Assert.Equal("Heart", TextAt("Canvas/DescriptionPanel/Name"));
        Assert.NotNull(At("Canvas/DescriptionPanel/Prev"));
        host.Run("click Canvas/DescriptionPanel/Prev");
        Assert.Equal("Catch falling coins for the shop.", TextAt("Canvas/DescriptionPanel/Description"));
        host.Run("click Canvas/DescriptionPanel/Close");
        // Closing the card restores normal time and removes the panel.
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(At("Canvas/DescriptionPanel"));
    }

    [Fact]
    public void ExportWritesTheShippedMapData()
    {
        var file = Path.Combine(Resources.Folder, "MapData.txt");
        var shipped = File.ReadAllText(file);
        try
        {
            // The file is emptied so that only the export can make it match the shipped text;
            // finally puts the shipped text back even if an assertion fails.
            File.WriteAllText(file, "");
            Saved(5);
            var host = ToLevel(5);
            host.Run("click Canvas/Panel/ExportDictionary");
            Assert.Equal(shipped, File.ReadAllText(file));
        }
        finally { File.WriteAllText(file, shipped); }
    }
}
