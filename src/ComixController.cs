/*
 * Start increments Saver.mapOpenCount until it reaches 2. The following Start waits two seconds of
 * scaled time, resets the count and shows a comic. A prefab from Resources/ComixImage, chosen by
 * bosses killed, is instantiated under the panel's first child and given a random localized
 * caption, and the panel's DOTween animation restarts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class ComixController : MonoBehaviour
{
    private const int delay = 2; //задержка перед доставанием комикса (если в момент входа на новый уровень)
    [SerializeField]
    Text text;
    [SerializeField]
    Image image;
    [SerializeField]
    GameObject panel;
    const string path = "ComixImage/";

    //обновлнное решение через префаб
    void setRandomImage(int random)
    {
        GameObject prefab = Resources.Load(path + random) as GameObject;
        Instantiate(prefab, panel.transform.GetChild(0));
    }

    public void debugTest()
    {
        Transform par = panel.transform.GetChild(0);
        int count = par.childCount;
        // Children are removed from index 1 up, keeping the first. Destroy takes effect at the end
        // of the frame, so the indices stay valid during the loop.
        for (int i = 1; i < count; i++)
        {
            Destroy(par.GetChild(i).gameObject);
        }
        panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(716f, 0f);

        panel.SetActive(false);

        show();
    }

    void show()
    {
        int random = getRandom();

        if (random == -1)
        {
            return;
        }

        setRandomImage(random);

        text.text = LocalizationManager.GetTermTranslation("Common/lb_komix_" + UnityEngine.Random.Range(0, 26));

        panel.SetActive(true);
        panel.GetComponent<DG.Tweening.DOTweenAnimation>().DORestart(false);
    }

    public void close()
    {
        panel.SetActive(false);
    }

    /// <summary>
    /// The range of comics narrows as more bosses are killed: up to 1 kill gives 0–4, up to 6 gives
    /// 1–4, up to 13 gives 2–4, and 14 gives 3–4. At 15 or more it returns -1, and show displays
    /// nothing.
    /// </summary>
    int getRandom()
    {
        int countKilled = Saver.bossCountKilled;
        if (countKilled <= 1)
        {
            return UnityEngine.Random.Range(0, 5);
        }
        else if (countKilled <= 6)
        {
            return UnityEngine.Random.Range(1, 5);
        }
        else if (countKilled <= 13)
        {
            return UnityEngine.Random.Range(2, 5);
        }
        else if (countKilled <= 14)
        {
            return UnityEngine.Random.Range(3, 5);
        }
        else if(countKilled < 15)
        {
            return 4;
        }

        return -1;
    }

    void Start()
    {
        if (Saver.mapOpenCount >= 2)
        {
            StartCoroutine(show(delay));
        }
        else
        {
            Saver.mapOpenCount++;
        }
    }

    IEnumerator show(int d)
    {
        yield return new WaitForSeconds(d);
        Saver.mapOpenCount = 0;
        show();
    }
}
