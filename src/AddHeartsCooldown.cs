/*
 * Refills hearts over time while the player has less than one. A coroutine started in Start wakes
 * once per second of scaled time and shows the cooldown left in the timer text. Once the cooldown
 * since Saver.lastTimeStartGenHearts has passed, it grants one heart per full cooldown elapsed.
 * updateLastTime lets other code restart that clock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class AddHeartsCooldown : MonoBehaviour
{
    [SerializeField]
    Text timer;
    [SerializeField]
    GameObject[] disableObjects;
    [SerializeField]
    GameObject[] enableObjects;
    [SerializeField]
    int cooldawnSecond = 10;

    void Start()
    {
        StartCoroutine(addCooldown());
    }

    public static void updateLastTime()
    {
        Saver.lastTimeStartGenHearts = DateTime.Now;
    }

    IEnumerator addCooldown()
    {
        while (true)
        {         
            TimeSpan timeSpend = DateTime.Now - Saver.lastTimeStartGenHearts;

            if (Saver.hearts < 0.99)
            {
                for (int i = 0; i < enableObjects.Length; i++)
                {
                    enableObjects[i].SetActive(true);
                }

                if (timeSpend.TotalSeconds < cooldawnSecond)
                {
                    //отображаем кулдаун на сердце
                    timer.enabled = true;
                    TimeSpan leftTimeSpan = new TimeSpan(0, 0, cooldawnSecond) - timeSpend;
                    timer.text = Mathf.Clamp(leftTimeSpan.Minutes, 0, 60) + ":" + Mathf.Clamp(leftTimeSpan.Seconds, 0, 60);
                }
                else
                {
                    //если прошел кулдаун, то начисляем
                    Saver.lastTimeStartGenHearts = DateTime.Now;
                    // Math.Round is cast to int before dividing, so this is integer division. With
                    // cooldown 10 and 25.4 s elapsed, 25 / 10 grants 2 hearts. The timestamp was
                    // just reset to now, so the remaining 5 s do not carry over.
                    int count = (int)Math.Round(timeSpend.TotalSeconds) / cooldawnSecond;
                    for (int i = 0; i < count; i++)
                    {
                        Saver.incHearts();
                    }
                    Debug.Log("Hearts have just created: " + count);
                }
            }
            else
            {
                for (int i = 0; i < enableObjects.Length; i++)
                {
                    enableObjects[i].SetActive(false);
                }
            }


            yield return new WaitForSeconds(1f);
        }
    }
}
