/*
 * Settings screen. Awake sets each of the four toggle icons from Saver and loads both volume
 * sliders from saved values. A toggle flips its saved flag, shows or hides its off icon and plays
 * a click; slider changes are saved and mirrored into their icon's fill. homeButton hides settings
 * and shows the previous canvas.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Settings : MonoBehaviour {
    [SerializeField] Canvas canvasPrev;
    [SerializeField] Canvas canvasSettings;

    [SerializeField] GameObject[] offImges;

    [SerializeField] Slider soundVolume;
    [SerializeField] Slider musicVolume;

    [SerializeField] Image soundImage;
    [SerializeField] Image musicImage;

    #region canvases

    /// <summary>
    /// true shows the previous canvas and hides settings; false does the reverse.
    /// </summary>
    private void canvasSwap(bool turn = true) {
        canvasSettings.gameObject.SetActive(!turn);
        canvasPrev.gameObject.SetActive(turn);
    }

    public void homeButton() {
        canvasSwap(true);
    }

    #endregion  

    #region settings

    public void setSettingState(int i, bool value) {
        offImges[i].SetActive(value);
    }

    public void swapSettingState(int i) {
        // The icon always matches the saved flag, so a true setting leaves the off icon visible.
        bool value = !Saver.getSettings(i);

        Saver.setSettings(i, value);
        offImges[i].SetActive(value);
        SoundManager.instance.PlaySingle(SoundManager.instance.clips.turnSettings);
    }

    #region language
    public void swapLanguage(string lang) {
        I2.Loc.LocalizationManager.CurrentLanguage = lang;
    }


    #endregion

    #region сохранение стейтов настроек

    private void downloadSliders() {
        musicVolume.value = Saver.musicVolume;
        soundVolume.value = Saver.effectVolume;
    }

    void Awake() {
        for (int i = 0;i<4;i++) {
            setSettingState(i, Saver.getSettings(i));
        }

        downloadSliders();
    }

    /// <summary>
    /// Only the exact strings "music" and "sound" take effect; any other value changes nothing.
    /// </summary>
    public void sliderChange(string type) {
        if (type == "music") {
            Saver.musicVolume = musicVolume.value;
            musicImage.fillAmount = musicVolume.value;
        }

        if (type == "sound") {
            Saver.effectVolume = soundVolume.value;
            soundImage.fillAmount = soundVolume.value;
        }
    }

    #endregion
    #endregion


}
