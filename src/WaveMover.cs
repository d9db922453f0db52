/*
 * Scrolls a strip of wave pieces under moveObj to the right while loading runs, then finishes with
 * a tail piece. Start builds a pool of six middle pieces, and showLoad places a head and a middle
 * piece. It then waits for isMove to become true, set from outside. Until isLoaded is true,
 * moveSector shifts moveObj by the width of the last added piece and appends a recycled middle
 * piece. After that, a tail piece is added and seven more equal shifts finish the scroll.
 * lastCreatePosition and cur are the state these steps share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaveMover : MonoBehaviour
{
    private enum Sector
    {
        Head,
        Middle,
        Tail
    }

    [SerializeField]
    private RectTransform[] image;
    [SerializeField]
    private RectTransform moveObj;
    [SerializeField]
    private float speed = 1;
    private Queue<RectTransform> q; // For better image performance we move image between lists
    public bool isMove;
    public bool isLoaded;
    public bool isMoved { get; private set; }

    /// <summary>
    /// X position for the next placed piece; it only decreases, so each new piece sits left of the
    /// previous one.
    /// </summary>
    private float lastCreatePosition;
    private RectTransform cur;

    private void Awake()
    {
        // Keeps the parent object, not just this one, alive across scene loads.
        DontDestroyOnLoad(gameObject.transform.parent.gameObject);
        isMove = false;
        q = new Queue<RectTransform>();
    }

    private void Start()
    {
        createSector(6);
        StartCoroutine(showLoad());
    }

    // For better image performance we doesn't distroy image
    // So this func create images and put in queue
    private void createSector(int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            q.Enqueue(Instantiate(image[(int)Sector.Middle], moveObj));
        }
    }

    private RectTransform add(Sector s)
    {
        RectTransform obj;
        if (s == Sector.Middle)
        {
            // Middle pieces are reused round-robin from the six pooled ones, so the oldest piece
            // jumps to the new position; the pool must be filled first or Dequeue throws.
            obj = q.Dequeue(); // For better image performance
            q.Enqueue(obj);
        }
        else
        {
            obj = Instantiate(image[(int)s], moveObj);
        }
        obj.anchoredPosition = new Vector2(lastCreatePosition, 0);
        // Example: a head of width 100 placed at 0 sets the next position to -100.
        lastCreatePosition -= obj.rect.width;
        return obj;
    }

    // show first animation
    private IEnumerator showLoad()
    {
        cur = add(Sector.Head);
        cur = add(Sector.Middle);
        yield return new WaitWhile(() => !isMove);

        while (!isLoaded)
            yield return moveSector(Sector.Middle);

        // Each of the seven final shifts uses this one width.
        float oldWidght = cur.rect.width; //last create part of wave width
        add(Sector.Tail);
        for (int i = 0; i < 7; i++) // 7 equals sector count in Load prefab
        {
            float t = 0;
            Vector2 startPosition = moveObj.anchoredPosition;
            Vector2 finalPosition = startPosition;
            finalPosition.x += oldWidght;
            while (t < 1)
            {
                // Unscaled time keeps the animation running when timeScale is 0; with speed 1 a
                // shift takes about one second, and Lerp clamps t past 1.
                t += speed * Time.unscaledDeltaTime;
                moveObj.anchoredPosition = Vector2.Lerp(startPosition, finalPosition, t);
                yield return new WaitForEndOfFrame();
            }
        }
        isMoved = true;
    }

    // Move wave to one part (part is child of moveObj, parts are images)
    private IEnumerator moveSector(Sector s)
    {
        float t = 0;
        Vector2 startPosition = moveObj.anchoredPosition;
        Vector2 finalPosition = startPosition;
        finalPosition.x += cur.rect.width;
        while (t < 1)
        {
            t += speed * Time.unscaledDeltaTime;
            moveObj.anchoredPosition = Vector2.Lerp(startPosition, finalPosition, t);
            yield return new WaitForEndOfFrame();
        }
        cur = add(s);
    }
}
