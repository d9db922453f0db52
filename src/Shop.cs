/*
 * Shop screen with three tabbed scroll views: only one is visible, and its tab button gets the on
 * sprite. Popups are drawn over a shadow. Awake opens the first tab and calls
 * DataController._setItemColorState(i, false) for each of the four boosts whose progress is -1.
 * Start runs the one-time tutorial when the menu arrived with activeMenuCanvas 666 and it has not
 * yet run, then resets activeMenuCanvas to 0. The tutorial waits for the shop canvas, grants the
 * first upgrade price, and after a tap points to the map button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Kutil;
using UnityEngine.EventSystems;
using ArabicSupport;
using UnityEngine.Advertisements;

public class Shop : MonoBehaviour {
    [SerializeField] Canvas canvasPrev;
    [SerializeField] Canvas canvasShop;

    [SerializeField] GameObject[] scrolls;

    [SerializeField] GameObject[] popups;
    [SerializeField] GameObject shadow;

    [SerializeField] Image[] buttons;

    [SerializeField] Sprite[] spritesOn;
    [SerializeField] Sprite[] spritesOff;

    //просто обращение
    [SerializeField] Menu menu;

    private GameObject activeState;
    private GameObject activePopup;

    private DataController dataController;

    #region tutor

    [SerializeField] GameObject tutor;
    [SerializeField] GameObject place;

    [SerializeField] GameObject gray;
    [SerializeField] GameObject toMapButton;

    [SerializeField] GameObject upgradeText;
    [SerializeField] GameObject toMapText;
    #endregion

    void Awake() {
        scrolls[0].SetActive(true);
        scrolls[1].SetActive(false);
        scrolls[2].SetActive(false);

        activeState = scrolls[0];

        dataController = gameObject.GetComponent<DataController>();

        for(int i = 0;i < 4; i ++) {
            if (Saver.boostProgressIntValue(i) == -1) {
                dataController._setItemColorState(i, false);
            }
        }
    }


    private void Start() {
        // Marking isShopTutor as -1 before starting means the tutorial never repeats, even if it
        // is left midway.
        if (Saver.activeMenuCanvas == 666 && Saver.isShopTutor == 0) {
            Saver.isShopTutor = -1;
            startShopTutor();
        }

        Saver.activeMenuCanvas = 0;

        setButtonOnState(0);
    }

    public void closePopup() {
        // Only the most recently opened popup is tracked, so this closes that one together with
        // the shadow.
        activePopup.SetActive(false);
        shadow.SetActive(false);
    }
    public void onPopup(int i) {
        activePopup = popups[i];
        shadow.SetActive(true);
        activePopup.SetActive(true);
    }

    public void onViev(int i) {
        activeState.SetActive(false);
        scrolls[i].SetActive(true);
        activeState = scrolls[i];

        setButtonOnState(i);
    }

    private void canvasSwap(bool turn = true) {
        canvasShop.gameObject.SetActive(!turn);
        canvasPrev.gameObject.SetActive(turn);

        // OpenShopEvent fires only when the shop is being shown.
        if (!turn)
            AppFlyerManager.OpenShopEvent();
    }

    public void homeButton() {
        canvasSwap(true);
    }

    //когда переключились с режима буста на режим карты
    public void mapButton() {
        AsyncLoad.instance.LoadButton(1);
    }

    #region tutorial

    public void startShopTutor() {
        StartCoroutine(shopTutor());
    }

    IEnumerator shopTutor() {
        // Polls every frame until the shop canvas becomes active.
        yield return new WaitWhile(() => {
            return !canvasShop.gameObject.activeSelf;
        });

        int moneyPlus = 0;
        try {
            // Indexed by the current progress of boost 0 in column 0; if the lookup throws, for
            // example on a progress of -1, the grant stays 0.
            moneyPlus = Saver.boostLevelUpPriceMatrix[Saver.boostProgressIntValue(0), 0];
        } catch (System.Exception) {
        }
        Debug.Log("add money: " + moneyPlus.ToString());
        Saver.money += moneyPlus;


        canvasSwap(false);


        tutor.SetActive(true);
        place.SetActive(true);

        upgradeText.SetActive(true);
        gray.SetActive(true);

        int tapFlag = 0;
        Button button = gray.GetComponent<Button>();
        // The first tap on the gray overlay ends the wait below.
        button.onClick.AddListener(() => {
            tapFlag++;
        });

        yield return new WaitWhile(() => {
            return tapFlag == 0;
        });


        toActiveDaily();

        upgradeText.SetActive(false);
        gray.SetActive(false);
        toMapButton.SetActive(true);
        toMapText.SetActive(true);
    }


    void toActiveDaily() {
        Saver.isDailyActive = true;
    }

    #endregion


    /// <summary>
    /// Resets all three tab buttons to off, then lights only ind, which must be 0 to 2.
    /// </summary>
    void setButtonOnState(int ind) {
        for (int i = 0; i < 3; i++) {
            buttons[i].sprite = spritesOff[i];
        }

        buttons[ind].sprite = spritesOn[ind];
    }
}
