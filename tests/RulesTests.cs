using UnityEngine;
using Xunit;

public class DifficultyTests : World
{
    static DinamicDifficult Make()
    {
        var d = new GameObject("Difficult").AddComponent<DinamicDifficult>();
        Set(d, "wilka", new[] { new _wilka { min = 0, max = 9, probability = 0.2f }, new _wilka { min = 10, max = 19, probability = 0.6f } });
        return d;
    }

    [Fact]
    public void ProbabilityFollowsTheRangeAndTheStreak()
    {
        var d = Make();
        Assert.Equal(0.6f * 1.01f, d.getProbability(10), 4);
        Assert.Equal(0.5f * 1.01f, d.getProbability(40), 4);
        Saver.repeatedDie = 2;
        Assert.Equal(0.2f - 0.2f * 0.09f, d.getProbability(9), 4);
        Saver.repeatedDie = 0;
        Saver.repeatedWin = 5;
        Assert.Equal(1f, d.getProbability(15));
        Saver.repeatedWin = 0;
        Saver.repeatedDie = 5;
        Assert.Equal(0f, d.getProbability(15));
    }
}
