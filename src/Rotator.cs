/*
 * Spins this object around its z axis at speed degrees per second whenever it is enabled. It uses
 * either physics steps with scaled time or real-time steps that ignore Time.timeScale, chosen by
 * isRealtime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rotator : MonoBehaviour
{
    private Transform curTransform;
    [SerializeField]
    private bool isRealtime;
    [SerializeField]
    private float speed = 3f;

    private void Awake()
    {
        curTransform = gameObject.transform;
    }

    private void OnEnable()
    {
        if (isRealtime)
        {
            StartCoroutine(ratateRealTime());
        }
        else
        {
            StartCoroutine(rotate());
        }
    }

    IEnumerator rotate()
    {
        while (true)
        {
            // Turns one fixed step's worth per physics update, so speed is in degrees per second
            // and pauses when timeScale is 0.
            curTransform.Rotate(new Vector3(0, 0, speed) * Time.fixedDeltaTime);
            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator ratateRealTime()
    {
        while (true)
        {
            curTransform.Rotate(new Vector3(0, 0, speed) * Time.fixedUnscaledDeltaTime);
            // Uses unscaled fixed step length for both the angle and the wait, so rotation
            // continues while the game is paused.
            yield return new WaitForSecondsRealtime(Time.fixedUnscaledDeltaTime);
        }
    }

}
