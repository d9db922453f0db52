/*
 * Boss that starts above the screen, waits, then falls in at a randomized diagonal. It bounces
 * around the screen by reflecting its Rigidbody2D velocity at the edges, can spin every physics
 * step, and can swell periodically. Awake measures the collider radius, and Start positions the
 * boss and launches the move and doFat coroutines. die stops both coroutines before handing the
 * collider to the player's die method.
 */
using System.Collections;
using UnityEngine;

public class PingPong : BossController
{
    [SerializeField]
    private float rotateSpeed;
    private Rigidbody2D rb;
    private float radius;

    public float deltaAlpha = 10;
    public float startAngle = 45;
    [SerializeField]
    private float delayBeforeStart = 2;

    [SerializeField]
    private bool isNeedFat = true;
    [SerializeField]
    private float fatTime = 0.5f;
    [SerializeField]
    private float fatDelay = 3f;
    [SerializeField]
    private float fatMaxValue = 2;
    [SerializeField]
    private float fatSpeed = 1;

    /// <summary>
    /// Every fatDelay seconds, eases dieTransform's scale toward fatMaxValue over about one second
    /// of game time, holds it for fatTime, then eases back to 1. Each step lerps from the current
    /// scale, so growth is fast at first, and Lerp clamps once i * fatSpeed passes 1.
    /// </summary>
    private IEnumerator doFat()
    {
        while (true)
        {
            yield return new WaitForSeconds(fatDelay);

            // increase fat
            for (float i = 0; i < 1; )
            {
                dieTransform.localScale = Vector3.Lerp(
                    dieTransform.localScale,
                    new Vector3(fatMaxValue, fatMaxValue, fatMaxValue),
                    i * fatSpeed
                );

                yield return new WaitForEndOfFrame();
                i += Time.deltaTime;
            }

            yield return new WaitForSeconds(fatTime);

            // decrease fat
            for (float i = 0; i < 1; )
            {
                dieTransform.localScale = Vector3.Lerp(
                    dieTransform.localScale,
                    new Vector3(1, 1, 1),
                    i * fatSpeed
                );

                yield return new WaitForEndOfFrame();
                i += Time.deltaTime;
            }
        }
    }

    protected override void setDieObject()
    {
        dieObject = this.gameObject;
    }

    protected override void Awake()
    {
        base.Awake();
        rb = gameObject.GetComponent<Rigidbody2D>();

        // Half the collider's world width, used to pull the bounce borders in so that the boss's
        // edge, not its centre, meets the screen edge.
        radius = gameObject
            .GetComponent<CircleCollider2D>()
            .bounds.size.x / 2;
    }

    public override void die()
    {
        SoundManager.instance.PlaySingle(playerTransform.gameObject.GetComponent<Player>().sounds.koluchDie);
        StopAllCoroutines();
        UIManager.player.die(gameObject.GetComponent<CircleCollider2D>());
    }

    void Start()
    {
        dieTransform.position = new Vector3(0, topBorder * 1.5f);

        StartCoroutine(move());

        if (isNeedFat)
            StartCoroutine(doFat());
    }

    private Vector2 getRandomDirection()
    {
        // Random.Range with ints excludes 2, so m is -1 or 1 with equal chance.
        int m = Random.Range(0, 2) == 1 ? -1 : 1;

        // x is ±cos of an angle in startAngle ± deltaAlpha and y is -1. With 45 and 10 the angle
        // falls in 35–55°, giving |x| between about 0.57 and 0.82 before normalizing.
        return new Vector2(
                m * Mathf.Cos(Random.Range(startAngle - deltaAlpha, startAngle + deltaAlpha) * Mathf.Deg2Rad),
                -1
            );
    }


    private IEnumerator move()
    {
        yield return new WaitForSeconds(delayBeforeStart);

        rb.velocity = getRandomDirection().normalized * speed;

        // These are inherited fields, shrunk in place on each run of move.
        topBorder -= radius;
        rightBorder -= radius;

        // The top bounce waits until the boss has moved below topBorder; otherwise it would
        // reflect straight back up from its start above the screen.
        yield return new WaitWhile(() => dieTransform.position.y >= topBorder);
        
        while (true)
        {
            if (dieTransform.position.y > topBorder)
            {
                rb.velocity = Vector2.Reflect(rb.velocity, new Vector2(0, -1));
            }
            else if (dieTransform.position.y < -topBorder)
            {
                rb.velocity = Vector2.Reflect(rb.velocity, new Vector2(0, 1));
            }

            if (dieTransform.position.x > rightBorder)
            {
                rb.velocity = Vector2.Reflect(rb.velocity, new Vector2(-1, 0));
            }
            else if (dieTransform.position.x < -rightBorder)
            {
                rb.velocity = Vector2.Reflect(rb.velocity, new Vector2(1, 0));
            }

            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Turns by rotateSpeed degrees per second; zero or negative speeds are ignored.
    /// </summary>
    private void FixedUpdate()
    {
        if (rotateSpeed > 0.001f)
        {
            dieTransform.Rotate(new Vector3(0, 0, rotateSpeed * Time.deltaTime));
        }
    }

    protected override void randomizePosition() { }
}
