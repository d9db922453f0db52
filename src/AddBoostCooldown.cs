/*
 * Drives a boost button's cooldown from the shared Saver.lastTimeCooldown timestamp. Start
 * launches addCooldown, which compares now with that timestamp once a second. During the cooldown
 * it disables the button, shows the remaining time and swaps the two object groups; afterwards it
 * re-enables the button and hides the timer. useWithCooldown restarts the cooldown by rewriting
 * the timestamp, and the loop picks that up on its next tick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AddBoostCooldown : MonoBehaviour
{
    [SerializeField] private Button button;

    [SerializeField] private Text timer;

    [SerializeField] private GameObject[] disableObjects;

    [SerializeField] private GameObject[] enableObjects;

    [SerializeField] private int cooldawnSecond = 10;

    private void Start()
    {
        StartCoroutine(addCooldown());
    }

    /// <summary>
    /// true activates enableObjects and deactivates disableObjects; false does the reverse.
    /// </summary>
    private void setState(bool state)
    {
        for (int i = 0; i < enableObjects.Length; i++)
        {
            enableObjects[i].SetActive(state);
        }
        for (int i = 0; i < disableObjects.Length; i++)
        {
            disableObjects[i].SetActive(!state);
        }
    }

    private void setEnableState()
    {
        setState(true);
    }

    private void setDisableState()
    {
        setState(false);
    }

    private IEnumerator setDisableStateWithDelay(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        // A cooldown started during the delay keeps its view.
        if ((DateTime.Now - Saver.lastTimeCooldown).TotalSeconds >= cooldawnSecond)
            setDisableState();
    }

    private IEnumerator addCooldown()
    {
        while (true)
        {
            TimeSpan t = DateTime.Now - Saver.lastTimeCooldown;
            if (t.TotalSeconds < cooldawnSecond)
            {
                button.enabled = false;
                setEnableState();
                timer.enabled = true;
                // Remaining time is the full cooldown minus the elapsed span: with cooldawnSecond
                // 10 and 3.4 s elapsed, newtime is 6.6 s and the text reads "0:6".
                TimeSpan newtime = new TimeSpan(0, 0, cooldawnSecond) - t;

                timer.text = Mathf.Clamp(newtime.Minutes, 0, 60).ToString() + ":" + Mathf.Clamp(newtime.Seconds, 0, 60);

            }
            else
            {
                button.enabled = true;
                // The groups switch back only two real-time seconds later, so the cooldown view
                // stays up briefly after the button is ready.
                StartCoroutine(setDisableStateWithDelay(2f));
                timer.enabled = false;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    public void useWithCooldown()
    {
        if ((DateTime.Now - Saver.lastTimeCooldown).TotalSeconds > cooldawnSecond)
        {
            Saver.lastTimeCooldown = DateTime.Now;
            Debug.Log("update cooldown was set up " + DateTime.Now);

        }
        else
        {
            Debug.Log("cooldown was NOT set up");
        }
    }

}
