/*
 * Builds the map scene from code. One manager object carries the data, map, gifts, rate and comic
 * components, and the buttons made afterwards bind to its methods. A scrolling canvas holds the
 * episodes, and a separate inactive canvas holds the collection, with one entry per name read from
 * MapData.txt. The level and wiki-present prefabs are built as assets, and at the end every
 * reference is handed to Map through one Set call.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;

/// <summary>
/// Scene 2: the map of 16 episodes built by Map from the level prefab, the collection canvas, the
/// hearts countdown, the free boost, the gifts, the comic, the rate panel and the health panel.
/// </summary>
public static class MapScene
{
    public static void Build()
    {
        Ui.Camera();
        var manager = Ui.Node("Map");
        var data = manager.Add<DataController>();
        var map = manager.Add<Map>();
        var presents = manager.Add<MapPresent>();
        // The gift table comes from Gifts below.
        presents.serializeMapPresent = Gifts();

        var canvas = Ui.Node("Canvas").Add<Canvas>();
        var c = canvas.transform;
        var scroll = Ui.Node("Scroll", c).Add<ScrollRect>();
        var content = Ui.Node("Content", scroll.transform).transform;
        // The scroll rect moves the Content node.
        scroll.content = (RectTransform)content;

        var hearts = Ui.Picture("Hearts", c);
        var heartCooldown = Ui.Node("HeartCooldown", c, false);
        var heartsTimer = Ui.Label("Timer", heartCooldown.transform);
        // The cooldown shows HeartCooldown when it runs and disables nothing.
        manager.Add<AddHeartsCooldown>().Set(("timer", heartsTimer), ("disableObjects", new GameObject[0]), ("enableObjects", new[] { heartCooldown }));
        // The counters are in the order pepper, health, coins, matching the level scene.
        var counters = new[] { Ui.Label("PepperCount", c), Ui.Label("HealthCount", c), Ui.Label("CoinsCount", c) };

        var wikiButton = Ui.Button("Collection", c, map.wiki);
        var newLabel = Ui.Node("NewLabel", wikiButton.transform, false);
        var openedFish = Ui.Picture("OpenedFish", c, false);
        Ui.Button("Shop", c, map.goToShop);
        // The menu button passes 0 to LoadSceneMode.
        Ui.Button("Menu", c, map.LoadSceneMode, 0);
        Ui.Button("OpenAll", c, map.openAll);

        var mark5 = manager.Add<Mark5>();
        var rate = Ui.Button("Rate", c, mark5.open);
        var ratePanel = Ui.Node("RatePanel", c, false);
        Ui.Button("RateNow", ratePanel.transform, mark5.toRate);
        Ui.Button("Close", ratePanel.transform, mark5.close);
        mark5.Set(("button", rate.gameObject), ("panel", ratePanel));

        var daily = Ui.Node("DailyReward", c, false);

        var comix = manager.Add<ComixController>();
        // The comic panel starts hidden, offset 716 to the side; its tween brings it to the origin
        // in 0.5 seconds.
        var comixPanel = Ui.Node("Comix", c, 716, 0, false);
        comixPanel.Add<DG.Tweening.DOTweenAnimation>().Set(("duration", 0.5f), ("endValueV3", Vector3.zero));
        Ui.Node("Pages", comixPanel.transform);
        var caption = Ui.Label("Caption", comixPanel.transform);
        Ui.Button("Close", comixPanel.transform, comix.close);
        comix.Set(("text", caption), ("image", Ui.Picture("Image", comixPanel.transform)), ("panel", comixPanel));

        var healthPanel = Ui.Node("HealthPanel", c, false);
        Ui.Button("UseHealth", healthPanel.transform, map.useHealth);
        Ui.Button("Close", healthPanel.transform, map.closeButtonHealthPanel);
        Ui.Button("ToShop", healthPanel.transform, map.goToShop);
        var ad = Ui.Button("WatchAd", healthPanel.transform).gameObject.Add<MyAdsShow>();
        var rewarded = new UnityEngine.Events.UnityEvent();
        // A completed rewarded ad calls addHearts.
        UnityEditor.Events.UnityEventTools.AddPersistentListener(rewarded, map.addHearts);
        ad.Set(("rewardedEvent", rewarded), ("waiter", Ui.Node("Waiter", ad.transform)), ("adsType", MyAdsShow.AdsType.RewardedVideo));

        var shadow = Ui.Node("Shadow", c, false);
        var popups = new[] { Ui.Node("Popup0", c, false), Ui.Node("BuyHealth", c, false) };
        // Both popups close through the same closePopup.
        foreach (var p in popups) Ui.Button("Close", p.transform, map.closePopup);

        // The collection lives on its own canvas outside the main one and starts inactive; Map
        // receives it as canvasShop.
        var collection = Ui.Node("CanvasCollection", null, false).Add<Canvas>();
        Ui.Button("Home", collection.transform, map.homeButton);
        var list = Ui.Node("Content", Ui.Node("List", collection.transform).transform).transform;
        // Only odd-numbered lines are read as names, and only when another line follows; with five
        // lines, i runs 1 and 3, giving entries at y 0 and y -200.
        var mapData = File.ReadAllLines(Path.Combine(Resources.Folder, "MapData.txt"));
        for (int i = 1; i + 1 < mapData.Length; i += 2)
        {
            var entry = Ui.Node(mapData[i], list, 0, -200 * (i / 2)).transform;
            Ui.Node("Lock", entry);
            Ui.Picture("Frame", entry);
            // The picture sprite is looked up by the same name as the entry.
            Ui.Picture("Picture", entry, false, mapData[i]);
            Ui.Label("Title", entry, mapData[i], false);
            Ui.Picture("Silhouette", entry);
            Ui.Label("LevelLabel", entry);
        }

        ParticleSystem light;
        GameObject level, wikiPresent;
        using (Engine.Assets())
        {
            // The light particle and both prefabs are built as assets.
            light = Ui.Node("LightParticle").Add<ParticleSystem>();
            level = LevelPrefab();
            wikiPresent = WikiPresentPrefab();
        }

        map.Set(("popups", popups), ("shadow", shadow), ("levelPref", level), ("canvasPrev", canvas), ("canvasShop", collection),
            ("contentWiKi", list), ("heartsTimer", heartsTimer), ("healthPanel", healthPanel), ("wikiPresent", wikiPresent),
            ("content", content), ("openedFish", openedFish.rectTransform), ("wikiButton", (RectTransform)wikiButton.transform),
            ("scrollRect", scroll), ("newLabel", newLabel), ("dailyReward", daily), ("lightParticle", light));
        data.Set(("specialBoostCount", counters), ("heartsBarImage", hearts));
    }

    /// <summary>
    /// One episode: four level slots (label, passed mark, lock, creature), the boss button with its
    /// image button, and the gift holder whose gifts are named after their slot.
    /// </summary>
    static GameObject LevelPrefab()
    {
        var root = Ui.Node("Level");
        for (int e = 0; e < 4; e++)
        {
            var slot = Ui.Button("Slot" + e, root.transform);
            // Slot buttons start disabled.
            slot.enabled = false;
            Ui.Label("Label", slot.transform, "", false);
            Ui.Node("Passed", slot.transform, false);
            Ui.Node("Lock", slot.transform);
            Ui.Picture("Creature", slot.transform).enabled = false;
        }
        var boss = Ui.Button("Boss", root.transform);
        boss.enabled = false;
        var bossImage = Ui.Button("BossImage", boss.transform);
        bossImage.enabled = false;
        // The boss image button starts black and disabled.
        bossImage.GetComponent<Image>().color = Color.black;
        var holder = Ui.Node("Presents", root.transform).transform;
        for (int e = 0; e < 4; e++)
        {
            // Each gift remembers its episode root through ParentLevel.
            var present = Ui.Node("Present" + e, holder).Add<MapPresentButton>().Set(("ParentLevel", root));
            Ui.Button("Gift", present.transform, present.getPresent, false);
        }
        return root;
    }

    static GameObject WikiPresentPrefab()
    {
        var coins = Ui.Picture("Coins", null, true, "Coins");
        var button = Ui.Button("WikiPresent", null);
        // Collecting the wiki present gives 50 coins, shown with the coins picture prefab.
        var present = button.gameObject.Add<WikiPresent>().Set(("coinsPrefab", coins.gameObject), ("countCoints", 50));
        UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, present.getPresent);
        return button.gameObject;
    }

    /// <summary>Level 0 of episode e gives 1 of token e mod 6, level 2 gives 2 of token (e+3) mod 6.</summary>
    static SerializeMapPresent Gifts()
    {
        var episodes = new Episode[16];
        for (int e = 0; e < 16; e++)
        {
            // Levels 1 and 3 keep no gift, since only entries 0 and 2 are filled.
            episodes[e] = new Episode { level = new MapLevel[4] };
            episodes[e].level[0] = new MapLevel { count = 1, token = (Token)(e % 6) };
            // For episode 4, level 0 gives 1 of token 4 and level 2 gives 2 of token 7 mod 6 = 1.
            episodes[e].level[2] = new MapLevel { count = 2, token = (Token)((e + 3) % 6) };
        }
        return new SerializeMapPresent { episodes = episodes };
    }
}
