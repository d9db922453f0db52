/*
 * Locks and unlocks five boost buttons, indices 0 to 4. A locked button has its icon and circle
 * greyed and its click listener turned off, or for button 0 its pointer-down trigger removed. All
 * lock while a boost, injury or swallow flag is set, mostly by Player, and unlocking skips boosts
 * whose Saver count is 0. Setting an isXEmpty flag to true locks just that button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ShadowController : MonoBehaviour {

    /// <summary>
    /// button and imgBoost need five entries; imgCircle needs only four, because index 4 never
    /// reads it.
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.Button[] button;

    [SerializeField]
    private UnityEngine.UI.Image[] imgCircle;

    [SerializeField]
    private UnityEngine.UI.Image[] imgBoost;

    public UnityEngine.UI.Image getImgBoost(int i) {
        return imgBoost[i];
    }

    [SerializeField]
    private UIManagerScript UIManager;

    [SerializeField]
    private DataController dataController;

    /// <summary>
    /// A 40% grey set in Awake; it must exist before any button is locked.
    /// </summary>
    private Color blockColor;
    /// <summary>
    /// Pointer-down entry for button 0 that calls dataController.useBabah; built once in Awake and
    /// added again on each unlock.
    /// </summary>
    private UnityEngine.EventSystems.EventTrigger.Entry entry;

    private bool _isBabahEmpty = false;
    /// <summary>
    /// Setting it to false unlocks nothing; only unBlockAll or plusOneShodowUnblock unlock.
    /// </summary>
    public bool isBabahEmpty {
        get { return _isBabahEmpty; }
        set {
            _isBabahEmpty = value;
            if (value) {
                blockOneButton(0);
            }
        }
    }
    private bool _isSteroidEmpty = false;
    public bool isSteroidEmpty {
        get { return _isSteroidEmpty; }
        set {
            _isSteroidEmpty = value;
            if (value) {
                blockOneButton(1);
            }
        }
    }
    private bool _isGodModeEmpty = false;
    public bool isGodModeEmpty {
        get { return _isGodModeEmpty; }
        set {
            _isGodModeEmpty = value;
            if (value) {
                blockOneButton(2);
            }
        }
    }
    private bool _isNetEmpty = false;
    public bool isNetEmpty {
        get { return _isNetEmpty; }
        set {
            _isNetEmpty = value;
            if (value) {
                blockOneButton(3);
            }
        }
    }
    private bool _isHeinzEmpty = false;
    public bool isHeinzEmpty {
        get { return _isHeinzEmpty; }
        set {
            _isHeinzEmpty = value;
            if (value) {
                blockOneButton(4);
            }
        }
    }
    private bool _isBoostActiveNow = false;
    public bool isBoostActiveNow {
        get { return _isBoostActiveNow; }
        set {
            _isBoostActiveNow = value;
            blockOrUnblockAll();
        }
    }
    private bool _isTravmNow = false;
    public bool isTravmNow {
        get { return _isTravmNow; }
        set {
            _isTravmNow = value;
            blockOrUnblockAll();
        }
    }
    private bool _isZaglotActiveNow = false;
    public bool isZaglotActiveNow {
        get { return _isZaglotActiveNow; }
        set {
            _isZaglotActiveNow = value;
            blockOrUnblockAll();
        }
    }


    /// <summary>
    /// Any one of the three flags locks every button.
    /// </summary>
    public void blockOrUnblockAll() {
        if (isBoostActiveNow || isTravmNow || isZaglotActiveNow) {
            blockAll();
        } else {
            unBlockAll();
        }
    }

    /// <summary>
    /// A newly gained boost is enabled at once unless a boost, injury or swallow is running.
    /// </summary>
    public void plusOneShodowUnblock(int i) {
        if (!isBoostActiveNow && !isTravmNow && !isZaglotActiveNow) {
            unblockOneButton(i);
        }
    }



    /// <summary>
    /// Turns the first persistent onClick listener back on as runtime-only. Button 0 uses its
    /// EventTrigger instead, and the empty-list check stops the entry being added twice, which
    /// would call useBabah twice per press.
    /// </summary>
    public void unblockOneButton(int i) {
        if (i != 0) {
            button[i].onClick.SetPersistentListenerState(0, UnityEventCallState.RuntimeOnly);
        } else {
            EventTrigger trigger = button[i].gameObject.GetComponent<EventTrigger>();
            if (trigger.triggers.Count == 0) {
                trigger.triggers.Add(entry);
            }
        }
        imgBoost[i].color = Color.white;
        if (i < 4) {
            imgCircle[i].color = Color.white;
        }
    }

    private void unBlockAll() {
        // Only Saver counts decide here; the isXEmpty flags are not consulted.
        for (int i = 0; i < 5; i++) {
            if (Saver.getBoostCount(i) == 0) continue;
            unblockOneButton(i);
        }
    }

    /// <summary>
    /// Off keeps the persistent listener registered so unblockOneButton can restore it; clearing
    /// button 0's triggers also removes any entry not created in this class.
    /// </summary>
    private void blockOneButton(int i) {
        if (i != 0) {
            button[i].onClick.SetPersistentListenerState(0, UnityEventCallState.Off);
        } else {
            EventTrigger trigger = button[i].gameObject.GetComponent<EventTrigger>();
            trigger.triggers.Clear();
        }
        imgBoost[i].color = blockColor;
        if (i < 4) {
            imgCircle[i].color = blockColor;
        }
    }

    public void blockAll() {
        for (int i = 0; i < 5; i++) {
            blockOneButton(i);
        }
    }

    void Awake() {
        blockColor = new Color(0.4f, 0.4f, 0.4f, 1);
        createBabahDelegate();
    }

    void createBabahDelegate() {
        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener(
          (data) => { dataController.useBabah(); }
         );
    }
}
