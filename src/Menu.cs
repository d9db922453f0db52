/*
 * Drives the main menu scene. Awake sets frame and loading settings, picks a default language
 * once, opens either the logo or the shop canvas depending on Saver.activeMenuCanvas, and shows
 * the saved score. Start keeps the menu music playing, takes one heart if that was flagged, and
 * calls AppFlyerManager.Init. Buttons switch canvases, load scenes through AsyncLoad, or wipe all
 * saves and reload.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Kutil;
using UnityEngine.EventSystems;
using ArabicSupport;
using UnityEngine.Advertisements;

public class Menu : MonoBehaviour {

    [SerializeField] private Canvas canvasLogo;
    [SerializeField] private Canvas canvasSettings;
    [SerializeField] private Canvas canvasShop;
    [SerializeField] private Text score;

    public GameObject dailyReward;

    #region scene functions

    public void loadScene(int i) {
        AsyncLoad.instance.LoadButton(i);
    }

    #endregion

    #region canvases

    /// <summary>
    /// Turns all three canvases off before enabling the requested one, so exactly one stays active;
    /// the swap sound plays only for the shop.
    /// </summary>
    private void swapCanvas(Canvas c) {
        
        canvasShop.gameObject.SetActive(false);
        canvasLogo.gameObject.SetActive(false);
        canvasSettings.gameObject.SetActive(false);
        c.gameObject.SetActive(true);
        if (c == canvasShop)
            SoundManager.instance.PlaySingle(SoundManager.instance.clips.swapList);
    }

    public void settingsButton() {
        swapCanvas(canvasSettings);
    }

    public void shopButton() {
        swapCanvas(canvasShop);
    }

    #endregion

    #region language

    void languageSwap(string lang) {
        LocalizationManager.CurrentLanguage = lang;
    }

    /// <summary>
    /// Only English and Russian are matched; any other system language falls back to English.
    /// </summary>
    private SystemLanguage setDefoldLanguage() {
        switch (Application.systemLanguage) {
            case SystemLanguage.English:
                languageSwap("English");
                return SystemLanguage.English;
            case SystemLanguage.Russian:
                languageSwap("Russian");
                return SystemLanguage.Russian;

            default:
                languageSwap("English");
                return SystemLanguage.English;
        }
    }


    #endregion

    private void Awake() {
        Application.backgroundLoadingPriority = ThreadPriority.Normal;
        Application.targetFrameRate = 300;

        // Runs only while no default language is stored, so detection happens once and later menu
        // loads keep the stored value.
        if (Saver.defoldLanguage == string.Empty)
            Saver.defoldLanguage = setDefoldLanguage().ToString();

        canvasLogo.gameObject.SetActive(true);
        canvasSettings.gameObject.SetActive(false);
        canvasShop.gameObject.SetActive(false);

        // A nonzero value opens the menu straight on the shop; Shop.Start resets it to 0 after
        // reading it.
        if (Saver.activeMenuCanvas != 0) {
            canvasLogo.gameObject.SetActive(false);
            canvasSettings.gameObject.SetActive(false);
            canvasShop.gameObject.SetActive(true);

        }
        else {
            canvasLogo.gameObject.SetActive(true);
            canvasSettings.gameObject.SetActive(false);
            canvasShop.gameObject.SetActive(false);
        }

        score.text = Saver.score.ToString();

        Time.timeScale = 1;
    }

    void Start() {
        SoundManager meneger = SoundManager.instance;
        if (meneger.musicSource.clip != meneger.defoldMenu)
            meneger.playMusic(meneger.defoldMenu);

        // Clearing the flag first means one flag costs exactly one heart.
        if (Saver.isNeedDecreaseHeart) {
            Saver.isNeedDecreaseHeart = false;
            Saver.decHearts();
        }

        AppFlyerManager.Init();
    }

    #region reload

    public void deleteAllSaves() {
        _deleteAllSaves();

        reload();
    }

    public static void _deleteAllSaves() {

        Saver.deleteAll();
        ItemInfo.deleteAll();
        MapPresent.deleteAll();

        // Written after the wipe, so the stored version matches the running build once saves are
        // reset.
        Saver.version = Application.version;
    }


    void reload() {
        UnityEngine.SceneManagement.SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    #endregion

    public void swapScore() {
        score.gameObject.SetActive(!score.gameObject.activeSelf);
    }

    public void dailyTest() {
        // GameObject.Find returns null if no active object has that name, and GetChild(0) needs at
        // least one child, so either case throws here.
        GameObject d = GameObject.Find("DailyRewardsLandscape").transform.GetChild(0).gameObject;
        d.SetActive(true);
    }
}
