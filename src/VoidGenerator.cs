/*
 * Fires pooled copies of prefabVoid from this object's position at random intervals, along one of
 * the preset direction vectors or, when none are set, toward the object named "NewPlayer". It can
 * add a mirrored second shot. Unless isGenerationOutside is set, shots fire only while the
 * generator is on screen. stopAtDist follows each shot off screen: objects tagged "Carryed" are
 * sent left and tilted, and others are stopped and queued for reuse once they are 1.3 ×
 * rightBorder from the centre.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VoidGenerator : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabVoid;
    [SerializeField]
    private Vector2[] direction;

    [SerializeField]
    private bool isDouble;
    [SerializeField]
    private bool isGenerationOutside;
    [SerializeField]
    private float minDelay = 1;
    [SerializeField]
    private float maxDelay = 3;
    [SerializeField]
    private float speed = 1;
    [SerializeField]
    private int startCountGen = 5;
    private Transform _playerTransform;
    private Transform playerTransform
    {
        get
        {
            // The player is looked up by name on first use and then cached.
            if (_playerTransform == null)
            {
                _playerTransform = GameObject
                    .Find("NewPlayer")
                    .transform;
            }
            return _playerTransform;
        }
    }

    private Transform sourceTransform;

    private float rightBorder;
    protected float topBorder;
    private Queue<GameObject> q = new Queue<GameObject>();

    private void addCloneInQueue(int count)
    {
        GameObject obj;
        for (int i = 0; i < count; ++i)
        {
            obj = Instantiate(prefabVoid);
            obj.transform.position = new Vector2(10, 10);
            q.Enqueue(obj);
        }
    }

    void Awake()
    {
        sourceTransform = gameObject.transform;
        rightBorder = Camera.main.ViewportToWorldPoint(new Vector2(1, 0)).x;
        topBorder = Camera.main.ViewportToWorldPoint(new Vector2(0, 1)).y;
        addCloneInQueue(startCountGen);
    }

    void Start()
    {
        StartCoroutine(generation());
    }

    private Vector2 getRandomDirection()
    {
        if (direction.Length > 0)
            return direction[Random.Range(0, direction.Length)];

        // The direction is not normalized here; shot normalizes it before applying speed.
        return playerTransform.position - sourceTransform.position;
    }

    // опускает объект на тот момент, когда он вылетает за экран
    private IEnumerator stopAtDist(Transform obj)
    {
        yield return new WaitWhile(
            () => Mathf.Abs(obj.position.x) < rightBorder &&
            Mathf.Abs(obj.position.y) < topBorder
        );

        var dist = rightBorder * 1.3f;

        while (true)
        {
            // A carried object leaves tracking here and is not returned to the pool by this
            // coroutine.
            if (obj.tag == "Carryed")
            {
                obj.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(-10, 0);
                obj.rotation = Quaternion.Euler(new Vector3(0f, 0f, 70));
                break;
            }
            else if (Mathf.Abs(obj.position.x) > dist ||
                Mathf.Abs(obj.position.y) > dist)
            {
                obj.gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                // The Contains check keeps the same object from appearing twice in the queue.
                if (!q.Contains(obj.gameObject))
                {
                    q.Enqueue(obj.gameObject);
                }
                break;
            }
            yield return new WaitForFixedUpdate();
        }
    }

    private IEnumerator generation()
    {
        // An on-screen generator waits an extra maxDelay before its first shot.
        if (!isGenerationOutside)
            yield return new WaitForSeconds(maxDelay);
        while (true)
        {


            yield return new WaitForSeconds(Random.Range(minDelay, maxDelay));

            Vector2 dir = getRandomDirection();

            shot(dir);
            if (isDouble)
            {
                shot(-dir);
            }
        }
    }

    private void shot(Vector2 dir)
    {
        if (isGenerationOutside ||
            Mathf.Abs(sourceTransform.position.x) < rightBorder &&
            Mathf.Abs(sourceTransform.position.y) < topBorder)
        {

            if (q.Count == 0)
            {
                addCloneInQueue(1);
            }

            GameObject voidObj = q.Dequeue();

            voidObj.transform.position = sourceTransform.position;
            voidObj.transform.rotation = Quaternion.Euler(new Vector3(
                0,
                0,
                isGenerationOutside ? Vector2.Angle(dir, new Vector2(0, 1)) : Random.Range(0, 90)
            ));
            voidObj.GetComponent<Rigidbody2D>().velocity = dir.normalized * speed;
            // The collider is enabled on every shot, so a reused instance collides whatever state
            // it was left in.
            voidObj.GetComponent<CircleCollider2D>().enabled = true;

            StartCoroutine(stopAtDist(voidObj.transform));
        }
    }
}
