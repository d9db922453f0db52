/*
 * Slides the left, right and down pieces together, each by its own width or height, over about
 * 1/speed seconds. With isInside true they move inward: left moves right, right moves left, and
 * down moves up. Otherwise they move outward. Targets are relative to the current positions, so
 * two calls in the same direction keep moving the pieces further. The caller must run move as a
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaveMover2 : MonoBehaviour
{
    [SerializeField] private RectTransform right;
    [SerializeField] private RectTransform left;
    [SerializeField] private RectTransform down;
    [SerializeField] private float speed = 1;


    // Move wave to one part (part is child of moveObj, parts are images) if isInside value is true move wave to left and right sides else to up and down sides
    public IEnumerator move(bool isInside = true)
    {
        float t = 0;
        Vector2 startPositionLeft = left.anchoredPosition;
        Vector2 finalPositionLeft = startPositionLeft;
        Vector2 startPositionRight = right.anchoredPosition;
        Vector2 finalPositionRight = startPositionRight;
        Vector2 startPositionDown = down.anchoredPosition;
        Vector2 finalPositionDown = startPositionDown;
        if (isInside)
        {
            // Only the inward move activates the object, so the pieces are visible as they enter;
            // the outward move leaves it active.
            gameObject.SetActive(true);
            finalPositionLeft.x += left.rect.width;
            finalPositionRight.x -= right.rect.width;
            finalPositionDown.y += down.rect.height;
        }
        else
        {
            finalPositionLeft.x -= left.rect.width;
            finalPositionRight.x += right.rect.width;
            finalPositionDown.y -= down.rect.height;
        }
        while (t < 1)
        {
            // Unscaled time keeps the slide going when timeScale is 0.
            t += speed * Time.unscaledDeltaTime;
            left.anchoredPosition = Vector2.Lerp(startPositionLeft, finalPositionLeft, t);
            right.anchoredPosition = Vector2.Lerp(startPositionRight, finalPositionRight, t);
            down.anchoredPosition = Vector2.Lerp(startPositionDown, finalPositionDown, t);
            yield return new WaitForEndOfFrame();
        }
    }
}
