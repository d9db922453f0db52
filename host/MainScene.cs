/*
 * Builds the level scene from code. The UI manager and a DataController on the same object come
 * first, so buttons can bind to their methods as they are made. The later builders add the boost
 * bar and its dynamite pointer-down trigger, the worm on its rope, fish spawning with the
 * difficulty table, dynamite and tutorials. Then come the collection card, the start panel, the
 * pause and result panel, health and popups. Prefabs are made inside Engine.Assets() scopes. Every
 * reference is gathered into one ui.Set and one data.Set call near the end, and Scenery adds the
 * backdrop last.
 */
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStub;

/// <summary>
/// Scene 3: a level. The worm on its rope, the fish spawner with the level table, the boosts and
/// their shadow locks, the tutorials, the collection card, the start and result panels, and the
/// scene dressing.
/// </summary>
public static class MainScene
{
    public static void Build()
    {
        Ui.Camera();
        // Make returns both the object and the added component, so the object can be tagged, moved
        // or extended with more components.
        var (shadowGo, shadow) = Make<ShadowController>("ShadowController");
        var (uiGo, ui) = Make<UIManagerScript>("UIManagerMainScene");
        // DataController shares its object with the UI manager; boost buttons and revive buttons
        // bind to its methods below.
        var data = uiGo.Add<DataController>();
        var canvas = Ui.Node("Canvas").transform;
        var panel = Ui.Node("Panel", canvas).transform;
        Ui.Picture("EnergyBar", panel);
        var timerBar = Ui.Picture("TimerBar", panel);
        // Only the timer bar and fish bar get explicit sizes; the energy bar keeps its default.
        timerBar.rectTransform.sizeDelta = new Vector2(800, 40);
        var fishBar = Ui.Picture("FishBar", panel);
        fishBar.rectTransform.sizeDelta = new Vector2(60, 60);
        var coinsCount = Ui.Label("CoinsCount", panel);
        var pause = Ui.Button("Pause", panel, ui.swapPause);
        Ui.Button("FinishLevel", panel, ui.toFinishLevel);
        var awesome = Ui.Label("Awesome", canvas, "", false);
        var shock = Ui.Label("ShockTime", canvas);
        shock.enabled = false;
        var bossText = Ui.Label("BossTitle", canvas, "Boss", false);
        // Alpha 0 makes the boss title start fully transparent.
        bossText.color = new Color(1, 1, 1, 0);

        // Boost buttons: 0 dynamite (pointer down), 1 steroid, 2 cage, 3 net, 4 pepper.
        string[] boostNames = { "Dynamite", "Steroid", "Cage", "Net", "Pepper" };
        // Slot 0 is null because dynamite acts on pointer down through the EventTrigger added
        // below, not through onClick.
        UnityEngine.Events.UnityAction[] uses = { null, data.useSteroid, data.useGodMode, data.useNet, data.useHeinz };
        var buttons = new Button[5];
        var icons = new Image[5];
        var circles = new Image[4];
        var counts = new Text[5];
        var boosts = new GameObject[5];
        var boostBar = Ui.Node("Boosts", canvas).transform;
        for (int i = 0; i < 5; i++)
        {
            // The dynamite button is made by the overload that takes no action, so it has no click
            // listener.
            buttons[i] = i == 0 ? Ui.Button(boostNames[i], boostBar, false) : Ui.Button(boostNames[i], boostBar, uses[i], false);
            boosts[i] = buttons[i].gameObject;
            icons[i] = Ui.Picture("Icon", boosts[i].transform, true, "Boost" + i);
            counts[i] = Ui.Label("Count", boosts[i].transform);
            // Only the first four boosts get a circle image, so circles has four entries while
            // buttons, icons and counts have five.
            if (i < 4) circles[i] = Ui.Picture("Circle", boosts[i].transform);
            // The x positions are -6, -3, 0, 3 and 6, spaced 3 apart along y -4.3.
            boosts[i].transform.localPosition = new Vector3(-6 + 3 * i, -4.3f, 0);
        }
        var trigger = boosts[0].Add<EventTrigger>();
        var pointerDown = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
        // A persistent listener is added to the entry, which GameHost.Click invokes on press.
        UnityEventTools.AddVoidPersistentListener(pointerDown.callback, data.useBabah);
        trigger.triggers.Add(pointerDown);
        // ShadowController receives five buttons and icons but only four circles, matching the
        // arrays built above.
        shadow.Set(("button", buttons), ("imgCircle", circles), ("imgBoost", icons), ("UIManager", ui), ("dataController", data));

        // The worm on its rope.
        var (cordGo, cord) = Make<CreateCord>("Cord");
        cordGo.transform.localPosition = new Vector3(0, 6, 0);
        // The static body makes the cord's top a fixed anchor at y 6.
        cordGo.Add<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        GameObject joint, worm;
        // Both prefabs are built as assets, so the cord spawns its own copies from them.
        using (Engine.Assets()) { joint = JointPrefab(); worm = WormPrefab(); }
        // The cord is built from 10 joints; the worm position marker sits at (0, -1).
        cord.Set(("wormPosition", Ui.Thing("WormPosition", null, 0, -1)), ("countJoint", 10), ("jointPrefab", joint),
            ("cordMaterial", new Material { name = "Cord" }), ("widthCord", 0.05f), ("angularDrag", 1f), ("linearDrag", 1f), ("wormPrefab", worm));

        // Fish and the level table.
        var (egGo, eg) = Make<EnemyGeneration>("EnemyGeneration");
        // The three ranges cover 0 to 63 without gaps, with probabilities rising 0.3, 0.4, 0.5.
        var difficult = egGo.Add<DinamicDifficult>().Set(("wilka", new[]
        {
            new _wilka { min = 0, max = 15, probability = 0.3f }, new _wilka { min = 16, max = 39, probability = 0.4f },
            new _wilka { min = 40, max = 63, probability = 0.5f }
        }));
        eg.Set(("UIManager", ui), ("dinamicDifficult", difficult));
        var (_, levels) = Make<LevelMeneger>("LevelMeneger");
        // Prefabs.Levels and Prefabs.BossLevels provide the normal and boss level tables.
        levels.Set(("eg", eg), ("UIManager", ui), ("levels", Prefabs.Levels()), ("levelsBoss", Prefabs.BossLevels()));
        Ui.Button("ExportDictionary", panel, levels.DictinaryFindSave);
        // Two tall triggers at x -12.5 and 12.5, each 2 wide and 30 high, carry FishDeleting.
        var deleteLeft = Ui.Thing("FishDeletingLeft", null, -12.5f);
        var deleteRight = Ui.Thing("FishDeletingRight", null, 12.5f);
        foreach (var d in new[] { deleteLeft, deleteRight })
        {
            d.Add<FishDeleting>();
            var box = d.Add<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(2, 30);
        }
        var swap = Ui.Thing("SwapCollider");
        swap.Add<SwapCollider>();
        var swapBox = swap.Add<BoxCollider2D>();
        swapBox.isTrigger = true;
        // A thin trigger, 0.5 wide and 30 high, at the origin.
        swapBox.size = new Vector2(0.5f, 30);
        Ui.Thing("ZaglotSettings").Add<TimeZaglotSwapper>();

        // Dynamite.
        var (babahGo, babah) = Make<Babah>("Babah");
        // The tag and the parking spot at y -20 keep the idle dynamite away from play.
        babahGo.tag = "PlayerIgnore";
        babahGo.transform.localPosition = new Vector3(0, -20, 0);
        var babahCollider = babahGo.Add<CircleCollider2D>();
        babahCollider.isTrigger = true;
        babahCollider.radius = 1.5f;
        GameObject[] skeletons = new GameObject[4];
        using (Engine.Assets())
            for (int i = 0; i < 4; i++)
            {
                // Four skeleton prefabs are made as assets with their sprite renderers switched
                // off.
                skeletons[i] = Ui.Thing("Skeleton" + i);
                skeletons[i].Add<SpriteRenderer>().enabled = false;
            }
        var inCircle = Ui.Thing("InCircle", babahGo.transform);
        var outCircle = Ui.Thing("OutCircle", babahGo.transform);
        // Both circles start inactive.
        inCircle.SetActive(false);
        outCircle.SetActive(false);
        // The key "outCirle" is spelled as given; the explosion and boom particle systems are
        // children of the dynamite.
        babah.Set(("UIManager", ui), ("skeletons", skeletons), ("explosion", Ui.Thing("Explosion", babahGo.transform).Add<ParticleSystem>()),
            ("boomText", Ui.Thing("Boom", babahGo.transform).Add<ParticleSystem>()), ("inCircle", inCircle.transform),
            ("outCirle", outCircle.transform), ("sound", Ui.Clip("explosion")), ("vibrationDist", 2f), ("vibrationSpeed", 1f));

        // Tutorials.
        var (tutorGo, tutor) = Make<BoostTutor>("BoostTutor");
        // A tutorial target at x 6 carries the MayBeBabah tag, a trigger and no gravity, and
        // starts hidden.
        var target = Ui.Thing("Target", tutorGo.transform, 6, 0, "MayBeBabah");
        target.Add<CircleCollider2D>().isTrigger = true;
        target.Add<Rigidbody2D>().gravityScale = 0;
        target.SetActive(false);
        var descriptions = new GameObject[5];
        // One hint label per boost, in boost order, for example "Use the dynamite".
        for (int i = 0; i < 5; i++) descriptions[i] = Ui.Label("Hint" + boostNames[i], canvas, "Use the " + boostNames[i].ToLower(), false).gameObject;
        var finger = Ui.Picture("Finger", canvas, false).transform;
        tutor.Set(("UIManager", ui), ("target", target.transform), ("finger", finger), ("boost", System.Array.ConvertAll(boosts, b => b.transform)),
            ("shadowController", shadow), ("description", descriptions), ("pause", pause));
        // The tutorial object is switched off only after all its references are set.
        tutorGo.SetActive(false);

        var present = Ui.Button("Present", canvas, false);
        present.enabled = false;
        // The gift gets a single path waypoint at the origin.
        present.gameObject.Add<DG.Tweening.DOTweenPath>().wps.Add(Vector3.zero);
        present.gameObject.Add<AnimController>();
        var buttonPlace = Ui.Node("ButtonPlace", canvas, false);
        var zaglotButton = Ui.Button("ZaglotCircle", canvas, ui.zaglotCountInc);
        var circle = Ui.Picture("Circle", zaglotButton.transform).gameObject;
        var zaglotTimer = Ui.Label("ZaglotTimer", canvas);
        var firstCircle = Ui.Button("FirstCircle", canvas, false);
        firstCircle.transform.localPosition = new Vector3(3, 1, 0);
        var shopTutor = Ui.Button("ShopTutorial", canvas, false);

        // The collection card and its bottle.
        var card = Ui.Node("DescriptionPanel", canvas, false);
        var description = card.Add<DescriptionPanel>();
        // The bottle button opens the card; Prev, Next and Close on the card call the card's own
        // methods.
        var bottle = Ui.Button("Bottle", canvas, description.open, false);
        description.Set(("panel", card), ("img", Ui.Picture("Image", card.transform)), ("name", Ui.Label("Name", card.transform)),
            ("desc", Ui.Label("Description", card.transform)), ("bottleButton", bottle.gameObject),
            ("leftButton", Ui.Button("Prev", card.transform, description.prev).gameObject),
            ("rightButton", Ui.Button("Next", card.transform, description.next).gameObject));
        Ui.Button("Close", card.transform, description.close);

        // Start panel with the random boost.
        var start = Ui.Node("StartPanel", canvas, false);
        var random = start.Add<RandomBoostGenerator>();
        var boostImage = Ui.Picture("BoostImage", start.transform);
        Ui.Thing("Glow", boostImage.transform).Add<Rotator>().Set(("isRealtime", true));
        var sprites = new Sprite[6];
        // Six sprites Boost0 to Boost5 are loaded for the random boost, one more than the five
        // boost icons use.
        for (int i = 0; i < 6; i++) sprites[i] = Resources.Load<Sprite>("Boost" + i);
        random.Set(("startPanel", start), ("boostSprites", sprites), ("boostImg", boostImage), ("UIManager", ui));
        Ui.Button("Play", start.transform, random.buttonPlay);
        Ui.Button("Close", start.transform, random.buttonClose);
        // The ad's rewarded event grants the random boost; the cooldown is a second listener on
        // the same button's onClick.
        var takeBoost = AdButton("TakeBoost", start.transform, random.addRandomBoost);
        var cooldown = takeBoost.gameObject.Add<AddBoostCooldown>();
        UnityEventTools.AddPersistentListener(takeBoost.onClick, cooldown.useWithCooldown);
        // While the cooldown runs, Ready is switched off and Cooldown on, with the remaining time
        // in Timer.
        cooldown.Set(("button", takeBoost), ("timer", Ui.Label("Timer", takeBoost.transform)),
            ("disableObjects", new[] { Ui.Node("Ready", takeBoost.transform) }), ("enableObjects", new[] { Ui.Node("Cooldown", takeBoost.transform, false) }));

        var openedBoostPanel = Ui.Node("OpenedBoost", canvas, false);
        var openedBoostImg = Ui.Picture("Image", openedBoostPanel.transform).gameObject;
        var openedText = Ui.Label("Text", openedBoostPanel.transform, "New boost!").gameObject;

        // Result panel: 0 resume, 1 map, 2 x2, 3 repeat, 4 revive with health.
        var result = Ui.Node("PanelPause", canvas);
        var r = result.transform;
        var red = Ui.Label("Title", r);
        var next = new[]
        {
            Ui.Button("Resume", r, ui.swapPause), Ui.Button("Map", r, ui.loadMap, false), Ui.Button("X2", r, ui.x2Money, false),
            Ui.Button("Repeat", r, ui.repeatLevel), Ui.Button("Revive", r, data.useHealthResp, false)
        };
        // The three titles are in the order Complete, Died, Paused.
        var pauseTexts = new[] { Ui.Label("Complete", r, "Well done!", false).gameObject, Ui.Label("Died", r, "Oh no!", false).gameObject, Ui.Label("Paused", r, "Pause").gameObject };
        var moneyText = Ui.Label("LevelCoins", r);
        var offImages = new GameObject[3];
        string[] toggles = { "Effects", "Music", "Vibration" };
        // Each toggle passes its index to swapSettingState, 0 effects, 1 music, 2 vibration, and
        // carries an Off child at the same index in offImages.
        for (int i = 0; i < 3; i++) offImages[i] = Ui.Node("Off", Ui.Button(toggles[i], r, ui.swapSettingState, i).transform, false);
        var hearts = Ui.Picture("Hearts", r);
        var healthCount = Ui.Label("HealthCount", r);
        var healthHint = Ui.Node("HealthHint", r, false);
        var healthHintPlace = Ui.Node("HealthHintPlace", r, false);
        var dieAnim = Ui.Node("BossWon", r, false);

        var healthPanel = Ui.Node("HealthPanel", canvas, false);
        Ui.Button("UseHealth", healthPanel.transform, data.useHealthRepeat);
        Ui.Button("Close", healthPanel.transform, ui.swapHealthPanel);
        AdButton("WatchAd", healthPanel.transform, ui.addHeart);
        var popupShadow = Ui.Node("PopupShadow", canvas, false);
        var popup = Ui.Node("BuyHealth", canvas, false);
        Ui.Button("Close", popup.transform, ui.swapPopup);

        var heartParticle = Ui.Thing("HeartsParticle", canvas).Add<ParticleSystem>();
        var heartSprite = Ui.Picture("HeartSprite", canvas, false).gameObject;

        GameObject net, coin;
        // The net and the coin picture are asset prefabs, not scene objects.
        using (Engine.Assets()) { net = Prefabs.Net(); coin = Ui.Picture("Coin", null, true, "Coin").gameObject; }
        // One settings object is handed in for both the main and the one-money boost display, so a
        // change to one applies to both.
        var settings = new UIManagerScript.ShowBoostSettings { totalTimeAppear = 0.3f, delayBeforeActions = 0.8f };
        ui.soundUI = new UIManagerScript.SoundUI { win = Ui.Clip("win"), lose = Ui.Clip("lose"), addMoney = Ui.Clip("coin"), addBoost = Ui.Clip("boost") };
        // The pepper count label is shared: it is heinzText, the fifth boost count, and entry 0 of
        // specialBoostCount.
        ui.heinzText = counts[4];
        ui.Set(("timerBar", timerBar), ("fishBar", fishBar), ("net", net), ("panelPause", result), ("redLabelText", red),
            ("playNextButtons", next), ("zaglotCircleButton", zaglotButton), ("present", present), ("boostText", counts),
            ("boosts", boosts), ("shadowController", shadow), ("shopToturButton", shopTutor), ("circle", circle),
            ("zaglotTimer", zaglotTimer), ("_buttonBabah", boosts[0]), ("_buttonNet", boosts[3]), ("buttonRepeat", next[3].gameObject),
            ("enemyGeneration", eg), ("levelMeneger", levels), ("PauseText", pauseTexts), ("moneyAtLevelText", moneyText),
            ("money", coin), ("moneyPosition", coinsCount.transform), ("offImges", offImages), ("popup0", popup), ("popupShadow", popupShadow),
            ("healthPanel", healthPanel), ("shockCounter", shock), ("showBoostSettingsMain", settings), ("showBoostSettingsOneMoney", settings),
            ("buttonPlace", buttonPlace), ("zaglotFinger", Ui.Picture("ZaglotFinger", canvas, false).gameObject),
            ("zaglotTapText", Ui.Label("ZaglotTapText", canvas, "Tap! Tap! Tap!", false).gameObject),
            ("firstFinger", Ui.Picture("FirstFinger", canvas, false).gameObject),
            ("firstTapText", Ui.Label("FirstTapText", canvas, "Tap here", false).gameObject), ("firstCircle", firstCircle.gameObject),
            ("firstSpendEnegryText", Ui.Label("SpendEnergyText", canvas, "A jump costs energy", false).gameObject),
            ("boostTutor", tutor), ("dieAnim", dieAnim), ("startX2Position", next[2].transform), ("startPanel", start),
            ("bottleButton", bottle.gameObject), ("descriptionPanel", description), ("bossText", bossText),
            ("openedBoostPanel", openedBoostPanel), ("openedBoostImg", openedBoostImg), ("openedText", openedText),
            ("healthtutorPlace", healthHintPlace), ("healthTutorObjs", healthHint), ("awesome", awesome));
        // specialBoostCount is in the order pepper, health, coins, the same order MapScene uses
        // for its counters.
        data.Set(("specialBoostCount", new[] { counts[4], healthCount, coinsCount }), ("heartsBarImage", hearts), ("heartsDecreaseParticle", heartParticle),
            ("UIManager", ui), ("babahScript", babah), ("shadowController", shadow), ("hidenHearts", new GameObject[0]),
            ("heartSprite", heartSprite), ("particleTransform", heartParticle.transform));
        // boostCont holds only the first four counts, leaving out pepper.
        data.boostCont = new[] { counts[0], counts[1], counts[2], counts[3] };

        Scenery(canvas);
    }

    /// <summary>
    /// The component is added to a new object built with Ui.Thing.
    /// </summary>
    static (GameObject, T) Make<T>(string name) where T : Component
    {
        var go = Ui.Thing(name);
        return (go, go.Add<T>());
    }

    /// <summary>
    /// The reward is bound to the ad's rewarded event, not to the button's onClick; the returned
    /// button is found on the same object.
    /// </summary>
    static Button AdButton(string name, Transform parent, UnityEngine.Events.UnityAction reward)
    {
        var ad = Ui.Button(name, parent).gameObject.Add<MyAdsShow>();
        var rewarded = new UnityEngine.Events.UnityEvent();
        UnityEventTools.AddPersistentListener(rewarded, reward);
        ad.Set(("rewardedEvent", rewarded), ("waiter", Ui.Node("Waiter", ad.transform)), ("adsType", MyAdsShow.AdsType.RewardedVideo));
        return ad.GetComponent<Button>();
    }

    static GameObject JointPrefab()
    {
        var j = Ui.Thing("Joint");
        j.Add<Rigidbody2D>();
        // A body with a distance joint, copied by the cord for each link.
        j.Add<DistanceJoint2D>();
        return j;
    }

    /// <summary>The worm: Player, body capsule, a larger near-miss trigger, effects in Player.Effect order and the cage.</summary>
    static GameObject WormPrefab()
    {
        var w = Ui.Thing("Worm", null, 0, -7);
        // The worm starts at y -7 at 0.4 scale.
        w.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        var body = w.Add<Rigidbody2D>();
        body.drag = 1.5f;
        w.Add<DistanceJoint2D>();
        // The capsule is the solid body; the circle below, radius 3, is a trigger around it.
        w.Add<CapsuleCollider2D>().size = new Vector2(1.2f, 2.4f);
        var near = w.Add<CircleCollider2D>();
        near.isTrigger = true;
        near.radius = 3f;
        w.Add<LineRenderer>();
        var player = w.Add<Player>();
        string[] effects = { "Defold", "Shock", "Toxin", "Heinz", "Steroid", "Ice", "Fire" };
        var anim = new GameObject[effects.Length];
        for (int i = 0; i < anim.Length; i++)
        {
            anim[i] = Ui.Thing(effects[i], w.transform);
            // Only effect 0, Defold, starts active; the others are switched on as effects apply.
            if (i > 0) anim[i].SetActive(false);
        }
        var cage = Ui.Thing("Cage", w.transform);
        // The cage child starts hidden.
        cage.SetActive(false);
        player.Set(("animObj", anim), ("_cage", cage),
            ("_sounds", new PlayerAudio { jump = Ui.Clip("jump"), jumpSteroid = Ui.Clip("steroid jump"), zaglotIn = Ui.Clip("swallowed"), zaglotOut = Ui.Clip("escaped"), zaglotDie = Ui.Clip("eaten"), koluchDie = Ui.Clip("spiked") }),
            ("_soundsBuffDebuff", new PlayerBuffDebuffAudio { ice = Ui.Clip("ice"), fire = Ui.Clip("fire"), shock = Ui.Clip("shock"), toxin = Ui.Clip("toxin"), steroid = Ui.Clip("steroid"), heinz = Ui.Clip("pepper") }));
        return w;
    }

    /// <summary>Background drifting objects, lights and the boat.</summary>
    static void Scenery(Transform canvas)
    {
        var back = Ui.Thing("BackManager");
        var types = new GameObject[5];
        using (Engine.Assets())
            for (int i = 0; i < 5; i++) types[i] = Ui.Thing("Back" + i);
        // The four arrays line up by index, so type 3 has delta 3, speed 1 and starts with 2
        // copies.
        back.Add<BackManager>().Set(("types", types), ("deltaTypes", new[] { 4f, 5f, 6f, 3f, 3f }), ("speedTypes", new[] { 1f, 1f, 0.5f, 1f, 1.5f }),
            ("countGenerationStart", new[] { 1, 1, 1, 2, 2 }));
        var lights = new[] { Ui.Picture("Light0", canvas).gameObject, Ui.Picture("Light1", canvas).gameObject };
        // Both lights start fully transparent.
        foreach (var l in lights) l.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        Ui.Node("Lights", canvas).Add<LightMoving>().Set(("lights", lights), ("speeds", new[] { 0.3f, 0.2f }),
            ("timeBetweenEclipseMin", 2f), ("timeBetweenEclipseMax", 4f));
        var boat = Ui.Node("Boat", canvas);
        boat.Add<BoatSelector>().Set(("boat", Ui.Picture("Image", boat.transform)));
    }
}
