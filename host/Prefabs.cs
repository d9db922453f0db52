using UnityEngine;
using UnityStub;

/// <summary>
/// The prefabs and tables of the game data: fish, the level tables, the net, the coin drop, map
/// gifts and comic pages. Those the game loads with Resources.Load are registered under their paths.
/// </summary>
public static class Prefabs
{
    /// <summary>Fish prefab name, its tag and the first level it swims in.</summary>
    static readonly (string name, string tag, int first)[] fishes =
    {
        ("Koluch01", "MayBeBabah", 0), ("Zaglot01", "MayBeBabah", 1), ("TravmE", "ElectroFish", 3), ("TravmT", "ToxinFish", 5),
        ("Koluch02", "MayBeBabah", 6), ("TravmI", "IceFish", 9), ("TravmF", "FireFish", 13)
    };
    static GameObject[] fishPrefabs;

    public static void Register()
    {
        using (Engine.Assets())
        {
            for (int i = 0; i < 6; i++) Engine.AddResource("MapPresents/" + i, Ui.Picture("MapPresent" + i, null, true, "Present" + i).gameObject);
            for (int i = 0; i < 5; i++) Engine.AddResource("ComixImage/" + i, Ui.Picture("ComixPage" + i, null, true, "Comix" + i).gameObject);
            var drop = Ui.Thing("6", null, 0, 0, "DropBoost");
            drop.Add<SpriteRenderer>().sprite = Resources.Load<Sprite>("Coin");
            drop.Add<CircleCollider2D>().isTrigger = true;
            Engine.AddResource("6", drop);
            fishPrefabs = new GameObject[fishes.Length];
            for (int i = 0; i < fishes.Length; i++) fishPrefabs[i] = Fish(fishes[i].name, fishes[i].tag);
        }
    }

    /// <summary>Rigidbody2D without gravity, trigger circle, child 0 the mouth point.</summary>
    static GameObject Fish(string name, string tag)
    {
        var f = Ui.Thing(name, null, 0, 0, tag);
        f.Add<SpriteRenderer>().sprite = Resources.Load<Sprite>(name);
        f.Add<Rigidbody2D>().gravityScale = 0;
        f.Add<CircleCollider2D>().isTrigger = true;
        Ui.Thing("Mouth", f.transform, -0.5f, 0);
        if (name.StartsWith("Zaglot") || name == "Koluch02")
        {
            var eyes = Ui.Thing("Eyes", f.transform, 0.2f, 0.2f);
            for (int e = 0; e < 2; e++) Ui.Thing("Pupil", Ui.Thing("Eye" + e, eyes.transform, 0.15f * e, 0).transform);
            if (name == "Koluch02") eyes.Add<EyeMoverBetween>(); else eyes.Add<EyeMover>();
        }
        return f;
    }

    /// <summary>Every fish whose first level is reached, 3 of each, speed 2 + level/20; 30 s; 2 drops; 50 + 10·level coins.</summary>
    public static Level[] Levels()
    {
        var levels = new Level[64];
        for (int l = 0; l < 64; l++)
        {
            var list = new System.Collections.Generic.List<Fish>();
            for (int i = 0; i < fishes.Length; i++)
                if (fishes[i].first <= l) list.Add(new Fish { prefab = fishPrefabs[i], count = 3, speed = 2 + l / 20f });
            levels[l] = new Level { fishes = list.ToArray(), gameTime = 30, countBonus = 2, countMoney = 50 + 10 * l };
        }
        return levels;
    }

    public static Level[] BossLevels()
    {
        var levels = new Level[16];
        for (int b = 0; b < 16; b++) levels[b] = new Level { fishes = new Fish[0], gameTime = 40, countMoney = 300 + 50 * b };
        return levels;
    }

    public static GameObject Net()
    {
        var net = Ui.Thing("FishNet", null, 0, 0, "Net");
        net.Add<FishNet>();
        var box = net.Add<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(4, 3);
        return net;
    }
}
