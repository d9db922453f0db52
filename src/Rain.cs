/*
 * Drops pooled copies of prefabVoid from just above the screen at random x positions and random
 * intervals. Each copy returns to the pool once it has crossed the screen and fallen past the
 * bottom. Awake computes the screen borders from the main camera, creates the first startCountGen
 * clones and moves the source to 1.2 × topBorder; Start begins the spawn loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rain : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabVoid;
    private Transform sourceTransform;

    private float rightBorder;
    private float topBorder;
    [SerializeField]
    private float minDelay = 1;
    [SerializeField]
    private float maxDelay = 3;
    [SerializeField]
    private int startCountGen = 5;
    [SerializeField]
    private float delayBeforeStart = 1;

    private Queue<GameObject> q = new Queue<GameObject>();

    private void addCloneInQueue(int count)
    {
        for (int i = 0; i < count; ++i)
        {
            GameObject obj = Instantiate(prefabVoid, sourceTransform);
            obj.transform.position = new Vector2(rightBorder * 2, topBorder * 2);
            q.Enqueue(obj);
        }
    }

    void Awake()
    {
        sourceTransform = gameObject.transform;
        rightBorder = Camera.main.ViewportToWorldPoint(new Vector2(1, 0)).x;
        topBorder = Camera.main.ViewportToWorldPoint(new Vector2(0, 1)).y;
        addCloneInQueue(startCountGen);

        sourceTransform.position = new Vector3(rightBorder * 0.9f, topBorder * 1.2f, 0);
    }

    void Start()
    {
        StartCoroutine(generation());
    }

    private IEnumerator generation()
    {
        yield return new WaitForSeconds(delayBeforeStart);
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(minDelay, maxDelay));
            shot();
        }
    }

    private void shot()
    {
        if (q.Count == 0)
        {
            addCloneInQueue(1);
        }

        // An empty pool grows by one clone first, so Dequeue never runs on an empty queue.
        GameObject voidObj = q.Dequeue();
        voidObj.SetActive(true);

        Vector3 v = sourceTransform.position;
        v.x = Random.Range(-rightBorder, rightBorder);
        voidObj.transform.position = v;

        // Velocity is reset so that a reused clone does not keep the speed of its last fall.
        voidObj.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

        StartCoroutine(stopAtDist(voidObj.transform));
    }

    private IEnumerator stopAtDist(Transform obj)
    {
        // First waits until the object is within the screen height, then until it is 1.2 ×
        // topBorder from the centre, and only then deactivates and pools it.
        yield return new WaitWhile(() => Mathf.Abs(obj.position.y) > topBorder);
        yield return new WaitWhile(() => Mathf.Abs(obj.position.y) < topBorder * 1.2f);

        obj.gameObject.SetActive(false);
        q.Enqueue(obj.gameObject);
    }
}
