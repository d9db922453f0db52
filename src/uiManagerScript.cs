/*
 * Runs one level's in-game interface and flow. Awake freezes time, caches screen borders and
 * tuning values from Saver, and fills a pool of coin sprites. Start picks the music, may show the
 * start panel, and launches either the scripted level coroutine or the boss intro. Each frame
 * Update recomputes the timer fill from elapsed time, moves the fish marker, and checks death and
 * victory; die and win are started once each through dieFlag and winFlag. The four timed boosts
 * share isBoostActiveNow, so one cannot start while another is running.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using DG.Tweening;
using System.Linq;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIManagerScript : MonoBehaviour
{
    [SerializeField]
    private Image timerBar, fishBar;
    [SerializeField]
    private GameObject net, panelPause;
    [SerializeField]
    private Text redLabelText;
    /// <summary>
    /// Indices 0 to 3 are toggled as a set by the two swap methods, index 2 is also disabled by x2,
    /// and index 4 is the health button that only a non-boss death shows. The array therefore needs
    /// at least five entries.
    /// </summary>
    [SerializeField]
    private Button[] playNextButtons;
    [SerializeField]
    private Button zaglotCircleButton, present;
    /// <summary>
    /// Indexed by boost number: startSteroid writes its countdown into entry 1 and startGodMode
    /// into entry 2.
    /// </summary>
    [SerializeField]
    private Text[] boostText;
    /// <summary>
    /// One button per boost, indexed 0 to 4. Child 1 of each is the point the unlock animation
    /// flies to.
    /// </summary>
    [SerializeField]
    private GameObject[] boosts;
    public Text heinzText;
    [SerializeField]
    private ShadowController shadowController;
    [SerializeField]
    private Button shopToturButton;
    [SerializeField]
    private GameObject circle;
    [SerializeField]
    private Text zaglotTimer;
    [SerializeField]
    private GameObject _buttonBabah, _buttonNet, buttonRepeat;
    [SerializeField]
    private EnemyGeneration enemyGeneration;
    [SerializeField]
    private LevelMeneger levelMeneger;
    /// <summary>
    /// Index 0 is shown on victory, 1 on death and 2 on a manual pause or revive.
    /// </summary>
    [SerializeField]
    private GameObject[] PauseText;
    [SerializeField]
    private Text moneyAtLevelText;
    [SerializeField]
    private GameObject money;
    [SerializeField]
    private Transform moneyPosition;
    /// <summary>
    /// One image per setting index 0 to 2, kept in step with Saver.getSettings.
    /// </summary>
    [SerializeField]
    private GameObject[] offImges;
    [SerializeField]
    private GameObject popup0, popupShadow;
    [SerializeField]
    private GameObject healthPanel;
    [SerializeField]
    private Text shockCounter;

    /// <summary>
    /// Main settings drive the clamped money bursts and the x2 reward; the one-money settings drive
    /// showAddOneMoney.
    /// </summary>
    [SerializeField]
    private ShowBoostSettings showBoostSettingsMain;
    [SerializeField]
    private ShowBoostSettings showBoostSettingsOneMoney;

    [SerializeField]
    private GameObject buttonPlace, zaglotFinger, zaglotTapText, firstFinger, firstTapText, firstCircle, firstSpendEnegryText;

    [System.Serializable]
    public struct SoundUI
    {
        public AudioClip win, lose, addMoney, addBoost;
    }

    public SoundUI soundUI;
    [SerializeField]
    private BoostTutor boostTutor;
    [SerializeField]
    private GameObject dieAnim;

    [SerializeField]
    private Transform startX2Position;

    [SerializeField]
    private GameObject startPanel, bottleButton;
    [SerializeField]
    private DescriptionPanel descriptionPanel;

    [SerializeField]
    private Text bossText;

    /// <summary>
    /// Timing for showAddBoost, in real seconds. delayBefore is waited before the first coin,
    /// totalTimeAppear is split evenly between the coins, and delayBeforeActions is waited before
    /// the finish callback.
    /// </summary>
    [System.Serializable]
    public struct ShowBoostSettings
    {
        public float delayBefore;
        public float totalTimeAppear;
        public float randomizeCircle;
        public float speedAppear;
        public float speedOutMin;
        public float speedOutMax;
        public float delayBeforeActions;
    }

    /// <summary>
    /// Pool of coin sprites. Pooled objects are kept inactive and reused, so bursts do not
    /// instantiate a new object per coin.
    /// </summary>
    public class MoneyQeque
    {
        private GameObject prefab;
        private Queue<Transform> q;
        private Transform parent;

        /// <summary>
        /// Pre-creates DefoldCount inactive copies under Parent; Awake asks for 15.
        /// </summary>
        public MoneyQeque(GameObject Prefab, int DefoldCount, Transform Parent)
        {
            prefab = Prefab;
            parent = Parent;
            q = new Queue<Transform>();
            for (int i = 0; i < DefoldCount; i++)
            {
                addOne();
            }
        }

        /// <summary>
        /// A new copy goes straight into the queue inactive, like a returned one.
        /// </summary>
        private void addOne()
        {
            enqueue(GameObject.Instantiate(prefab, parent).transform);
        }

        /// <summary>
        /// Deactivating on return means every pooled object is hidden until a caller takes it
        /// again.
        /// </summary>
        public void enqueue(Transform t)
        {
            t.gameObject.SetActive(false);
            q.Enqueue(t);
        }

        /// <summary>
        /// The queue grows by one when empty, so this never fails for lack of objects. The returned
        /// transform is still inactive, and the caller must activate it.
        /// </summary>
        public Transform dequeue()
        {
            if (q.Count < 1)
                addOne();
            return q.Dequeue();
        }
    }

    /// <summary>
    /// World-space screen edges taken from the camera in Awake, used to place the fish net above
    /// the visible area.
    /// </summary>
    private float leftBorder, rightBorder, topBorder;
    private bool _isBoostActiveNow = false;
    //Fish timer
    private float timerBarWidth;
    private Vector3 fishTimerPosition;
    private bool isPause;
    private float gameTimerCurrentValue;
    //Time settings
    private float timeToZero;
    /// <summary>
    /// Set as soon as win() starts so ifWin does not launch a second victory.
    /// </summary>
    private bool winFlag;

    /// <summary>
    /// With the Update formula this is 1 when the level starts and falls to 0 when the timer runs
    /// out. The tutorial waits compare against it.
    /// </summary>
    public float curLevelProgress()
    {
        return timerBar.fillAmount;
    }

    /// <summary>
    /// Coins earned in this level. Coin bursts add to it during play, and win() adds level rewards
    /// before showing it.
    /// </summary>
    public ObscuredInt moneyAtLevel { get; set; }

    private MoneyQeque qeque;
    public bool isTutorActive;

    /// <summary>
    /// Time is frozen from the first frame. Start unfreezes it unless the start panel is shown, in
    /// which case _addRandomBoost later sets timeScale back to 1.
    /// </summary>
    private void Awake()
    {
        Time.timeScale = 0;
        // The difference of the two rects' x offsets, which depend on each rect's size and pivot.
        // Update multiplies it by the elapsed fraction 1 - fillAmount.
        timerBarWidth = timerBar.rectTransform.rect.x - fishBar.rectTransform.rect.x;
        fishTimerPosition = fishBar.rectTransform.localPosition;
        panelPause.SetActive(false);
        zaglotCircleButton.gameObject.SetActive(false);
        zaglotTimer.gameObject.SetActive(false);
        // Reference time for the level timer; Start later sets the total duration it is measured
        // against.
        timeToZero = Time.time;
        // Viewport (0,0) and (1,0) give the left and right world x, and (0,1) gives the top world
        // y. Camera.main must exist at this point.
        leftBorder = Camera.main.ViewportToWorldPoint(new Vector2(0, 0)).x;
        rightBorder = Camera.main.ViewportToWorldPoint(new Vector2(1, 0)).x;
        topBorder = Camera.main.ViewportToWorldPoint(new Vector2(0, 1)).y;
        // DataController is expected on the same GameObject, because Start calls it without a null
        // check.
        dataController = gameObject.GetComponent<DataController>();
        // Tunings come from Saver, while the net, cage and steroid durations are fixed here: 4, 3
        // and 4 seconds.
        shockTime = Saver.shockTime;
        shockIncrease = Saver.shockIncrease;
        zaglotTime = Saver.zaglotTime;
        zaglotDecrease = Saver.zaglotDecrease;
        zaglotCountTap = Saver.zaglotCountTap;
        timeBeforeStart = Saver.timeBeforeStart;
        timeAfterFinish = Saver.timeAfterFinish;
        timeAfterUpNet = 2;
        fishNetTime = 4;
        godModeTime = 3;
        steroidTime = 4;
        maxFishSpeed = 10;

        moneyAtLevel = 0;
        heinzTime = Saver.heinzTime;
        heinzK = Saver.playerEnergyIncHeinzKoeff;

        // Syncs the three setting icons with the stored values before the first frame.
        for (int i = 0; i < 3; i++)
        {
            setSettingState(i, Saver.getSettings(i));
        }

        // Fifteen coins cover typical bursts; a larger burst makes dequeue instantiate more.
        qeque = new MoneyQeque(money, 15, gameObject.transform);


        fishBarTransform = fishBar.rectTransform;
    }

    #region Встворенные методы Unity
    /// <summary>
    /// May be assigned from outside before Start. Otherwise Start looks it up by the object name
    /// "NewPlayer".
    /// </summary>
    public Player player { get; set; }

    public BossController bossController { get; set; }

    public DataController dataController { get; private set; }

    public float timeGame { get; set; }

    /// <summary>
    /// Added to timeGame in Start, so the timer bar also covers the time before play begins.
    /// </summary>
    public int timeBeforeStart { get; private set; }
    public int timeAfterFinish { get; private set; }
    public float timeAfterUpNet { get; private set; }
    /// <summary>
    /// Set by heinz() and cleared to null when startHeinz finishes normally.
    /// </summary>
    public Coroutine heinzCoroutine { get; private set; }
    public Coroutine steroidCoroutine { get; private set; }

    public GameObject buttonBabah
    {
        get
        {
            return _buttonBabah;
        }
    }

    public GameObject buttonNet
    {
        get
        {
            return _buttonNet;
        }
    }

    /// <summary>
    /// The setter mirrors the flag to shadowController, so both components always see the same
    /// boost state.
    /// </summary>
    public bool isBoostActiveNow
    {
        get
        {
            return _isBoostActiveNow;
        }

        set
        {
            _isBoostActiveNow = value;
            shadowController.isBoostActiveNow = value;
        }
    }

    /// <summary>
    /// Example: with timeGame 60 and timeBeforeStart 3 the bar spans 63 seconds. After 31.5 seconds
    /// fillAmount is 0.5, which is the point where several tutorial waits fire.
    /// </summary>
    void Start()
    {
        SoundManager.instance.musicSource.pitch = 1;

        gameTimerCurrentValue = timeGame + timeBeforeStart;

        if (player == null)
            player = GameObject.Find("NewPlayer").GetComponent<Player>();
        dataController.updateBoostProgress();

        musicOn();

        // Arms one heart charge for this attempt. repeatLevel, loadMap and die clear it after
        // charging, and win clears it without charging, so an attempt costs at most one heart.
        Saver.isNeedDecreaseHeart = true;
        // Equivalent to activeMainPanel == 0 and (boss or level other than 0). repeatLevel sets
        // activeMainPanel to 666, so a retry skips the panel and lands in the else branch, which
        // resumes time and resets the marker to 0.
        if((Saver.activeMainPanel == 0 && !Saver.isBoss && Saver.currentLevel != 0) || (Saver.isBoss && Saver.activeMainPanel == 0))
            startPanel.SetActive(true);
        else
        {
            Time.timeScale = 1f;
            Saver.activeMainPanel = 0;
        }
        

        // Regular levels run their script coroutine; boss fights only reveal boosts 1, 2 and 4 and
        // play the boss title.
        if (!Saver.isBoss)
        {
            currentScript = StartCoroutine(levelScript(Saver.currentLevel));
        }
        else
        {
            openBossBoost();
            textBossAnim();
        }

        if(!Saver.isBoss && ItemInfo.isFirstOpenedMain())
            bottleButton.SetActive(true);
            

    }

    /// <summary>
    /// Waits 0.1 s, fades the title in for 1 s, holds 0.5 s, then fades out for 1 s. The sequence
    /// runs on scaled time, so it waits while timeScale is 0.
    /// </summary>
    private void textBossAnim()
    {
        Sequence s = DOTween.Sequence();
        s.PrependInterval(0.1f);
        s.AppendCallback(() => bossText.gameObject.SetActive(true));
        s.Append(bossText.DOFade(1f, 1));
        s.AppendInterval(0.5f);
        s.Append(bossText.DOFade(0f, 1));
        s.AppendCallback(() => bossText.gameObject.SetActive(false));
    }

    /// <summary>
    /// Shows boost i once the current level is past its unlock level. For example, if openBoost[i]
    /// is 8, the button appears from level 9; on the unlock level itself finallyC shows it.
    /// </summary>
    private void openAllBoost()
    {
        for (int i = 0; i < 5; i++)
            if (Saver.currentLevel > Saver.openBoost[i])
                boosts[i].SetActive(true);
    }

    /// <summary>
    /// A boss index maps to a level threshold of (n + 1) * 4 - 1. Boss 0 gives 3 and boss 1 gives
    /// 7, and the boost shows if it unlocks below that threshold.
    /// </summary>
    private void openOneBossBoost(int i)
    {
        if ((Saver.currentLevel + 1) * 4 - 1 > Saver.openBoost[i])
            boosts[i].SetActive(true);
    }

    private void openBossBoost()
    {
        openOneBossBoost(1);
        openOneBossBoost(2);
        openOneBossBoost(4);
    }

    /// <summary>
    /// Levels 0, 4, 8, 12 and 16 each unlock one boost with the same pattern. The script waits for
    /// a trigger, then for the zaglot to end, then 0.1 s, then freezes time. It shows the present
    /// until tapped, runs _openBoost and finallyC in real time, and starts that boost's tutorial.
    /// Every other level only starts generation and shows unlocked boosts.
    /// </summary>
    private IEnumerator levelScript(int level)
    {
        switch (level)
        {
            // The boost is disabled until unlocked. The shop button either opens the menu with
            // canvas 666 or, once the shop tutor is done, loads scene index 1.
            case 0:
                dataController.boostCont[0].enabled = false;
                if (Saver.isShopTutor == 0)
                {
                    shopToturButton.onClick.AddListener(()=>              
                    {
                        Saver.activeMenuCanvas = 666;
                        AsyncLoad.instance.LoadButton(0);
                    });
                }
                else
                {
                    shopToturButton.onClick.AddListener(()=>              
                    {
                        AsyncLoad.instance.LoadButton(1);
                    });
                }

                isTutorActive = true;
                StartCoroutine(firstTutor());
                // These waits use the live fill. Cage protection turns on at 55% left, and
                // spawning stops at 50%.
                yield return new WaitWhile(() => timerBar.fillAmount > 0.55f);
                player.isGodMode = true;
                yield return new WaitWhile(() => timerBar.fillAmount > 0.5f);
                enemyGeneration.StopAllCoroutines();
                yield return new WaitForSeconds(4);
                // The present waits until a running zaglot finishes so the freeze does not
                // interrupt it.
                yield return new WaitWhile(() => player.isZaglotActiveNow);
                yield return new WaitForSeconds(0.1f);
                Time.timeScale = 0;
                // C# scopes this variable to the whole switch block. Later cases therefore reset
                // and reuse it instead of declaring their own.
                int tapFlag = 0;
                present.onClick.AddListener(() => {
                     tapFlag++;
                });
                    present.gameObject.SetActive(true);
                    yield return new WaitWhile(() => tapFlag == 0);
                    present.gameObject.SetActive(false);
                    _openBoost(0);
                    // finallyC uses real-time waits, so it completes although timeScale is 0 here.
                    yield return finallyC(0);
                //BoostTutor
                Time.timeScale = 1f;
                descriptionPanel.addOther("Babah");
                boostTutor.gameObject.SetActive(true);
                isTutorActive = true;
                boostTutor.startTutor(0);

                enemyGeneration.restartGen();
                openAllBoost();

                // Near the end spawning stops. The shop button then appears only after something
                // drops timeScale below 0.99, such as the pause that win() applies.
                yield return new WaitWhile(() => timerBar.fillAmount > 0.01f);
                enemyGeneration.StopAllCoroutines();
                yield return new WaitWhile(() => Time.timeScale > 0.99);
                shopToturButton.gameObject.SetActive(true);
                break;
            case 4:
                // The pepper counter is hidden until boostTutor.heinz() introduces the boost.
                heinzText.enabled = false;
                enemyGeneration.startGen();
                isTutorActive = true;

                // Continues as soon as either energy drops to 0.25 or below, or half the level has
                // passed. For example, energy 0.2 at 70% progress ends the wait.
                yield return new WaitWhile(() => player.getEnergyCount() > 0.25f && curLevelProgress() > 0.5f);
                yield return new WaitWhile(() => player.isZaglotActiveNow);
                yield return new WaitForSeconds(0.1f);
                Time.timeScale = 0;


                tapFlag = 0;
                present.onClick.AddListener(() => {
                    tapFlag++;
                });
                present.gameObject.SetActive(true);
                yield return new WaitWhile(() => tapFlag == 0);
                present.gameObject.SetActive(false);
                _openBoost(4);
                yield return finallyC(4);
                

                boostTutor.gameObject.SetActive(true);
                openAllBoost();
                descriptionPanel.addOther("Pepper_2");
                yield return boostTutor.heinz();
                break;
            case 8:
                // Same flow as level 4, unlocking boost 1 with the steroid tutor.
                dataController.boostCont[1].enabled = false;

                enemyGeneration.startGen();
                isTutorActive = true;

                yield return new WaitWhile(() => player.getEnergyCount() > 0.25f && curLevelProgress() > 0.5f);
                yield return new WaitWhile(() => player.isZaglotActiveNow);
                yield return new WaitForSeconds(0.1f);
                Time.timeScale = 0;

                tapFlag = 0;
                present.onClick.AddListener(() => {
                    tapFlag++;
                });
                present.gameObject.SetActive(true);
                yield return new WaitWhile(() => tapFlag == 0);
                present.gameObject.SetActive(false);
                _openBoost(1);
                yield return finallyC(1);
                boostTutor.gameObject.SetActive(true);
                openAllBoost();
                descriptionPanel.addOther("Steroid");
                yield return boostTutor.steroid();
                break;
            case 12:
                // Unlocks boost 2 four seconds into the level rather than at an energy or progress
                // threshold.
                dataController.boostCont[2].enabled = false;

                isTutorActive = true;
                enemyGeneration.startGen();
                yield return new WaitForSeconds(4.0f);
                yield return new WaitWhile(() => player.isZaglotActiveNow);
                yield return new WaitForSeconds(0.1f);
                Time.timeScale = 0;
                tapFlag = 0;
                present.onClick.AddListener(() => {
                    tapFlag++;
                });
                present.gameObject.SetActive(true);
                yield return new WaitWhile(() => tapFlag == 0);
                present.gameObject.SetActive(false);
                _openBoost(2);
                yield return finallyC(2);
                boostTutor.gameObject.SetActive(true);
                isTutorActive = true;
                boostTutor.startTutor(2);
                openAllBoost();
                descriptionPanel.addOther("Cage");

                // Spawning stops with 5% of the time left so the level can end.
                yield return new WaitWhile(() => timerBar.fillAmount > 0.05f);
                enemyGeneration.StopAllCoroutines();
                break;
            case 16:
                // Spawning stops at half time and is restarted by restartGen after boost 3 is
                // granted.
                dataController.boostCont[3].enabled = false;
                isTutorActive = true;
                enemyGeneration.startGen();

                yield return new WaitWhile(() => timerBar.fillAmount > 0.5f);
                enemyGeneration.StopAllCoroutines();
                yield return new WaitForSeconds(4.0f);
                yield return new WaitWhile(() => player.isZaglotActiveNow);
                yield return new WaitForSeconds(0.1f);
                Time.timeScale = 0;

                tapFlag = 0;
                present.onClick.AddListener(() => {
                    tapFlag++;
                });
                present.gameObject.SetActive(true);
                yield return new WaitWhile(() => tapFlag == 0);
                present.gameObject.SetActive(false);
                _openBoost(3);
                yield return finallyC(3);
                enemyGeneration.restartGen();
                boostTutor.gameObject.SetActive(true);
                isTutorActive = true;
                boostTutor.startTutor(3);
                openAllBoost();
                descriptionPanel.addOther("Setka");

                yield return new WaitWhile(() => timerBar.fillAmount > 0.05f);
                enemyGeneration.StopAllCoroutines();

                break;
            default:
                // Generation is skipped if a tutorial has already marked itself active.
                if (!isTutorActive)
                    enemyGeneration.startGen();
                openAllBoost();
                break;
        }   
        yield return null;
    }

    /// <summary>
    /// Acts only when Saver.isMusic is false. It plays the level or boss track, restarting playback
    /// only when a different clip is loaded and otherwise just turning music back on.
    /// </summary>
    public void musicOn()
    {
        var soundManager = SoundManager.instance;
        if(!Saver.isMusic)
        {
            if(!Saver.isBoss)
            {
                if(soundManager.musicSource.clip != soundManager.defoldLevel)
                    soundManager.playMusic(soundManager.defoldLevel);
                else
                    soundManager.turnMusic(true);
            }
            else
            {
                if(soundManager.musicSource.clip != soundManager.defoldBoss)
                    soundManager.playMusic(soundManager.defoldBoss);
                else
                    soundManager.turnMusic(true);
            }
        }
    }


    /// <summary>
    /// Places the fish marker from last frame's fill before recomputing the fill, then checks death
    /// before victory.
    /// </summary>
    private void Update()
    {
        fishBarTransform.localPosition =
            new Vector3(
                fishBar.rectTransform.rect.x / 2 + timerBarWidth * (1 - timerBar.fillAmount),
                fishTimerPosition.y,
                fishTimerPosition.z
                );


        // The fill is the remaining fraction. If toFinishLevel has set the duration to 0, the
        // negative numerator over zero gives negative infinity, which the Image clamps to 0, so
        // ifWin sees an empty bar.
        timerBar.fillAmount = (gameTimerCurrentValue + timeToZero - Time.time) / gameTimerCurrentValue;

        ifDie();
        ifWin();
    }
    #endregion

    /// <summary>
    /// Handle of the running level script.
    /// </summary>
    private Coroutine currentScript;
    public Coroutine shockTimeCoroutine;

    [SerializeField]
    private GameObject openedBoostPanel, openedBoostImg, openedText;

    /// <summary>
    /// Pulses the text size and finger scale every 0.3 real seconds, so it keeps animating while
    /// time is frozen. It never ends by itself, and callers stop it with StopCoroutine.
    /// </summary>
    private IEnumerator tapAnim(GameObject localFinger, GameObject localText, int min, int max, float speed = 0.5f)
    {
        var localTextT = localText.GetComponent<Text>();
        var localFingerTransform = localFinger.transform;
        while (true)
        {
            localTextT.fontSize = max;
            localFingerTransform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            yield return new WaitForSecondsRealtime(0.3f);
            localTextT.fontSize = min;
            localFingerTransform.localScale = Vector3.one;
            yield return new WaitForSecondsRealtime(0.3f);
        }
    }

    /// <summary>
    /// Freezes the game around the first zaglot circles and resumes once zaglotCountInc hides the
    /// circle button. incCircle's countdown uses scaled waits, so it does not advance during this
    /// tutorial.
    /// </summary>
    private IEnumerator zaglotTutor()
    {
        Time.timeScale = 0;
        buttonPlace.SetActive(true);
        zaglotFinger.SetActive(true);
        zaglotTapText.SetActive(true);
        var localCoroutine = StartCoroutine(tapAnim(zaglotFinger, zaglotTapText, 150, 200, 1));
        yield return new WaitWhile(() => zaglotCircleButton.gameObject.activeSelf);
        StopCoroutine(localCoroutine);
        zaglotTapText.SetActive(false);
        zaglotFinger.SetActive(false);
        buttonPlace.SetActive(false);
        Time.timeScale = 1;
        // Steroid sets the jump cost to zero, so the saved cost is restored only when no boost is
        // running.
        if(!isBoostActiveNow)
            player.spendEnergeJump = Saver.playerSpendEnergeJump;
        isTutorActive = false;        
    }

    [SerializeField]
    private GameObject healthtutorPlace, healthTutorObjs;
    private Event healthDelegate;

    /// <summary>
    /// Scripted first-level tutorial with two guided jumps. Each jump freezes time, waits for a tap
    /// on the circle, orders the jump, and then unfreezes.
    /// </summary>
    private IEnumerator firstTutor()
    {
        player.isBlockJump = true;
        // Reduces enemyGeneration.gameTime by the same 3 seconds this coroutine waits before
        // starting generation.
        enemyGeneration.gameTime -= 3;
        yield return new WaitForSeconds(3);
        enemyGeneration.startGen();
        enemyGeneration.gameObject.SetActive(true);
        player.isBlockJump = false;
        firstSpendEnegryText.SetActive(true);
        buttonPlace.SetActive(true);
        firstCircle.SetActive(true);
        
        Time.timeScale = 0;
        Button button = firstCircle.GetComponent<Button>();
        int tapFlag = 0;
        button.onClick.AddListener(() => { tapFlag++;});
        var localCoroutine = StartCoroutine(tapAnim(firstFinger, firstTapText, 100, 150, 1));
        yield return new WaitWhile(() => tapFlag == 0);
        // The jump is ordered while timeScale is still 0, so the movement plays out only after the
        // unfreeze below.
        player.jumpToPoint(firstCircle.transform.position);
        StopCoroutine(localCoroutine);

        firstSpendEnegryText.SetActive(false);
        firstCircle.SetActive(false);
        buttonPlace.SetActive(false);

        Time.timeScale = 1;
        // Scaled wait: one second of play passes between the two jumps.
        yield return new WaitForSeconds(1);

        firstSpendEnegryText.SetActive(true);
        buttonPlace.SetActive(true);
        firstCircle.SetActive(true);
        
        Time.timeScale = 0;
        // Moves the same circle to a second world point for the second jump.
        firstCircle.transform.position = new Vector3(-3f, -1f);
        // The listener added earlier captured this local, so resetting it to 0 rearms the same
        // button without adding another listener.
        tapFlag = 0;
        localCoroutine = StartCoroutine(tapAnim(firstFinger, firstTapText, 100, 150, 1));
        yield return new WaitWhile(() => tapFlag == 0);
        player.jumpToPoint(firstCircle.transform.position);
        StopCoroutine(localCoroutine);

        Time.timeScale = 1;
        firstSpendEnegryText.SetActive(false);
        firstCircle.SetActive(false);
        buttonPlace.SetActive(false);
        enemyGeneration.gameObject.SetActive(true);
    }

    /// <summary>
    /// Starts a shockTime countdown that follows the player; the handle is kept in
    /// shockTimeCoroutine.
    /// </summary>
    public void showShockTime()
    {
        shockTimeCoroutine = StartCoroutine(showShockTime(shockCounter, Time.time, shockTime));
    }

    /// <summary>
    /// Rounds to one decimal and pads values whose string is two characters or fewer. For example 3
    /// becomes "3.0" and 10 becomes "10.0", while 2.5 stays "2.5". The label is placed one unit
    /// right of and half a unit below the player each physics step.
    /// </summary>
    private IEnumerator showShockTime(Text t, float nowTime, float boostTime)
    {
        t.enabled = true;
        var curTransform = t.gameObject.transform;
        var playerTransform = player.gameObject.transform;
        while (boostTime + nowTime - Time.time > 0)
        {
            curTransform.position = playerTransform.position + Vector3.right + Vector3.down / 2;
            string tempStr = Math.Round(boostTime + nowTime - Time.time, 1).ToString();
            t.text = tempStr.Length > 2 ? tempStr : tempStr + ".0";
            yield return new WaitForFixedUpdate();
        }
        t.enabled = false;
    }

    /// <summary>
    /// Uses the same countdown format, then shows the stored pepper count again.
    /// </summary>
    private IEnumerator showHeinzTime(Text t, float nowTime, float boostTime)
    {
        t.enabled = true;
        while (boostTime + nowTime - Time.time > 0)
        {
            string tempStr = Math.Round(boostTime + nowTime - Time.time, 1).ToString();
            t.text = tempStr.Length > 2 ? tempStr : tempStr + ".0";
            yield return new WaitForEndOfFrame();
        }
        t.text = Saver.heinz.ToString();
    }

    /// <summary>
    /// Uses the same countdown format, then shows the stored count of the given boost again.
    /// </summary>
    private IEnumerator showBoostTime(Text t, float nowTime, float boostTime, int boost)
    {
        t.enabled = true;
        while (boostTime + nowTime - Time.time > 0)
        {
            string tempStr = Math.Round(boostTime + nowTime - Time.time, 1).ToString();
            t.text = tempStr.Length > 2 ? tempStr : tempStr + ".0";
            yield return new WaitForEndOfFrame();
        }
        t.text = Saver.getBoostCount(boost).ToString();
    }

    /// <summary>
    /// Refused if the player is already invulnerable or another boost is running. With godModeTime
    /// 3 the cage shows steadily for 1.5 s, then blinks four times for 0.375 s each, half off and
    /// half on.
    /// </summary>
    private IEnumerator startGodMode()
    {
        // Var ------------------------------
        if (player.isGodMode || isBoostActiveNow)
            yield break;
        // ----------------------------------
        isBoostActiveNow = true;
        // Set God mode for player
        player.isGodMode = true;
        // Start showing boost time
        StartCoroutine(showBoostTime(boostText[2], Time.time, godModeTime, 2));
        var eff = player.cage;
        eff.SetActive(true);
        float totalTickTime = 1.5f;
        yield return new WaitForSeconds(godModeTime - totalTickTime);
        int countFinalTick = 4;
        var tickTime = totalTickTime/countFinalTick;
        for (int i = 0; i < countFinalTick; i++)
        {
            eff.SetActive(false);
            yield return new WaitForSeconds(tickTime / 2);
            eff.SetActive(true);
            yield return new WaitForSeconds(tickTime / 2);
        }
        eff.SetActive(false);
        // ----------------------------------
        // Turn off God mode
        player.isGodMode = false;
        isBoostActiveNow = false;
    }

    /// <summary>
    /// Lowers the net to world y = 0, with t advancing by scaled deltaTime, so the drop takes about
    /// one second of play. Whenever the net's child count differs from its caught list, every
    /// caught object is reparented so it rides down with the net.
    /// </summary>
    private IEnumerator translateDownNet(GameObject net)
    {
        var netTransform = net.transform;
        var startPosition = netTransform.position;
        var finalPosition = startPosition;
        finalPosition.y = 0;
        float t = 0;
        var glist = net.GetComponent<FishNet>().glist;
        while (t < 0.99)
        {
            t += Time.deltaTime;
            netTransform.position = Vector3.Lerp(startPosition, finalPosition, t);
            if(glist.Count != netTransform.childCount)
            {
                foreach(var i in glist)
                {
                    i.transform.parent = netTransform;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Picks a side at random. Subtracting twice the x scale mirrors the net for the right side. It
    /// is placed at two thirds of that border and at twice the top edge; for example, a right
    /// border of 3 gives x = 2. The net stays down for fishNetTime, and then upNet is called.
    /// </summary>
    private IEnumerator startFishNet()
    {
        // Var ------------------------------
        if (isBoostActiveNow)
            yield break;
        // ----------------------------------
        isBoostActiveNow = true;
        var curNet = Instantiate(net);
        bool isRight = UnityEngine.Random.Range(0, 2) == 0;
        if (isRight)
            curNet.transform.localScale -= new Vector3(curNet.transform.localScale.x * 2, 0, 0);
        curNet.transform.position = new Vector3(isRight ? rightBorder - rightBorder / 3 : leftBorder - leftBorder / 3, topBorder * 2, 0);
        yield return translateDownNet(curNet);
        yield return new WaitForSeconds(fishNetTime);
        // Up net and deleting
        curNet.GetComponent<FishNet>().upNet();
        // ----------------------------------
        isBoostActiveNow = false;
    }

    /// <summary>
    /// Makes jumps free for steroidTime, then restores the saved jump cost. The default animation
    /// comes back only if the player is active and not in the travm state.
    /// </summary>
    private IEnumerator startSteroid()
    {
        // Var ------------------------------
        if (isBoostActiveNow)
            yield break;
        // ----------------------------------
        player.isSteroidOrHeinz = true;
        isBoostActiveNow = true;
        // Change energe jump count
        player.spendEnergeJump = 0;
        // Player anim
        player.animEnable(Player.Effect.Steroid);
        // Start showing boost time
        StartCoroutine(showBoostTime(boostText[1], Time.time, steroidTime, 1));
        // ----------------------------------
        yield return new WaitForSeconds(steroidTime);
        // ----------------------------------
        // Change energe jump count
        player.spendEnergeJump = Saver.playerSpendEnergeJump;
        player.isSteroidOrHeinz = false;
        // Player anim
        if (player.gameObject.activeSelf && !player.isTravmNow())
                player.animEnable(Player.Effect.Defold);
        // ----------------------------------
        isBoostActiveNow = false;
    }

    /// <summary>
    /// Speeds up the music and multiplies energyInc by heinzK, restoring the saved value afterward.
    /// For example, 0.1 with heinzK 2 becomes 0.2 for heinzTime seconds.
    /// </summary>
    private IEnumerator startHeinz()
    {
        // Var ------------------------------
        if (isBoostActiveNow)
            yield break;
        // ----------------------------------
        SoundManager.instance.musicSource.pitch = 1.25f;
        player.isSteroidOrHeinz = true;
        isBoostActiveNow = true;
        // Change energe increment count
        var curInc = player.energyInc;
        player.energyInc = curInc * heinzK;
        // Player anim
        player.animEnable(Player.Effect.Heinz);
        // Start showing boost time
        StartCoroutine(showHeinzTime(heinzText, Time.time, heinzTime));
        // ----------------------------------
        yield return new WaitForSeconds(heinzTime);
        // ----------------------------------
        // Change energe inc count
        player.energyInc = curInc;
        player.isSteroidOrHeinz = false;
        // Player anim
        if (player.gameObject.activeSelf && !player.isTravmNow())
            player.animEnable(Player.Effect.Defold);
        // ----------------------------------
        SoundManager.instance.musicSource.pitch = 1f;
        isBoostActiveNow = false;
        heinzCoroutine = null;
    }

    public void heinz()
    {
        // The pepper sound plays on every call, including calls the guard below turns away.
        SoundManager.instance.PlaySingle(player.soundsBuffDebuff.heinz);
        // Another running boost keeps pepper from starting, and then the handle stays as it was.
        if (!isBoostActiveNow)
            heinzCoroutine = StartCoroutine(startHeinz());
    }

    public void fishNet()
    {
        // Any guard is inside startFishNet, so this just starts it.
        StartCoroutine(startFishNet());
    }

    public void steroid()
    {
        SoundManager.instance.PlaySingle(player.soundsBuffDebuff.steroid);
        // The handle is replaced even when startSteroid exits at once because another boost is
        // running.
        steroidCoroutine = StartCoroutine(startSteroid());
    }

    public void godMode()
    {
        StartCoroutine(startGodMode());
    }


    /// <summary>
    /// Each call flips between paused and running, with timeScale 0 or 1 and the pause panel shown
    /// or hidden. ifWin will not fire while isPause is true.
    /// </summary>
    public void swapPause()
    {
        if(isPause == false)
        {
            isPause = !isPause;
            Time.timeScale = 0;
            panelPause.SetActive(true);
        }
        else
        {
            isPause = !isPause;
            Time.timeScale = 1;
            panelPause.SetActive(false);
        }
    }

    /// <summary>
    /// Because swapPause toggles, this resumes a game that die() had paused and then shows pause
    /// text 2.
    /// </summary>
    public void turnOnPause()
    {
        swapPause();
        pauseTextActive(2);
    }

    /// <summary>
    /// A retry needs more than 0.25 hearts if this attempt still owes a heart, or more than 0.1 if
    /// it was already charged. The charge happens at most once, and marker 666 makes the reloaded
    /// scene skip the start panel. Otherwise the health panel opens.
    /// </summary>
    public void repeatLevel()
    {
        if ((Saver.hearts > 0.25f && Saver.isNeedDecreaseHeart) ||
            (Saver.hearts > 0.1 && !Saver.isNeedDecreaseHeart))
        {
            if(Saver.isNeedDecreaseHeart)
            {
                Saver.isNeedDecreaseHeart = false;
                Saver.decHearts();
            }
            
            swapPause();
            Saver.activeMainPanel = 666;
            SceneManager.LoadScene("MainScene");
        }
        else
        {
            swapHealthPanel();
        }
    }
    /// <summary>
    /// Adds a heart and retries right away; repeatLevel rechecks the thresholds.
    /// </summary>
    public void addHeart()
    {
        Saver.incHearts();
        healthPanel.SetActive(false);
        repeatLevel();
    }

    /// <summary>
    /// Charges the attempt's heart if still owed, unpauses, and loads scene index 1.
    /// </summary>
    public void loadMap()
    {
        if(Saver.isNeedDecreaseHeart)
        {
            Saver.isNeedDecreaseHeart = false;
            Saver.decHearts();
        }
        
        swapPause();
        AsyncLoad.instance.LoadButton(1);
    }

    /// <summary>
    /// true shows buttons 1 and 2 with victory text. false shows buttons 0 and 3 and leaves the
    /// text to the caller; health() then picks text 2.
    /// </summary>
    public void swapPlayNextButtons(bool straight = true)
    {
        playNextButtons[0].gameObject.SetActive(!straight);
        playNextButtons[1].gameObject.SetActive(straight);
        playNextButtons[2].gameObject.SetActive(straight);
        playNextButtons[3].gameObject.SetActive(!straight);
        if(straight == true)
            pauseTextActive(0);
    }
    
    /// <summary>
    /// With the default true only button 1 stays visible, and the death text is shown.
    /// </summary>
    public void swapPlayNextButtonsDie(bool staight = true)
    {
        playNextButtons[0].gameObject.SetActive(!staight);
        playNextButtons[1].gameObject.SetActive(staight);
        playNextButtons[2].gameObject.SetActive(!staight);
        playNextButtons[3].gameObject.SetActive(!staight);
        
        pauseTextActive(1);
    }

    /// <summary>
    /// Hides every label and then shows the chosen one; i must be a valid index.
    /// </summary>
    private void pauseTextActive(int i)
    {
        foreach(var j in PauseText)
        {
            j.SetActive(false);
        }
        PauseText[i].SetActive(true);
    }

    private void swapHealthButton(bool value)
    {
        playNextButtons[4].gameObject.SetActive(value);
    }

    /// <summary>
    /// Flies one coin per unit, unclamped, and credits the full amount only after the burst
    /// finishes.
    /// </summary>
    public void showAddOneMoney(int lenght, Vector2 startPos)
    {
        StartCoroutine(showAddBoost(lenght, money, startPos + 1 * Vector2.right, moneyPosition.position, 
            showBoostSettingsOneMoney, () => 
            {
                Saver.money += lenght;
                moneyAtLevel += lenght;
            }));
    }
    /// <summary>
    /// The visual count is capped at 7 coins, while the full amount is credited. For example, 25
    /// shows 7 coins and adds 25 to both Saver.money and moneyAtLevel.
    /// </summary>
    public void showAddMoney(int lenght, Vector2 startPos)
    {
        StartCoroutine(showAddBoost(Mathf.Clamp(lenght, 0, 7), money, startPos + 1 * Vector2.right, moneyPosition.position, 
            showBoostSettingsMain, () => 
            { 
                Saver.money += lenght;
                moneyAtLevel += lenght;
            }));
    }

    public void voiceAddMoney(int count, float delay)
    {
        StartCoroutine(moneySound(count, delay));
    }

    /// <summary>
    /// Real-time spacing, so the coin sounds also play on the paused result screen.
    /// </summary>
    private IEnumerator moneySound(int count, float delay)
    {
        for (int i = 0; i < count; i++)
            {
                SoundManager.instance.PlaySingle(soundUI.addMoney);
                yield return new WaitForSecondsRealtime(delay);
            }

    }

    /// <summary>
    /// Coins appear at startPos totalTimeAppear / length seconds apart. For example, 1 s over 5
    /// coins gives 0.2 s. Each coin then flies 0.75 s to finishPos and returns to the pool. All
    /// timing ignores timeScale. With length 0 only the delays and finishActions run.
    /// </summary>
    public IEnumerator showAddBoost(int length, GameObject prefab, Vector2 startPos, Vector2 finishPos, ShowBoostSettings showBoostSettings, Action finishActions = null)
    {
        yield return new WaitForSecondsRealtime(showBoostSettings.delayBefore);
        float timeAppear = showBoostSettings.totalTimeAppear / length;

        for (int i = 0; i < length; i++)
        {
            var t = qeque.dequeue();
            t.position = startPos;
            t.gameObject.SetActive(true);

            yield return new WaitForSecondsRealtime(timeAppear);
            Sequence sequence = DOTween.Sequence();
            sequence.SetUpdate(true);
            sequence.Append(t.DOMove(finishPos, 0.75f).SetUpdate(true));
            // t is declared inside the loop, so each callback returns its own coin to the pool.
            sequence.AppendCallback(()=> qeque.enqueue(t));
        }

        yield return new WaitForSecondsRealtime(showBoostSettings.delayBeforeActions);
        if (finishActions != null)
            finishActions();
    }
    #region Funcs
    /// <summary>
    /// Waits timeAfterFinish and any running zaglot. It then gives the remaining enemies up to 14
    /// half-second checks, or 28 on level 0, to clear before showing results. Once results are
    /// shown it pauses and grants rewards.
    /// </summary>
    private IEnumerator win()
    {
        winFlag = true;
        yield return new WaitForSeconds(timeAfterFinish);
        yield return new WaitWhile(()=> shadowController.isZaglotActiveNow == true);
        Saver.isNeedDecreaseHeart = false;

        int delay = 0;
        if(Saver.currentLevel == 0)
            delay = 28;
        else 
            delay = 14;

        for (int i = 0; i < delay; i++)
        {
            if(enemyGeneration.gameObject.transform.childCount == 0)
                break;
            yield return new WaitForSeconds(0.5f);   
        }

        // Change color for red text
        redLabelText.text = I2.Loc.LocalizationManager.GetTermTranslation("Common/lb_lvlComplete");

        // Change buttons view
        swapPlayNextButtons();
        swapHealthButton(false);
        yield return new WaitForSeconds(0.1f);
        // Paused game
        swapPause();

        SoundManager.instance.PlaySingle(soundUI.win);
        if(!Saver.isBoss)
        {
            // Rewards are given only on the first clear, when the level equals progressCount.
            // Every fourth cleared level opens a boss; for example, progressCount going from 7 to
            // 8 increments bossCountOpened.
            if(Saver.currentLevel == Saver.progressCount)
                {
                    moneyAtLevel += levelMeneger.addMoneyAtLevel(false);
                    Saver.score += moneyAtLevel;
                    Saver.progressCount++;
                    if(Saver.progressCount % 4 == 0)
                    {
                        Saver.bossCountOpened++;
                    }
                    AppFlyerManager.OpenLevelEvent();
                }
                AppFlyerManager.WinLevelEvent();

        }
        else
        {
            Saver.isBoss = false;
           
            
            // A boss pays out only when it is the newest opened one; replays only fire the win
            // event.
            if(Saver.currentLevel == Saver.bossCountOpened-1)
            {
                moneyAtLevel += levelMeneger.addMoneyAtLevel(true);
                Saver.score += moneyAtLevel;
                Saver.bossCountKilled++;
            }
            AppFlyerManager.WinBossEvent();
            
        }
        // A flat 30 is added on every win, boss or not.
        moneyAtLevel += 30;
        Saver.score += 30;
    moneyAtLevelText.text = moneyAtLevel.ToString();
        // The last closed fish map item is switched to OpenFirst and saved.
        var item = ItemInfo.findLastMap(OpenStatus.Close, ItemType.Fish);
        if(item != null)
        {
            item.mapStatus = OpenStatus.OpenFirst;
            Debug.Log("open to main: " + item.id);
            ItemInfo.save();
        }
        // Resets the death streak and extends the win streak.
        Saver.repeatedDie = 0;
        Saver.repeatedWin++;
    }

    /// <summary>
    /// Grants the boost's first level for free if it has none (-1). It then shows the unlock panel
    /// with that boost's sprite at double size at the world origin, for finallyC to animate.
    /// </summary>
    private void _openBoost(int boost)
    {
        panelPause.SetActive(false);

        if(Saver.boostProgressIntValue(boost) == -1)
            dataController.addBoostLevelWithoutPrice(boost);
        openedBoostPanel.gameObject.SetActive(true);

        var sp = openedBoostImg.GetComponent<Image>();
        sp.sprite = shadowController.getImgBoost(boost).sprite;
        sp.SetNativeSize();
        openedBoostImg.transform.localScale = new Vector3(2, 2, 2);
        openedBoostImg.transform.position = Vector3.zero;
        openedBoostImg.SetActive(true);
    }

    /// <summary>
    /// t grows by unscaled deltaTime times speed, so speed 2 finishes in about half a real second.
    /// </summary>
    private IEnumerator _lerpPosition(Transform obj, Vector3 start, Vector3 final, float speed)
    {
        float t = 0.0f;
        while (t < 1)
        {
            t += Time.unscaledDeltaTime * speed;
            obj.position = Vector2.Lerp(start, final, t);
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
    }


    private void lerpPosition(Transform obj, Vector3 start, Vector3 final, float speed)
    {
        StartCoroutine(_lerpPosition(obj, start, final, speed));
    }

    /// <summary>
    /// Same presentation as _openBoost plus finallyC, used from the start panel. It hides the
    /// panel, grants one use of the boost, and finally sets timeScale to 1, which resumes a game
    /// that the start panel left frozen.
    /// </summary>
    private IEnumerator _addRandomBoost(int localBoost)
    {
        openedText.SetActive(false);
        startPanel.SetActive(false);
        openedBoostPanel.gameObject.SetActive(true);

        var sp = openedBoostImg.GetComponent<Image>();
        sp.sprite = shadowController.getImgBoost(localBoost).sprite;
        sp.SetNativeSize();
        openedBoostImg.transform.localScale = new Vector3(2, 2, 2);
        openedBoostImg.transform.position = Vector3.zero;
        openedBoostImg.SetActive(true);

        yield return new WaitForSecondsRealtime(2f);
        var tr = openedBoostImg.transform;
        float t = 0.0f;
        // Vector2.Lerp drops z, so the image ends in the z = 0 plane. The speed factor 3 makes the
        // move take about a third of a real second.
        Vector3 stPos = tr.position +  Vector3.right;
        Vector3 finPos = boosts[localBoost].transform.GetChild(1).position;
        Vector3 stScale = tr.localScale;
        while (t < 1)
        {
            t += Time.unscaledDeltaTime * 3;
            tr.localScale = Vector2.Lerp(stScale, Vector2.one, t);
            tr.position = Vector2.Lerp(stPos, finPos, t);
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
        openedBoostImg.SetActive(false);

        t = 0;
        tr = openedBoostPanel.transform;
        while (t < 1)
        {
            t += Time.unscaledDeltaTime * 3;
            tr.localScale = Vector2.Lerp(Vector2.one, Vector2.zero, t);
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
        dataController.addBoostWithoutPrice(localBoost);
        openedBoostPanel.SetActive(false);
        tr.localScale = Vector2.one;
        Time.timeScale = 1;
        openedText.SetActive(true);
        yield return null;
    }

    public void addRandomBoost(int i)
    {
        StartCoroutine(_addRandomBoost(i));
    }

    /// <summary>
    /// Waits 3 real seconds on the unlock panel. The image then shrinks to scale 1 while flying
    /// from one unit right of its spot to the boost button's child 1, the button is shown, and the
    /// panel shrinks away. The panel's scale is reset for the next use.
    /// </summary>
    private IEnumerator finallyC(int localBoost)
    {
        yield return new WaitForSecondsRealtime(3f);
        var tr = openedBoostImg.transform;
        float t = 0.0f;
        Vector3 stPos = tr.position +  Vector3.right;
        Vector3 finPos = boosts[localBoost].transform.GetChild(1).position;
        Vector3 stScale = tr.localScale;
        while (t < 1)
        {
            t += Time.unscaledDeltaTime * 3;
            tr.localScale = Vector2.Lerp(stScale, Vector2.one, t);
            tr.position = Vector2.Lerp(stPos, finPos, t);
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
        openedBoostImg.SetActive(false);
        boosts[localBoost].SetActive(true);

        t = 0;
        tr = openedBoostPanel.transform;
        while (t < 1)
        {
            t += Time.unscaledDeltaTime * 3;
            tr.localScale = Vector2.Lerp(Vector2.one, Vector2.zero, t);
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
        openedBoostPanel.SetActive(false);
        tr.localScale = Vector2.one;
        yield return null;
    }

    /// <summary>
    /// A zero duration drives the fill to 0 on the next Update, which lets ifWin end the level.
    /// Enemies still parented to the generator keep win() waiting.
    /// </summary>
    public void toFinishLevel()
    {
        gameTimerCurrentValue = 0;
        enemyGeneration.gameObject.SetActive(false);
    }

    /// <summary>
    /// Victory needs an empty bar, no pause, no open zaglot circle and no zaglot in progress. The
    /// player must also be active with x scale of at least 0.35. winFlag stays false on a miss, so
    /// the check repeats next frame.
    /// </summary>
    private void ifWin()
    {
        if (winFlag == false && timerBar.fillAmount < 0.01f && isPause == false && zaglotCircleButton.gameObject.activeInHierarchy == false && player.isZaglotActiveNow == false)
        {
            if (player.gameObject.activeInHierarchy == false || player.isZaglotActiveNow == true || player.transform.localScale.x < 0.35f)
                return;
            StartCoroutine(win());
        }
    }
    #endregion

    private bool dieFlag;

    #region Функции выигршыша и проигрыша
    /// <summary>
    /// The heart is charged here and isNeedDecreaseHeart is cleared, so a following retry or map
    /// load does not charge again. Regular levels offer the health button; the health tutorial runs
    /// on every level-0 death and elsewhere only while isHealthTutor is still 0.
    /// </summary>
    private IEnumerator die()
    {
        dieFlag = true;
        yield return new WaitForSeconds(timeAfterFinish);
        SoundManager.instance.turnMusic(false);
        SoundManager.instance.PlaySingle(soundUI.lose);
        Saver.isNeedDecreaseHeart = false;
        Saver.decHearts();

        // Change buttons view
        swapPlayNextButtonsDie();
        if(!Saver.isBoss)
        {
            swapHealthButton(true);
            if(Saver.currentLevel == 0)
            {
                healthTutor();
            }
            else if(Saver.isHealthTutor == 0)
            {
                healthTutor();
            }
            

            AppFlyerManager.FailLevelEvent();
        }
        else
        {
            dieAnim.SetActive(true);
            AppFlyerManager.FailBossEvent();
        }
        swapPause();
        Saver.repeatedDie++;
        Saver.repeatedWin = 0;
    }

    /// <summary>
    /// Counts the showing and opens the overlay. A click on health button 4 hides the overlay
    /// again.
    /// </summary>
    private void healthTutor()
    {
        Saver.isHealthTutor++;
        healthtutorPlace.SetActive(true);
        healthTutorObjs.SetActive(true);
        playNextButtons[4].onClick.AddListener(()=>
        {
            healthtutorPlace.SetActive(false);
            healthTutorObjs.SetActive(false);
        });
        descriptionPanel.addOther("Medkit_3");
    }

    /// <summary>
    /// An inactive player means death. health() clears dieFlag so a later death is detected again.
    /// </summary>
    private void ifDie()
    {
        if (dieFlag == false && player.gameObject.activeInHierarchy == false)
        {
            StartCoroutine(die());
        }
    }
    #endregion

    #region Zaglot
    /// <summary>
    /// Taps still needed to finish the current zaglot.
    /// </summary>
    private int zaglotCurrentCount;
    private float increaseDelta;
    private Coroutine curCoroutine;

    public int zaglotCountTap { get; set; }
    public float zaglotTime { get; set; }
    public float zaglotDecrease { get; set;}

    /// <summary>
    /// Each zaglot is shorter than the last, never below Saver.zaglotMinTime and never longer than
    /// before. For example, 3 s with decrease 0.2 and minimum 1.5 gives 2.8, then 2.6, and
    /// eventually stays at 1.5. The countdown uses scaled waits. If the zaglot is still running at
    /// zero, it ends badly.
    /// </summary>
    private IEnumerator incCircle(Text text)
    {
        zaglotTime = Mathf.Clamp(zaglotTime - zaglotDecrease, Saver.zaglotMinTime, zaglotTime);
        float counter = zaglotTime;
        while (counter > 0)
        {
            text.text = System.Math.Round(counter, 1).ToString();
            var t = Time.deltaTime;
            counter -= t;
            yield return new WaitForSeconds(t);
        }

        yield return new WaitForSeconds(0.1f);
        player.spendEnergeJump = Saver.playerSpendEnergeJump;
        if(player.isZaglotActiveNow)
        {
            SoundManager.instance.PlaySingle(player.sounds.zaglotDie);
            player.zaglotSadEnd();
        }
    }
    #endregion
    /// <summary>
    /// With zaglotCountTap 5, each of the first four taps adds 0.2 to the circle scale and lowers
    /// the count from 5 to 1. The fifth tap stops the countdown, hides the circle and timer, and
    /// ends the zaglot successfully.
    /// </summary>
    public void zaglotCountInc()
    {
        if (zaglotCurrentCount > 1)
        {
            circle.transform.localScale += new Vector3(increaseDelta, increaseDelta, 0);
            --zaglotCurrentCount;
        }
        else
        {
            StopCoroutine(curCoroutine);
            SoundManager.instance.PlaySingle(player.sounds.zaglotOut);
            player.spendEnergeJump = Saver.playerSpendEnergeJump;

            zaglotTimer.gameObject.SetActive(false);
            zaglotCircleButton.gameObject.SetActive(false);
            player.zaglotGoodEnd();
        }
    }

    /// <summary>
    /// Resets the tap count and circle at the player's position and starts the countdown. It also
    /// runs the zaglot tutorial for the first two zaglots, unless another tutorial is active, and
    /// resets the awesome cooldown so no awesome shows right away.
    /// </summary>
    public void zaglotStart()
    {
        zaglotCurrentCount = zaglotCountTap;
        zaglotCircleButton.transform.position = player.transform.position;
        circle.transform.localScale = Vector3.zero;
        increaseDelta = 1.0f / zaglotCountTap;
        zaglotTimer.gameObject.SetActive(true);
        curCoroutine = StartCoroutine(incCircle(zaglotTimer));
        zaglotCircleButton.gameObject.SetActive(true);

        //tutor
        if(Saver.isTutorEnd < 2 && !isTutorActive)
        {
            isTutorActive = true;
            StartCoroutine(zaglotTutor());
            Saver.isTutorEnd++;
        }
        awesomeUpdateCooldown();
    }

    /// <summary>
    /// Hides the zaglot circle and its timer.
    /// </summary>
    public void zaglotBreakPlayerDie()
    {
        zaglotCircleButton.gameObject.SetActive(false);
        zaglotTimer.gameObject.SetActive(false);
    }

    #region Health
    /// <summary>
    /// Revives the player and rearms the heart charge. Because die() left the game paused, the
    /// swapPause inside turnOnPause resumes play here.
    /// </summary>
    public void health()
    {
        Saver.isNeedDecreaseHeart = true;
        player.gameObject.SetActive(true);
        dieFlag = false;
        Saver.incHearts();
        player.respawnWorm();
        swapPlayNextButtons(false);
        swapHealthButton(false);
        healthPanel.SetActive(false);
        turnOnPause();
    }
    #endregion

    #region Popup
    public void setSettingState(int i, bool value)
    {
        offImges[i].SetActive(value);
    }
    /// <summary>
    /// Flips the stored setting, mirrors the icon and plays the toggle sound.
    /// </summary>
    public void swapSettingState(int i)
    {
        var value = !Saver.getSettings(i);
        Saver.setSettings(i,  value);
        offImges[i].SetActive(value);
            SoundManager.instance.PlaySingle(SoundManager.instance.clips.turnSettings);
    }
    /// <summary>
    /// The popup and its shadow flip independently, so they stay in step only if they start in the
    /// same state.
    /// </summary>
    public void swapPopup()
    {
        popup0.SetActive(!popup0.activeSelf);
        popupShadow.SetActive(!popupShadow.activeSelf);
    }

    public void swapHealthPanel()
    {
        healthPanel.SetActive(!healthPanel.activeSelf);
    }

    /// <summary>
    /// Spends one health item to refill hearts, or opens the popup when none are left.
    /// </summary>
    public void useHealth()
    {
        if(Saver.health > 0)
        {
            Saver.health--;
            Saver.fullHearts();
            healthPanel.SetActive(false);
        }
        else
        {
            swapPopup();
        }
    }
        #endregion

        #region x2moneyfunc

    /// <summary>
    /// Disables the x2 button first so the reward is granted once. The label scrambles to double
    /// the amount over 1 real second. Then up to 10 coins fly, and Saver.money gains moneyAtLevel;
    /// for example 25 shows 50, sends 10 coins and adds 25.
    /// </summary>
    private void x2()
    {
        playNextButtons[2].interactable = false;
        Sequence s = DOTween.Sequence();
        s.SetUpdate(true);
        s.Append(moneyAtLevelText.DOText((moneyAtLevel * 2).ToString(), 1, true, ScrambleMode.Numerals));
        s.AppendCallback(() =>
        {
            StartCoroutine(showAddBoost(Mathf.Clamp(moneyAtLevel, 1, 10), money, startX2Position.position, moneyPosition.position,
                showBoostSettingsMain, () =>
                {
                    Saver.money += moneyAtLevel;
                }));
            StartCoroutine(moneySound(5, 0.2f));
        });
    }

    /// <summary>
    /// With nothing earned there is nothing to double, so it logs and returns.
    /// </summary>
    public void x2Money()
    {
        if (moneyAtLevel == 0)
        {
            Debug.LogError("moneyAtLevel == 0");
            return;
        }
        x2();
    }
    #endregion

    #region Other
    /// <summary>
    /// A zaglot start sets this cooldown, and the next showAwesome spends it by waiting instead of
    /// showing.
    /// </summary>
    private const float _awesomeConstCooldown = 1.5f;
    public void awesomeUpdateCooldown()
    {
        awesomeCurrentCooldown = _awesomeConstCooldown;
    }

    /// <summary>
    /// _awesomeFlag keeps a second call from overlapping one already running.
    /// </summary>
    public void showAwesome()
    {
        if(!_awesomeFlag)
            StartCoroutine(_showAwesome());
    }

    /// <summary>
    /// If a cooldown is pending, this waits it out in real time, clears it, and shows nothing. It
    /// also skips while the player is in the travm state, in a zaglot or tagged "carryed".
    /// Otherwise it shows one of terms 1 to 4 beside the player and clears the flag after 1.75 s of
    /// scaled time.
    /// </summary>
    private IEnumerator _showAwesome()
    {
        _awesomeFlag = true;
        if(awesomeCurrentCooldown > 0.1f)
        {
            Debug.Log("awesomeCurrentCooldown");
            yield return new WaitForSecondsRealtime(awesomeCurrentCooldown);
            _awesomeFlag = false;
            awesomeCurrentCooldown = 0;
            yield break;
        }
        if(player.isTravmNow() || player.isZaglotActiveNow || player.tag == "carryed")
        {
            _awesomeFlag = false;
            yield break;
        }

        awesome.text = I2.Loc.LocalizationManager.GetTermTranslation("Common/lb_awesome" + UnityEngine.Random.Range(1, 5).ToString());
        Sequence s = DOTween.Sequence();
        s.AppendCallback(() => {awesome.gameObject.transform.position = player.transform.position + Vector3.right; awesome.gameObject.SetActive(true);});
        s.Append(awesome.DOFade(1f, 0.5f));
        s.Append(awesome.DOFade(0f, 0.5f));
        s.AppendInterval(0.75f);
        s.AppendCallback(() => 
        {
            _awesomeFlag = false;
            awesome.gameObject.SetActive(false);
            awesomeCurrentCooldown = 0;
        });
        yield return null;
    }

    /// <summary>
    /// Boost durations in seconds; net, cage and steroid are fixed in Awake, and pepper comes from
    /// Saver.
    /// </summary>
    public float fishNetTime { get; set; }
    public float godModeTime { get; set; }
    public float steroidTime { get; set; }
    public float heinzTime { get; set; }
    /// <summary>
    /// Multiplier that startHeinz applies to the player's energyInc.
    /// </summary>
    public int heinzK { get; set; }
    public float maxFishSpeed { get; set; }
    public float shockTime { get; set; }
    public float shockIncrease { get; set; }
    /// <summary>
    /// Remaining cooldown set by awesomeUpdateCooldown and spent by _showAwesome.
    /// </summary>
    private float awesomeCurrentCooldown;
    private bool _awesomeFlag;
    [SerializeField]
    private Text awesome;
    private RectTransform fishBarTransform;
    #endregion
}
