/*
 * Diagonal boss that attacks from beyond the screen corners. attack waits, places the die object
 * at one of randomPositions scaled by the borders and startDistance, and launches it in a straight
 * line, either at the player or at a random inward angle. It then waits until the object has
 * crossed and left the startDistance box, stops it, pauses and repeats. die halts that loop and
 * passes the die collider and zaglotPosition to player.dieDiagonal.
 */
using System;
using System.Collections;
using UnityEngine;

public class Diagonal : BossController
{
    [SerializeField] float startDistance = 1.5f;
    [SerializeField] float delayBeforeStart = 1.5f;
    [SerializeField] float probabilityToPlayer = 0.65f;
    /// <summary>
    /// Entries are in border units: (-1, 1) with rightBorder 3, topBorder 5 and startDistance 1.5
    /// becomes (-4.5, 7.5), a top-left spawn.
    /// </summary>
    [SerializeField] Vector2[] randomPositions;
    [SerializeField] Transform eye0, eye1;
    [SerializeField] float downRightAngle = -90f, downLeftAngle = -270f;
    [SerializeField] Transform zaglotPosition;
    [SerializeField] float delayAfterAttack = 1f;

    Coroutine mainCoroutine;


    /// <summary>
    /// Setting each eye's local scale to the signs of the mirrored parent's scale cancels the flip,
    /// so the eyes keep a positive world scale.
    /// </summary>
    void eyeScale()
    {
        eye0.localScale = Vector3.one;
        eye1.localScale = Vector3.one;
        var eye0Scale = eye0.localScale;
        eye0Scale.x *= Mathf.Sign(dieTransform.localScale.x);
        eye0Scale.y *= Mathf.Sign(dieTransform.localScale.y);
        eye0.localScale = eye0Scale;
        var eye1Scale = eye1.localScale;
        eye1Scale.x *= Mathf.Sign(dieTransform.localScale.x);
        eye1Scale.y *= Mathf.Sign(dieTransform.localScale.y);
        eye1.localScale = eye1Scale;
    }

    /// <summary>
    /// Counter-rotates the eyes by the body's z angle so the body's turn does not rotate them; under a
    /// body mirrored on x a local turn shows reversed, so there the same angle cancels it.
    /// </summary>
    void eyeRotation()
    {
        eye0.localRotation = Quaternion.Euler(new Vector3(0, 0,
                                    -dieTransform.rotation.eulerAngles.z * Mathf.Sign(dieTransform.localScale.x)));
        eye1.localRotation = Quaternion.Euler(new Vector3(0, 0,
                                    -dieTransform.rotation.eulerAngles.z * Mathf.Sign(dieTransform.localScale.x)));
    }


    public override void die()
    {
        SoundManager.instance.PlaySingle(playerTransform.gameObject.GetComponent<Player>().sounds.koluchDie);
        StopAllCoroutines();
        if (mainCoroutine != null)
        {
            StopCoroutine(mainCoroutine);
        }
        UIManager.maxFishSpeed = Mathf.Abs(dieObject.GetComponent<Rigidbody2D>().velocity.x);
        UIManager.player.dieDiagonal(dieObject.GetComponent<CircleCollider2D>(), zaglotPosition);
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void startActions()
    {
        mainCoroutine = StartCoroutine(attack());
    }

    private IEnumerator attack()
    {
        yield return new WaitForSeconds(delayBeforeStart);
        randomizePosition();

        while (true)
        {
            dieObject.GetComponent<Rigidbody2D>().velocity = getRandomDirection().normalized * speed;
            // Waits while the object is beyond the edge on both axes; the wait ends once it is
            // within the screen's range on either axis.
            yield return new WaitWhile(() => { return Mathf.Abs(dieTransform.position.x) >= rightBorder && Mathf.Abs(dieTransform.position.y) >= topBorder; });

            // Then waits while it stays inside the startDistance box on both axes, or while
            // dieObject is destroyed; leaving the box on either axis ends the pass.
            yield return new WaitWhile(() => { return dieObject == null || Mathf.Abs(dieTransform.position.x) <= rightBorder * startDistance && Mathf.Abs(dieTransform.position.y) <= topBorder * startDistance; });
            dieObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            yield return new WaitForSeconds(delayAfterAttack);
            randomizePosition();
        }
    }

    protected override void randomizePosition()
    {
        // Rotation and scale are reset first so the flips and turns from the previous pass do not
        // stack.
        dieTransform.rotation = Quaternion.Euler(Vector3.zero);
        dieTransform.localScale = Vector3.one;
        var randomPos = randomPositions[UnityEngine.Random.Range(0, randomPositions.Length)];
        randomPos.x *= rightBorder;
        randomPos.y *= topBorder;
        randomPos *= startDistance;
        dieTransform.position = randomPos;
        // A top-right spawn keeps the default orientation; top-left is mirrored, bottom-right is
        // turned by downRightAngle, and bottom-left is mirrored and turned by downLeftAngle.
        if (dieTransform.position.y > 0)
        {
            if (dieTransform.position.x < 0)
            {
                Vector3 localScale = dieTransform.localScale;
                localScale.x *= -1;
                dieTransform.localScale = localScale;
            }
        }
        else
        {
            if (dieTransform.position.x > 0)
            {
                //down right
                dieTransform.Rotate(new Vector3(0, 0, downRightAngle));
            }
            else
            {
                //down left
                Vector3 localScale = dieTransform.localScale;
                localScale.x *= -1;
                dieTransform.localScale = localScale;
                dieTransform.Rotate(new Vector3(0, 0, downLeftAngle));
            }
        }
        eyeRotation();
        eyeScale();

    }

    private Vector2 getRandomDirection()
    {
        // Builds a vector from the scaled top-right spawn corner to a random point with x up to
        // 0.8·rightBorder and y up to 0.8·topBorder, then flips its axes to match the spawn side.
        // With borders 3 and 5 and the point (1, 2), the vector is (-3.5, -5.5); from a left spawn
        // x becomes 3.5.
        Vector2 direction = new Vector2(UnityEngine.Random.Range(0f, 0.8f * rightBorder), UnityEngine.Random.Range(0f, 0.8f * topBorder)) - new Vector2(rightBorder * startDistance, topBorder * startDistance);

        if (dieTransform.position.x < 0)
        {
            direction.x *= -1;
        }
        if (dieTransform.position.y < 0)
        {
            direction.y *= -1;
        }
        // 0.65 becomes 65; Range(1, 101) returns 1 to 100, so 35 of 100 rolls keep the random
        // direction and 65 aim at the player.
        var probability = (int)Math.Truncate(probabilityToPlayer * 100);
        if (UnityEngine.Random.Range(1, 101) > probability)
        {
            Debug.Log("random direction");
        }
        else
        {
            Debug.Log("player direction");
            // This vector is not normalized here; the caller normalizes it before applying speed.
            direction = playerTransform.position - dieTransform.position;
        }

        return direction;
    }
}
