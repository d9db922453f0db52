/*
 * Shows a rate-the-app button once Saver.progressCount reaches 3 and the app is not yet rated. A
 * tap opens the store page and runs a timed reward: after 0.5 s it closes the panel and hides the
 * button, and after another 1 s it marks the app as rated and adds 500 money.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Mark5 : MonoBehaviour
{

    [SerializeField]
    private GameObject button;
    [SerializeField]
    private GameObject panel;

    private const int countReward = 500;

    private void Awake()
    {
        button.SetActive(!Saver.isRated && Saver.progressCount >= 3);
    }

    public void open()
    {
        panel.SetActive(true);
    }

    public void close()
    {
        panel.SetActive(false);
        // This check ignores progressCount, so closing the panel shows the button again whenever
        // the app is unrated.
        button.SetActive(!Saver.isRated);
    }

    public void toRate()
    {
        // Opens the Android market page for this app's own identifier.
        Application.OpenURL("market://details?id=" + Application.identifier);
        if (!Saver.isRated)
        {
            // A second tap before the reward is given restarts it instead of adding another.
            StopCoroutine("reward");
            StartCoroutine("reward");
        }
    }

    IEnumerator reward()
    {
        // WaitForSeconds uses scaled time, so the reward does not advance while Time.timeScale is
        // 0.
        yield return new WaitForSeconds(0.5f);
        close();
        // Hidden again after close because close shows it while isRated is still false.
        button.SetActive(false);
        yield return new WaitForSeconds(1f);
        Saver.isRated = true;
        Saver.money += countReward;
    }

}
