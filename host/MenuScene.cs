using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 1: the logo canvas with play, score and debug buttons, the settings canvas and the shop
/// canvas, driven by Menu, Settings, Shop and DataController on one object.
/// </summary>
public static class MenuScene
{
    static readonly string[] packs =
    {
        "health.10", "health.24", "health.60", "health.120", "heinz.15", "heinz.36", "heinz.90", "heinz.160",
        "money.1000", "money.3600", "money.7000", "money.10500", "money.16000", "money.25500", "money.45000", "money.100000"
    };
    static readonly int[] unlockPrices = { 600, 800, 1000, 1200 };

    public static void Build()
    {
        Ui.Camera();
        var manager = Ui.Node("Menu");
        var data = manager.Add<DataController>();
        var menu = manager.Add<Menu>();
        var settings = manager.Add<Settings>();
        var shop = manager.Add<Shop>();
        var heyzap = manager.Add<HeyzapManager>();

        var logo = Ui.Node("CanvasLogo").Add<Canvas>();
        var settingsCanvas = Ui.Node("CanvasSettings", null, false).Add<Canvas>();
        var shopCanvas = Ui.Node("CanvasShop", null, false).Add<Canvas>();

        // Logo canvas.
        var l = logo.transform;
        Ui.Button("Play", l, menu.loadScene, 1);
        Ui.Button("Settings", l, menu.settingsButton);
        Ui.Button("Shop", l, menu.shopButton);
        Ui.Button("ScoreButton", l, menu.swapScore);
        var score = Ui.Label("Score", l);
        Ui.Button("DeleteSaves", l, menu.deleteAllSaves);
        Ui.Button("DailyTest", l, menu.dailyTest);
        Ui.Button("HeyzapTestSuite", l, heyzap.eButton);
        var daily = Ui.Node("DailyRewardsLandscape");
        Ui.Node("DailyReward", daily.transform, false);
        menu.Set(("canvasLogo", logo), ("canvasSettings", settingsCanvas), ("canvasShop", shopCanvas), ("score", score));
        menu.dailyReward = daily;

        // Settings canvas.
        var s = settingsCanvas.transform;
        Ui.Button("Home", s, settings.homeButton);
        var off = new GameObject[4];
        string[] toggles = { "Effects", "Music", "Vibration", "Events" };
        for (int i = 0; i < 4; i++)
            off[i] = Ui.Node("Off", Ui.Button(toggles[i], s, settings.swapSettingState, i).transform, false);
        Slider slider(string name, string type, out Image fill)
        {
            var sl = Ui.Node(name, s).Add<Slider>();
            UnityEditor.Events.UnityEventTools.AddStringPersistentListener(sl.onValueChanged, settings.sliderChange, type);
            fill = Ui.Picture("Fill", sl.transform);
            return sl;
        }
        var music = slider("MusicVolume", "music", out var musicFill);
        var sound = slider("SoundVolume", "sound", out var soundFill);
        Ui.Button("English", s, settings.swapLanguage, "English");
        var russian = Ui.Button("Russian", s);
        var setLanguage = russian.gameObject.Add<I2.Loc.SetLanguage>();
        setLanguage._Language = "Russian";
        UnityEditor.Events.UnityEventTools.AddPersistentListener(russian.onClick, setLanguage.ApplyLanguage);
        settings.Set(("canvasPrev", logo), ("canvasSettings", settingsCanvas), ("offImges", off),
            ("soundVolume", sound), ("musicVolume", music), ("soundImage", soundFill), ("musicImage", musicFill));

        // Shop canvas.
        var c = shopCanvas.transform;
        Ui.Button("Home", c, shop.homeButton);
        Ui.Button("Map", c, shop.mapButton);
        var counters = new[] { Ui.Label("PepperCount", c), Ui.Label("HealthCount", c), Ui.Label("CoinsCount", c) };
        var tabs = new Image[3];
        string[] tabNames = { "TabBoosts", "TabItems", "TabCoins" };
        for (int i = 0; i < 3; i++) tabs[i] = Ui.Button(tabNames[i], c, shop.onViev, i).GetComponent<Image>();
        var scrolls = new[] { Ui.Node("BoostsScroll", c), Ui.Node("ItemsScroll", c, false), Ui.Node("CoinsScroll", c, false) };

        var items = new Item[4];
        var itemsGS = new ItemGS[4];
        var counts = new Text[4];
        var levelBars = new Image[4];
        var levelUp = new Text[4];
        string[] boosts = { "Dynamite", "Steroid", "Cage", "Net" };
        for (int i = 0; i < 4; i++)
        {
            var b = Ui.Node(boosts[i], scrolls[0].transform).transform;
            counts[i] = Ui.Label("Count", b);
            var buy = Ui.Button("Buy", b, data.addBoost, i).transform;
            Ui.Picture("Icon", buy);
            Ui.Label("Price", buy);
            var bar = Ui.Node("Bar", b);
            levelBars[i] = Ui.Picture("Level", bar.transform);
            levelUp[i] = Ui.Label("Price", Ui.Button("Upgrade", bar.transform, data.addBoostLevel, i).transform);
            items[i] = new Item { yelow = Ui.Node("Yellow", b).gameObject, gray = Ui.Node("Gray", b), green = buy.gameObject, bar = bar };
            var unlock = Ui.Button("Unlock", b, data.setItemColorStateButton, i, false).transform;
            Ui.Picture("Icon", unlock);
            Ui.Label("Price", unlock, unlockPrices[i].ToString());
            itemsGS[i] = new ItemGS
            {
                yelow = Ui.Node("LockedYellow", b, false), back = Ui.Node("LockedBack", b, false),
                text = Ui.Label("LockedText", b, "", false).gameObject, button = unlock.gameObject
            };
        }
        for (int i = 0; i < packs.Length; i++)
            Ui.Button(packs[i], scrolls[i < 8 ? 1 : 2].transform, data.buyConsunable, packs[i]);

        var shadow = Ui.Node("Shadow", c, false);
        var popups = new GameObject[3];
        string[] popupNames = { "Popup0", "Popup1", "NotEnoughCoins" };
        for (int i = 0; i < 3; i++)
        {
            popups[i] = Ui.Node(popupNames[i], c, false);
            Ui.Button("Close", popups[i].transform, shop.closePopup);
        }
        var gray = Ui.Button("Gray", c, false).gameObject;
        shop.Set(("canvasPrev", logo), ("canvasShop", shopCanvas), ("scrolls", scrolls), ("popups", popups), ("shadow", shadow),
            ("buttons", tabs),
            ("spritesOn", new[] { Resources.Load<Sprite>("TabOn0"), Resources.Load<Sprite>("TabOn1"), Resources.Load<Sprite>("TabOn2") }),
            ("spritesOff", new[] { Resources.Load<Sprite>("TabOff0"), Resources.Load<Sprite>("TabOff1"), Resources.Load<Sprite>("TabOff2") }),
            ("menu", menu), ("tutor", Ui.Node("Tutor", c, false)), ("place", Ui.Node("Place", c, false)), ("gray", gray),
            ("toMapButton", Ui.Button("ToMapButton", c, shop.mapButton, false).gameObject),
            ("upgradeText", Ui.Label("UpgradeText", c, "Upgrade the dynamite", false).gameObject),
            ("toMapText", Ui.Label("ToMapText", c, "Now to the map", false).gameObject));
        data.Set(("specialBoostCount", counters), ("boostProgressImg", levelBars), ("boostLevelUpCount", levelUp),
            ("items", items), ("itemsGS", itemsGS));
        data.boostCont = counts;
    }
}
