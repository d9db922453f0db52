/*
 * Animates background decorations of five types (indices 0–4) that cross the screen. Each type has
 * a pool, a queue of inactive instances filled in Awake, and one spawn coroutine per type. That
 * coroutine repeatedly takes an instance, places it just past a camera edge and starts
 * translateStraight, which moves it across and returns it to its pool. Type 0 moves left and types
 * 1 and 2 move right. Types 3 and 4 rise from the bottom with random scale and a side-to-side
 * vibration. A pool grows by one instance whenever a spawn finds its queue empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackManager : MonoBehaviour
{
    [SerializeField]
    GameObject[] types;
    [SerializeField]
    float[] deltaTypes;
    [SerializeField]
    float[] speedTypes;
    [SerializeField]
    int[] countGenerationStart;
    List<Queue<GameObject>> q;

    [SerializeField]
    float speedVibration = 1f; // скорость вибрации
    [SerializeField]
    int distanceVibration = 15;
    [SerializeField]
    float timeAfterMove = 2f;
    float leftBorder;
    float rightBorder;
    float topBorder;
    float downBorder;

    /// <summary>
    /// Horizontal movers stop once they are past 1.5 × |rightBorder| in their direction of travel,
    /// which matches the left edge only when the camera is centred on x = 0. Vertical movers stop
    /// above 1.2 × |topBorder|. Afterwards the object is hidden, parked above the screen and
    /// re-queued for reuse.
    /// </summary>
    IEnumerator translateStraight(Transform obj, int type, Vector3 direction, bool isHorisontal) //перемещение объекта в определенном направлении до края сцены
    {
        float topDist = Mathf.Abs(rightBorder * 1.5f);
        float rightDist = Mathf.Abs(topBorder * 1.2f);

        if (isHorisontal)
        {
            // Runs until the object is beyond the far edge, so a spawn at exactly 1.5 times the
            // border on its own side still crosses.
            while (obj.position.x * direction.x < topDist)
            {
                // Each physics step moves by one fixed step, so the speed does not follow the
                // frame rate.
                obj.Translate(direction * speedTypes[type] * Time.fixedUnscaledDeltaTime);
                yield return new WaitForFixedUpdate();
            }
        }
        else
        {
            while (obj.position.y < rightDist)
            {
                obj.Translate(direction * speedTypes[type] * Time.fixedUnscaledDeltaTime);
                yield return new WaitForFixedUpdate();
            }
        }

        obj.gameObject.SetActive(false);
        obj.gameObject.transform.position = new Vector3(rightBorder, topBorder * 1.5f);
        q[type].Enqueue(obj.gameObject);
    }

    /// <summary>
    /// Random.Range(1, 3) on ints yields 1 or 2, which picks the first side. The direction is
    /// flipped before each sweep of distanceVibration fixed steps, so the object swings back and
    /// forth by equal step counts, with one idle fixed step at each turn. The random start delay
    /// keeps instances out of phase. This coroutine runs on the manager for the object's whole
    /// lifetime, including while it sits inactive in the pool.
    /// </summary>
    IEnumerator vibration(Transform obj)                                                                //генерация вибрации для объекта
    {
        Vector3 direction = (Random.Range(1, 3) == 1 ? Vector3.right : Vector3.left) * speedVibration;
        yield return new WaitForSeconds(Random.Range(0f, 1f));
        while (true)
        {
            direction *= -1;
            for (int i = 0; i < distanceVibration; i++)
            {
                obj.Translate(direction * Time.deltaTime);
                yield return new WaitForFixedUpdate();
            }
            yield return new WaitForFixedUpdate(); //смена направления
        }
    }

    IEnumerator genereteBackround(int type, float border, Vector3 direction, bool isHorisontal = true, float scaleMin = 1f, float scaleMax = 1f, bool isVibration = false)   //инициализация появления объекта на сцене
    {
        yield return new WaitForSeconds(Random.Range(0f, 1f));
        while (true)
        {
            if (q[type].Count == 0)
            {
                addType(type, 1, isVibration);
            }

            GameObject obj = q[type].Dequeue();
            obj.SetActive(true);
            Vector3 startPosition;
            if (isHorisontal)
            {
                // Random.Range(2, 5) on ints gives 2, 3 or 4, so x is border × 1.5, 1.33 or 1.25;
                // a rightBorder of 5 gives 7.5, 6.67 or 6.25. y is picked inside the vertical
                // span, inset by 1/16 of each border.
                startPosition = new Vector3(border + border / Random.Range(2, 5), Random.Range(downBorder - downBorder / 16f, topBorder - topBorder / 16f), 0);
            }
            else
            {
                startPosition = new Vector3(Random.Range(leftBorder - leftBorder / 16f, rightBorder - rightBorder / 16f), border + border / Random.Range(2, 5), 0);
            }
            obj.transform.position = startPosition;

            // Scale is only overwritten when a range other than 1..1 is given, and its z component
            // is set to 0.
            if (scaleMin != 1 || scaleMax != 1)
            {
                float scale = Random.Range(scaleMin, scaleMax);
                obj.transform.localScale = new Vector3(scale, scale, 0);
            }

            StartCoroutine(translateStraight(obj.transform, type, direction, isHorisontal));

            yield return new WaitForSeconds(deltaTypes[type]);
        }
    }

    void addType(int type, int count = 1, bool isVibro = false)                                         //добавление объекта в очередь или его инициализация
    {
        for (int i = 0; i < count; i++)
        {
            var obj = Instantiate(types[type], gameObject.transform);
            obj.SetActive(false);
            obj.transform.position = new Vector3(rightBorder, topBorder * 1.5f);
            if (isVibro)
            {
                StartCoroutine(vibration(obj.transform));
            }
            q[type].Enqueue(obj);
        }
    }

    void Awake()
    {
        leftBorder = Camera.main.ViewportToWorldPoint(Vector2.zero).x;
        rightBorder = Camera.main.ViewportToWorldPoint(Vector2.right).x;
        topBorder = Camera.main.ViewportToWorldPoint(Vector2.up).y;
        downBorder = Camera.main.ViewportToWorldPoint(Vector2.zero).y;

        q = new List<Queue<GameObject>>();

        for (int i = 0; i < types.Length; i++)                                                  //инициализация очередей для каждого типа
        {
            q.Add(new Queue<GameObject>());
        }

        // Prewarming indexes types 0–4 directly, so types and countGenerationStart each need at
        // least five entries. Only types 3 and 4 get vibration.
        for (int i = 0; i < 3; i++)                                                             //стартовая инициализация первых трех типов
        {
            addType(i, countGenerationStart[i]);
        }

        for (int i = 3; i < 5; i++)                                                             //стартовая инициализация последних двух типов
        {
            addType(i, countGenerationStart[i], true);
        }

        StartCoroutine(genereteBackround(0, rightBorder, Vector3.left));
        StartCoroutine(genereteBackround(1, leftBorder, Vector3.right));
        StartCoroutine(genereteBackround(2, leftBorder, Vector3.right, true, 0.9f, 1.3f));
        StartCoroutine(genereteBackround(3, downBorder, Vector3.up, false, 0.5f, 1f, true));
        StartCoroutine(genereteBackround(4, downBorder, Vector3.up, false, 0.5f, 1f, true));

    }
}
