/*
 * Builds the level map screen and keeps it in step with the saved progress in Saver. Awake creates
 * sixteen episode objects under content, each with four level buttons, a boss button and a present
 * holder. It then locks or unlocks them, fills in fish images and wiki entries from the MapData
 * text asset, and marks the next level to play. Because these steps look up children by index and
 * by the names set earlier, their order in Awake matters. Start shows the map presents from
 * MapPresent and sets the menu music. Clicks store the chosen level in Saver and load scene 2
 * through AsyncLoad, unless hearts have run out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System;
using I2.Loc;
using DG.Tweening;
using System.Linq;
using UnityEngine.Assertions;

public class Map : MonoBehaviour
{
    private DataController dataController; // Ссылка на наш DC
    [SerializeField] private GameObject[] popups; // Массив префабов попапов
    [SerializeField] private GameObject shadow;
    [SerializeField] private GameObject levelPref;
    [SerializeField] private Canvas canvasPrev;
    [SerializeField] private Canvas canvasShop;
    [SerializeField] private Transform contentWiKi;
    [SerializeField] private UnityEngine.UI.Text heartsTimer;
    [SerializeField] private GameObject healthPanel;
    [SerializeField] private GameObject wikiPresent;
    private GameObject activePopup;
    [SerializeField] private Transform content; //Content объект
    /// <summary>
    /// Maps each fish key from MapData to its global level index (episode * 4 + slot, 0 to 63);
    /// filled by loadFishLevelsFromTxt and read by createFishes, unblockWiKi and openAll.
    /// </summary>
    private Dictionary<string, int> fishLevels;
    [SerializeField] private float sizeFishes = 1.3f;
    [SerializeField] private RectTransform openedFish;
    [SerializeField] private RectTransform wikiButton;
    [SerializeField] private float fishDuration = 1f;
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private GameObject newLabel;
    [SerializeField] private GameObject dailyReward;
    private float topBorder, rightBorder;
    /// <summary>
    /// The sixteen episode objects made by createMap, indexed by episode; children 0 to 3 are level
    /// slots, 4 is the boss button and 5 holds the presents.
    /// </summary>
    private GameObject[] level;
    /// <summary>
    /// Set by the first wiki present created, so only that entry sets the wiki scroll position and
    /// unblockWiKi's fallback is skipped.
    /// </summary>
    private bool isExistTreasure;
    [SerializeField] private ParticleSystem lightParticle;

    public void closePopup()
    {
        activePopup.SetActive(false);
        shadow.SetActive(false);
    }
    /// <summary>
    /// Shows popups[i] with the shadow behind it and remembers it so closePopup hides the same one.
    /// </summary>
    public void onPopup(int i)
    {
        activePopup = popups[i];
        shadow.SetActive(true);
        activePopup.SetActive(true);
    }

    /// <summary>
    /// По нажатии на кнопку перейти в магазин
    /// </summary>
    public void goToShop()
    {
        // Set before the scene load is requested, so the flag is already in Saver when scene 0
        // starts.
        Saver.activeMenuCanvas = 1;
        LoadSceneMode(0);
    }

    /// <summary>
    /// В асинхронную загрузку с кнопки
    /// </summary>
    /// <param name="i">по порядку соотвествующий сцене</param>
    public void LoadSceneMode(int i)
    {
        AsyncLoad.instance.LoadButton(i);
    }

    private void Awake()
    {
        // The DataController must sit on the same GameObject; createMap's click handlers use it
        // for button sounds.
        dataController = gameObject.GetComponent<DataController>();

        canvasSwap(true);

        Saver.isBoss = false;

        // границы камеры
        topBorder = Camera.main.ViewportToWorldPoint(new Vector2(0, 1)).y;
        rightBorder = Camera.main.ViewportToWorldPoint(new Vector2(1, 0)).x;

        // createMap must run first: setSkeletLock indexes level, and createFishes finds slots
        // through content's children in creation order.
        createMap();
        setSkeletLock();

        createFishes();

        // Episodes are 1920 apart, so each killed boss scrolls the map one episode further; with 2
        // bosses killed x is 14400 - 3840 = 10560.
        content.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(14400 - Saver.bossCountKilled * 1920, 304.5f);

        addDefoldInfo();
        // Needs createFishes to have renamed the fish images, because _showOpenToFish finds its
        // target with GameObject.Find by that name.
        showOpenToFish();
        unblockWiKi();

        hightlightLastLevel();
        setDailyState();
    }

    private void Start()
    {
        createMapPresents();
        var sm = SoundManager.instance;
        // The pitch is set back to 1 every time the map opens; the clip is restarted only if a
        // different clip is playing, so the menu music goes on without a break.
        sm.musicSource.pitch = 1f;
        if (sm.musicSource.clip != sm.defoldMenu)
            sm.playMusic(sm.defoldMenu);
    }

    /// <summary>
    /// Passing i through a parameter gives each closure its own copy; a lambda inside createMap's
    /// for loop would capture the shared loop variable and see its final value.
    /// </summary>
    private UnityEngine.Events.UnityAction loadLevel(int i)
    {
        return new UnityEngine.Events.UnityAction(() =>
        {
            _loadLevel(i);
        });
    }
    private UnityEngine.Events.UnityAction loadBoss(int i)
    {
        return new UnityEngine.Events.UnityAction(() =>
        {
            _loadLevel(i, true);
        });
    }

    public void useHealth()
    {
        // One stored health is spent to refill hearts; with none left popup 1 opens instead, and
        // the health panel is closed in both cases.
        if (Saver.health > 0)
        {
            Saver.health--;
            Saver.incHearts();
            healthPanel.SetActive(false);
        }
        else
            onPopup(1);

        closeButtonHealthPanel();
    }

    private void _loadLevel(int i, bool isBoss = false)
    {
        // Level and boss flag are stored before the hearts check, so Saver holds the choice even
        // when the health panel shows instead of the game.
        Saver.currentLevel = i;
        Saver.isBoss = isBoss;

        if (Saver.hearts < 0.01)
            healthPanel.SetActive(true);
        else
        {
            LoadSceneMode(2);
        }
    }

    private void createMapPresents()
    {
        // One pass per episode; child 5 holds the presents after levels 0 and 2. A failure in one
        // episode is logged and the loop moves on to the next. By Start, Awake has run on the
        // scene's active objects, so a MapPresent in the scene has already set instance and
        // loaded.
        for (int i = 0; i < 4*4; i++)
        {
            try
            {
                if (MapPresent.instance == null)
                {
                    Debug.LogError("MapPresent.instance == null");
                }
                var data = MapPresent.instance.serializeMapPresent;
                if (data == null) Debug.LogError("data == null");

                var map = level[i].transform.GetChild(5);
                // Each present shows only while it is not yet collected and its level is reached;
                // for episode 2, present 0 appears from progress 9 and present 2 from progress 11.
                map.GetChild(0).GetChild(0).gameObject.SetActive(!data.episodes[i].level[0].isGetted && Saver.progressCount >= i * 4 + 1);
                map.GetChild(2).GetChild(0).gameObject.SetActive(!data.episodes[i].level[2].isGetted    && Saver.progressCount >= i * 4 + 3);
            }
            catch (Exception)
            {
                Debug.LogError("present create error");
            }
        }
    }

    private void createMap()
    {
        // Episodes are placed 1920 apart starting at x 3840; the "Level" + i name is parsed back
        // by MapPresentButton.
        level = new GameObject[4 * 4];
        for (int i = 0; i < 4 * 4; i++) {
            level[i] = Instantiate(levelPref, content);
            level[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(1920 * i + 3840, 0);

            level[i].name = "Level" + i.ToString();
        }

        for (int i = 0; i < 16; i++) {
            GameObject map = level[i].transform.GetChild(4).GetChild(0).gameObject;
            var button = map.transform.parent.gameObject.GetComponent<Button>();
            // Both the boss frame (child 4) and its image (child 4, child 0) get the same load and
            // sound listeners, so a click on either starts the boss of episode i.
            button.onClick.AddListener(loadBoss(i));
            button.onClick.AddListener(() =>
            {
                dataController.voiceButton(0);
            });

            button = map.GetComponent<Button>();
            button.onClick.AddListener(loadBoss(i));
            button.onClick.AddListener(() =>
            {
                dataController.voiceButton(0);
            });

            Sprite sprite = Resources.Load<Sprite>("Boss/" + i.ToString());
            if (sprite != null) {
                Image image = map.GetComponent<Image>();
                image.sprite = sprite;
                map.GetComponent<Image>().SetNativeSize();

                // These offsets apply only when a Boss/i sprite exists; i == 7 has no case and
                // keeps the prefab position.
                switch (i)
                {
                    case 15: map.GetComponent<RectTransform>().anchoredPosition = new Vector2(37.8f, 140.8f); break;
                    case 0: map.GetComponent<RectTransform>().anchoredPosition = new Vector2(-25.71f, 69.2f); break;
                    case 13: map.GetComponent<RectTransform>().anchoredPosition = new Vector2(71.2f, 56.1f); break;
                    case 4: map.GetComponent<RectTransform>().anchoredPosition = new Vector2(-6f, 97.62f); break;
                    case 5: map.GetComponent<RectTransform>().anchoredPosition = new Vector2(38.5f, 227.7f); break;
                    case 10: map.GetComponent<RectTransform>().anchoredPosition = new Vector2(15.5f, 32.73f); break;
                    case 12: map.GetComponent<RectTransform>().anchoredPosition = new Vector2(30f, 172.1f); break;
                    case 3: map.GetComponent<RectTransform>().anchoredPosition = new Vector2(37f, 147f); break;
                    case 14: map.GetComponent<RectTransform>().anchoredPosition = new Vector2(44.1f, 266f); break;
                    case 6: map.GetComponent<RectTransform>().anchoredPosition = new Vector2(5.6f, 150.7f); break;
                    case 2: map.GetComponent<RectTransform>().anchoredPosition = new Vector2(77.47f, 410.6f); break;
                    case 9: map.GetComponent<RectTransform>().anchoredPosition = new Vector2(32.61f, -1.4f); break;
                    case 8: map.GetComponent<RectTransform>().anchoredPosition = new Vector2(34.2f, 251.6f); break;
                    case 11: map.GetComponent<RectTransform>().anchoredPosition = new Vector2(40.6f, 184.5f); break;
                    case 1: map.GetComponent<RectTransform>().anchoredPosition = new Vector2(67.7f, 356.4f); break;
                }
            }

            for (int e = 0; e < 4; e++) {
                Transform current = level[i].transform.GetChild(e);
                Button currentButton = current.GetComponent<Button>();
                currentButton.onClick.AddListener(loadLevel(i * 4 + e));
                currentButton.onClick.AddListener(() =>
                {
                    dataController.voiceButton(0);
                });
                // A click on a level with a fish image records that fish in ItemInfo as OpenFirst;
                // showOpenToFish on the next map load picks up an OpenFirst fish and animates it.
                currentButton.onClick.AddListener(() => {
                    Image fishImage = currentButton.gameObject.transform.GetChild(3).gameObject.GetComponent<Image>();
                    string imageName = fishImage.sprite == null ? string.Empty : fishImage.sprite.name;
                    if (imageName != string.Empty)
                    {
                        ItemInfo.addItem(imageName, OpenStatus.OpenFirst, OpenStatus.Close, ItemType.Fish);
                    }
                });
                // The label adds i, so numbering skips one value per episode: episode 0 shows 1 to
                // 4 and episode 1 shows 6 to 9 (4 + 0 + 1 + 1 = 6).
                current.GetChild(0).gameObject.GetComponent<Text>().text = (i * 4 + e + 1 + i).ToString();
            }
        }
    }

    /// <summary>
    /// Child 5 holds the level text set by unblockWiKi, so an unlocked entry hides it along with
    /// children 4 and 0 and shows 2 and 3.
    /// </summary>
    private void unlockItemWiki(Transform obj)
    {
        obj.GetChild(4).gameObject.SetActive(false);
        obj.GetChild(5).gameObject.SetActive(false);
        obj.GetChild(0).gameObject.SetActive(false);
        obj.GetChild(2).gameObject.SetActive(true);
        obj.GetChild(3).gameObject.SetActive(true);
    }

    void loadFishLevelsFromTxt()
    {
        TextAsset textAsset = Resources.Load<TextAsset>(@"MapData");
        // Empty lines are dropped, so "\r\n" and "\n" files give the same list.
        string[] lineList = textAsset.text.Split(new[] { "\n", "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries); //разделяем построчно

        fishLevels = new Dictionary<string, int>();
        for (int i = 1; i < lineList.Length; i+=2)
        {
            int k = int.Parse(lineList[i+1]);
            if (!fishLevels.ContainsValue(k))
                fishLevels.Add(lineList[i], k);
            else
                Debug.LogError("error for Dev: " + lineList[i] + " " + k);
        }
    }

    private void createFishes() {
        loadFishLevelsFromTxt();
        if (fishLevels.Count == 0) {
            Debug.Log("fishLevels.Count error");
            return;
        }

        // content.GetChild(i / 4) works because createMap's sixteen episodes are content's
        // children in order; level 9 maps to episode 2, slot 1.
        foreach (KeyValuePair<string, int> par in fishLevels) {
            int i = par.Value;
            Transform transform = content.GetChild(i / 4).GetChild(i % 4);
            Image image = transform.GetChild(3).gameObject.GetComponent<Image>();
            // An underscore goes before the last two characters if the second to last is a digit,
            // otherwise before the last one: "AB12" becomes "AB_12" and "ABC1" becomes "ABC_1".
            string name = char.IsDigit(par.Key[par.Key.Length - 2]) ? (par.Key.Insert(par.Key.Length - 2, "_")) : (par.Key.Insert(par.Key.Length - 1, "_")); //костыль для определения "B_AG_0EX" или "B_B_XX"
            // The object is renamed to the sprite name so _showOpenToFish can find it with
            // GameObject.Find.
            transform.GetChild(3).gameObject.name = name;
            image.enabled = true;
            image.sprite = Resources.Load<Sprite>(name);
            image.SetNativeSize();
            image.raycastTarget = false;
            RectTransform rt = image.gameObject.GetComponent<RectTransform>();
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rt.rect.width * 1.5f);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rt.rect.height * 1.5f);
            // Fish at indices not yet reached stay black silhouettes; with progress 5, indices 0
            // to 4 are in color and 5 and above are black.
            if (par.Value > Saver.progressCount - 1)
                image.color = Color.black;
        }
    }

    private void unblockWiKi()
    {
        Transform t = null;
        // Only wiki entries named by a fishLevels key are handled; t ends as the last unlocked
        // entry in child order.
        for (int i = 0; i < contentWiKi.childCount; ++i)
        {
            Transform obj = contentWiKi.GetChild(i);
            if (fishLevels.ContainsKey(obj.name))
            {
                Text text = obj.GetChild(5).gameObject.GetComponent<Text>();
                text.text = LocalizationManager.GetTermTranslation("Common/lb_wikiLvl").Replace("{0}", (fishLevels[obj.name] + 1).ToString());
                // Unlocked means the fish's level index is below progress, the same rule
                // createFishes uses for color.
                if (fishLevels[obj.name] < Saver.progressCount)
                {
                    unlockItemWiki(obj);
                    t = obj;
                }
                createWikiPresents(obj);
            }
        }
        // The wiki scrolls to the last unlocked fish only if no entry got a present.
        if (!isExistTreasure && t != null)
        {
            setAndSaveWikiPosition(t);
        }
    }
    private void setAndSaveWikiPosition(Transform t)
    {
        // Worked: an entry at y -500 gives content y 500 - 129.8 = 370.2; the value is stored in
        // Saver as well.
        Saver.lastWiKiContentPosition = -t.gameObject.GetComponent<RectTransform>().anchoredPosition.y - 129.8f;
        contentWiKi.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-660, Saver.lastWiKiContentPosition);
    }
    private void loadWikiPosition()
    {
        contentWiKi.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-660, Saver.lastWiKiContentPosition);
    }
    private void createWikiPresents(Transform t)
    {
        // Same underscore rule as createFishes, so the name matches the ItemInfo id written from
        // the fish sprite name.
        string filterName = char.IsDigit(t.name[t.name.Length - 2]) ? (t.name.Insert(t.name.Length - 2, "_")) : (t.name.Insert(t.name.Length - 1, "_")); //костыль для определения "B_AG_0EX" или "B_B_XX"
        ItemState state = ItemInfo.getName(filterName);
        if (state != null)
        {
            if (state.mapStatus == OpenStatus.Open)
            {
                GameObject obj = Instantiate(wikiPresent, t);
                obj.GetComponent<WikiPresent>().fishID = filterName;
                if (!isExistTreasure)
                {
                    setAndSaveWikiPosition(t);
                    isExistTreasure = true;
                }
            }
        }
    }

    /// <summary>
    /// Marks a slot as the current one: children 1 and 2 hidden, the number text in child 0 shown,
    /// button enabled.
    /// </summary>
    private void openLevel(int lvl16, int lvl)
    {
        level[lvl16].transform.GetChild(lvl).GetChild(1).gameObject.SetActive(false);
        level[lvl16].transform.GetChild(lvl).GetChild(2).gameObject.SetActive(false);
        level[lvl16].transform.GetChild(lvl).GetChild(0).gameObject.SetActive(true);
        level[lvl16].transform.GetChild(lvl).GetComponent<Button>().enabled = true;
    }

    private void setSkeletLock()
    {
        // Every fully cleared episode (progress / 4) gets all four slots enabled and set to the
        // passed state.
        for(int i = 0; i < Saver.progressCount/4; ++i)
        {
            for(int e = 0; e < 4; ++e)
            {
                Transform slot = level[i].transform.GetChild(e);
                slot.GetComponent<Button>().enabled = true;
                slot.GetChild(1).gameObject.SetActive(true);
                slot.GetChild(2).gameObject.SetActive(false);
            }
        }

        // Worked: progress 9 gives episode 2, slot 1. Episodes 0 and 1 are cleared, slot 0 of
        // episode 2 is passed, and slot 1 is opened below.
        int lvl16 = Saver.progressCount/4;
        int lvl = Saver.progressCount%4;
        for(int i = 0; i < lvl; ++i)
        {
            Transform slot = level[lvl16].transform.GetChild(i);
            slot.GetComponent<Button>().enabled = true;
            slot.GetChild(1).gameObject.SetActive(true);
            slot.GetChild(2).gameObject.SetActive(false);
        }

        for(int i = 0; i < Saver.bossCountOpened; ++i)
        {
            level[i].transform.GetChild(4).GetChild(0).gameObject.GetComponent<Image>().color = Color.white;
            level[i].transform.GetChild(4).GetChild(0).gameObject.GetComponent<Button>().enabled = true;
            level[i].transform.GetChild(4).gameObject.GetComponent<Button>().enabled = true;
        }

        // When progress is a multiple of 4, the next episode opens only once every opened boss is
        // killed; with progress 8, bosses opened 2 and killed 1, nothing opens until that boss
        // dies.
        if (Saver.progressCount == 0)
            openLevel(0, 0);
        else if (lvl != 0)
            openLevel(lvl16, lvl);
        else if (Saver.progressCount != 64 && lvl16 == Saver.bossCountOpened && Saver.bossCountOpened == Saver.bossCountKilled)
            openLevel(lvl16, 0);
    }

    void hightlightLastLevel()
    {
        var progress = Saver.progressCount;
        var lvl16 = progress / 4;
        var lvl = progress % 4;

        // The particle follows the rules of setSkeletLock: with progress 8, bosses opened 2 and
        // killed 1, it goes on episode 1's boss; with progress 9, on episode 2, slot 1. At 64 no
        // particle is made.
        if (progress != 0)
        {
            if (lvl == 0)
            {
                if (Saver.bossCountOpened > Saver.bossCountKilled)
                {
                    var bossLight = _hightlightLastLevel(Saver.bossCountKilled, 4).transform;
                    bossLight.localPosition += new Vector3(0f, 584.19f, 0f);
                } else
                {
                    if (progress != 64)
                        _hightlightLastLevel(lvl16, lvl);
                }
            }
            else if (progress != 64)
            {
                _hightlightLastLevel(lvl16, lvl);
            }

        }
        else
        {
            _hightlightLastLevel(0, 0);
        }        
    }

    GameObject _hightlightLastLevel(int episode, int lvl)
    {
        return Instantiate(lightParticle, level[episode].transform.GetChild(lvl)).gameObject;
    }

    public void openAll()
    {
        // Sets every counter to its maximum, then rebuilds ItemInfo with the default items and
        // every fish as fully open, adding one to newLabelCount per fish.
        Saver.progressCount = 64;
        Saver.bossCountOpened = 16;
        Saver.bossCountKilled = 16;

        ItemInfo.deleteAll(); //delete old map srite states
        addDefoldInfo();

        Saver.newLabelCount = 0;
        foreach (KeyValuePair<string, int> par in fishLevels)
        {
            string name = char.IsDigit(par.Key[par.Key.Length - 2]) ? (par.Key.Insert(par.Key.Length - 2, "_")) : (par.Key.Insert(par.Key.Length - 1, "_"));
            ItemInfo.addItem(name, OpenStatus.OpenFirst, OpenStatus.Open, ItemType.Fish); //костыль для определения "B_AG_0EX" или "B_B_XX"
            ++Saver.newLabelCount;
        }

        MapPresent.instance.setTestOpenState();

        // The scene is reloaded so Awake rebuilds the map from the new Saver values.
        SceneManager.LoadScene("Map");
    }

    private void canvasSwap(bool turn) {
        // true shows canvasPrev and hides canvasShop; false, used by wiki(), does the reverse.
        canvasShop.gameObject.SetActive(!turn);
        canvasPrev.gameObject.SetActive(turn);
        _setShowStateNewLabel();
    }

    public void homeButton()
    {
        canvasSwap(true);
    }

    public void wiki()
    {
        SoundManager.instance.PlaySingle(SoundManager.instance.clips.swapList);
        canvasSwap(false);
    }

    public void closeButtonHealthPanel() {
        healthPanel.SetActive(false);
    }

    public void addHearts()
    {
        Saver.incHearts();
        healthPanel.SetActive(false);
        Debug.Log("add hearts from ads");
    }

    void showOpenToFish()
    {
        // Only one OpenFirst fish is handled per map load; it is set to Open and saved, so it does
        // not animate again.
        ItemState state = ItemInfo.findLastMap(OpenStatus.OpenFirst, ItemType.Fish);
        if (state != null)
        {
            Debug.Log("open first to map: " + state.id);
            state.mapStatus = OpenStatus.Open;
            _showOpenToFish(state.id);
            ItemInfo.save();
        }
    }

    public void _showOpenToFish(string id)
    {
        // The count goes up at once, but newLabel is refreshed only by the last step of the
        // sequence.
        ++Saver.newLabelCount;

        Image im = openedFish.gameObject.GetComponent<Image>();
        im.sprite = Resources.Load<Sprite>(id);
        im.SetNativeSize();

        Button button = wikiButton.gameObject.GetComponent<Button>();
        // Map scrolling and the wiki button stay off until the fly-to-button step ends, so the
        // fish's target cannot move mid-flight.
        scrollRect.horizontal = false;

        button.enabled = false;
        // openedFish is reparented under the fish image and centred on it, then flies to the wiki
        // button in world space.
        Transform t = GameObject.Find(id).transform;
        openedFish.transform.parent = t;
        openedFish.transform.localPosition = Vector3.zero;
        im.color = Color.black;
        openedFish.gameObject.SetActive(true);

        // Steps in order: 0.1 s wait, fade from black to white over 0.5 s, move over fishDuration,
        // re-enable input, fade out over 0.2 s, punch the wiki button, show the new label.
        var seq = DOTween.Sequence();
        seq.PrependInterval(0.1f);
        seq.Append(im.DOColor(Color.white, 0.5f));
        seq.Append(openedFish.DOMove(wikiButton.position, fishDuration));
        seq.AppendCallback(() => { scrollRect.horizontal = true; button.enabled = true; });
        seq.Append(im.DOFade(0, 0.2f));
        seq.Append(wikiButton.DOPunchScale(new Vector3(1f, 1f, 0f), 0.5f, 2, 0.5f));
        seq.AppendCallback(() => { _setShowStateNewLabel();   });
    }

    private void addDefoldInfo()
    {
        // "Coins_1" acts as the marker: if it exists, the three default items are taken as already
        // added.
        if (!ItemInfo.exist("Coins_1"))
        {
            ItemInfo.addItem("Coins_1", OpenStatus.OpenFirst, OpenStatus.Open, ItemType.Other);
            ItemInfo.addItem("Heart", OpenStatus.OpenFirst, OpenStatus.Open, ItemType.Other);
            ItemInfo.addItem("Energy", OpenStatus.OpenFirst, OpenStatus.Open, ItemType.Other);
        }
    }

    public void incNewLabel()
    {
        ++Saver.newLabelCount;
        _setShowStateNewLabel();
    }
    private void _setShowStateNewLabel()
    {
        newLabel.SetActive(Saver.newLabelCount > 0);
    }

    private void setDailyState()
    {
        // The reward shows only if the flag was set on an earlier visit; the first visit with
        // progress only sets it, so the reward appears from the next map load on.
        dailyReward.SetActive(Saver.isDailyActive && Saver.progressCount > 0);

        if (!Saver.isDailyActive && Saver.progressCount > 0)
            Saver.isDailyActive = true;
    }
}
