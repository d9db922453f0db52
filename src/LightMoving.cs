/*
 * Runs one endless cycle per light. Each cycle waits, moves the light to a random x inside the
 * camera view and starts a sideways drift. It then fades the light's Image in, holds it, fades it
 * out and stops the drift. Every wait and step uses unscaled real time, so the effect keeps
 * running while Time.timeScale is 0. The lights, speeds and images arrays are indexed in parallel
 * by the same light index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LightMoving : MonoBehaviour
{

    [SerializeField]
    private GameObject[] lights;
    [SerializeField]
    private float[] speeds;
    [SerializeField]
    private float timeBetweenEclipseMin, timeBetweenEclipseMax;

    private float leftBorder;
    private float rightBorder;

    private Image[] images;

    private void Awake()
    {
        // World x of the left and right screen edges, used as the range for each light's new
        // position.
        leftBorder = Camera.main.ViewportToWorldPoint(new Vector2(0, 0)).x;
        rightBorder = Camera.main.ViewportToWorldPoint(new Vector2(1, 0)).x;

        // The images array has room for ten entries, so lights can hold at most ten; speeds must
        // be at least as long as lights.
        images = new Image[10];
        for (int i = 0; i < lights.Length; i++)
        {
            images[i] = lights[i].GetComponent<Image>();
        }

        for (int i = 0; i < lights.Length; i++)
        {
            StartCoroutine(lightMove(i));
        }
    }

    IEnumerator translateBack(int i)
    {
        // Random.Range with ints excludes the upper bound, so it returns 1 or 2, which gives an
        // even chance of drifting right or left.
        int direction = UnityEngine.Random.Range(1, 3) == 1 ? 1 : -1;
        while (true)
        {
            lights[i].transform.Translate(Vector3.right * direction * speeds[i] * Time.unscaledDeltaTime);
            // Waiting one unscaled frame's duration makes this roughly a per-frame step, so
            // speeds[i] is in world units per second.
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
    }

    IEnumerator lightMove(int i)
    {
        Color tempColor;
        while (true)
        {
            yield return new WaitForSecondsRealtime(Random.Range(1f, 2f));

            // Only x is randomized; y is kept and z is set to 0.
            lights[i].transform.position = new Vector3(Random.Range(leftBorder, rightBorder), lights[i].transform.position.y, 0);
            Coroutine moving = StartCoroutine(translateBack(i));

            while (true)
            {
                tempColor = images[i].color;

                if (tempColor.a >= 1)
                {
                    break;
                }

                // Alpha rises by 0.005 per step, so a fade from 0 to 1 takes about 200 steps.
                tempColor.a += 0.005f;
                images[i].color = tempColor;
                yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
            }

            yield return new WaitForSecondsRealtime(Random.Range(timeBetweenEclipseMin, timeBetweenEclipseMax));

            while (true)
            {
                tempColor = images[i].color;

                // The loop stops below 0.01 rather than at exactly 0, because repeated float
                // subtraction may never land on 0.
                if (tempColor.a < 0.01)
                {
                    break;
                }

                tempColor.a -= 0.005f;
                images[i].color = tempColor;
                yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
            }

            // Stopping the drift leaves the light where it is until the next cycle moves it.
            StopCoroutine(moving);
        }
    }

}
