/*
 * Horizontal boss that sweeps across the screen in a loop. startAttack parks it off one side,
 * waits, then picks a random side and height. It slides in at startSpeed to startDistance, pauses,
 * and crosses at speed until it is beyond stopDistance on the far side. It then turns, comes back
 * through the centre and exits again, and the pre-attack delay shrinks each round. swapUpDown,
 * when enabled, runs alongside and shifts the die object vertically toward the player. die stops
 * both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HorizontalBoss : BossController
{
    [SerializeField] Transform eye0, eye1;

    [SerializeField] float delayBetweenAtack = 1f;

    [SerializeField] float delayReverse = 2f;

    /// <summary>
    /// delayBeforeAtack is read by both coroutines and is lowered by delayBeforeAtackInc after
    /// every round, never below 0: 2 with an increment of 0.5 goes to 1.5, 1, 0.5, then 0.
    /// </summary>
    [SerializeField] float delayBeforeAtack;
    [SerializeField] float delayBeforeAtackInc;

    [SerializeField] float startDistance = 1.5f;
    [SerializeField] float startOffset = 1.75f;
    [SerializeField] float startSpeed = 3f;

    [SerializeField] float stopDistance = 1.75f;

    private bool isRight = true;
    /// <summary>
    /// Infinity means no fixed height; any other value pins y to that fraction of topBorder, for
    /// example 0.5 with topBorder 5 gives 2.5.
    /// </summary>
    [SerializeField] float isconstY = Mathf.Infinity;
    /// <summary>
    /// isRandom picks the height used on entry and isRandomReverse the height used when turning;
    /// false follows the player's y.
    /// </summary>
    [SerializeField] bool isRandom = false;
    [SerializeField] bool isRandomReverse = false;

    [SerializeField] float distUpDown;
    [SerializeField] float speedUpDown;

    protected override void startActions()
    {

        StartCoroutine(startAttack());

        // Vertical dodging runs only when both its distance and its speed are above 0.01.
        if (distUpDown > 0.01f && speedUpDown > 0.01f)
        {
            StartCoroutine(swapUpDown());
        }
    }

    public override void die()
    {
        SoundManager.instance.PlaySingle(playerTransform.gameObject.GetComponent<Player>().sounds.koluchDie);
        StopAllCoroutines();
        UIManager.maxFishSpeed = Mathf.Abs(dieObject.GetComponent<Rigidbody2D>().velocity.x);
        UIManager.player.die(dieObject.GetComponent<CircleCollider2D>());
    }

    protected override void Awake()
    {
        // Same setup as the base Awake but without randomizePosition, so the first placement comes
        // from startAttack.
        setDieObject();
        topBorder = Camera.main.ViewportToWorldPoint(new Vector2(0, 1)).y;
        rightBorder = Camera.main.ViewportToWorldPoint(new Vector2(1, 0)).x;
        dieTransform = dieObject.transform;
        UIManager = GameObject.Find("UIManagerMainScene").GetComponent<UIManagerScript>();
        UIManager.bossController = this;
    }

    private IEnumerator swapUpDown()
    {
        yield return new WaitForSeconds(delayBeforeAtack);
        var rb = dieObject.GetComponent<Rigidbody2D>();
        while (true)
        {
            Debug.Log("jump" + Time.time);
            float startPosition = dieTransform.position.y;

            // The direction is chosen from the current positions, before the delay, and no move
            // happens while the player is within distUpDown. From y 0 with the player at 3 and
            // distUpDown 1, the boss moves up until y passes 1.
            bool isUp = playerTransform.position.y > startPosition;
            float newPosition = isUp
                    ? startPosition + distUpDown
                    : startPosition - distUpDown;

            if (Mathf.Abs(startPosition - playerTransform.position.y) > distUpDown)
            {
                yield return new WaitForSeconds(delayBeforeAtack);

                var tempVelo = rb.velocity;
                tempVelo.y = isUp
                    ? speedUpDown
                    : -speedUpDown;
                rb.velocity = tempVelo;

                while (true)
                {
                    // Polled on physics steps, so the stop comes just after newPosition is passed;
                    // only the y velocity is cleared and the horizontal motion continues.
                    yield return new WaitForFixedUpdate();
                    if (
                        (isUp && dieTransform.position.y > newPosition)
                        || (!isUp && dieTransform.position.y < newPosition)
                    )
                    {
                        break;
                    }
                }
                tempVelo = rb.velocity;
                tempVelo.y = 0;
                rb.velocity = tempVelo;
            }

            yield return new WaitForSeconds(UnityEngine.Random.Range(0.7f, 1.5f));
        }
    }

    private IEnumerator startAttack()
    {
        while (true)
        {
            dieTransform.position = new Vector3(((isRight) ? 1 : -1) * startOffset * rightBorder, 0, 0);
            if (isconstY != Mathf.Infinity)
            {
                var coordHelp = dieTransform.position;
                coordHelp.y = isconstY * topBorder;
                dieTransform.position = coordHelp;
            }

            yield return new WaitForSeconds(delayBeforeAtack);
            randomizePosition();
            // Makes eye0's x scale positive on the right side and negative on the left;
            // reverseEyes flips both eyes together.
            if (eye0 != null && eye1 != null)
            {
                if (isRight)
                {
                    if (eye0.localScale.x < 0)
                    {
                        reverseEyes();
                    }
                }
                else
                {
                    if (eye0.localScale.x > 0)
                    {
                        reverseEyes();
                    }
                }
            }

            Rigidbody2D rb = dieObject.GetComponent<Rigidbody2D>();
            // Entry: with rightBorder 3, startOffset 1.75 and startDistance 1.5, the boss starts
            // at x 5.25 and halts once |x| drops below 4.5.
            rb.velocity = new Vector2(((isRight) ? -1 : 1) * startSpeed, rb.velocity.y);
            yield return stopAtLessDistance(startDistance * rightBorder, rb);

            yield return new WaitForSeconds(delayBetweenAtack);

            rb.velocity = new Vector2(((isRight) ? -1 : 1) * speed, rb.velocity.y);
            // Crosses until |x| exceeds stopDistance·rightBorder on the far side; the check runs
            // every 0.1 s, so the boss can pass that line by up to speed·0.1.
            yield return stopAtMoreDistance(stopDistance * rightBorder, rb);
            yield return new WaitForSeconds(delayReverse);
            isRight = !isRight;
            reverseIfItNeed();

            rb.velocity = new Vector2(((isRight) ? -1 : 1) * speed, rb.velocity.y);
            // The boss now starts beyond stopDistance, so waiting until it is within 1 unit of the
            // centre keeps stopAtMoreDistance from halting it at once.
            yield return new WaitWhile(() => { return Mathf.Abs(dieTransform.position.x) > 1; });
            yield return stopAtMoreDistance(stopDistance * rightBorder, rb);

            if (delayBeforeAtackInc > 0)
            {
                delayBeforeAtack = Mathf.Clamp(delayBeforeAtack - delayBeforeAtackInc, 0, delayBeforeAtack);
            }
        }
    }

    /// <summary>
    /// Each stop helper zeroes the x velocity, keeping a dodge's y, and returns the first time |x|
    /// crosses dist; the caller sets the motion beforehand.
    /// </summary>
    private IEnumerator stopAtLessDistance(float dist, Rigidbody2D rb)
    {
        while (true)
        {
            if (Mathf.Abs(dieTransform.position.x) < dist)
            {
                rb.velocity = new Vector2(0, rb.velocity.y);
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator stopAtMoreDistance(float dist, Rigidbody2D rb)
    {
        while (true)
        {
            if (Mathf.Abs(dieTransform.position.x) > dist)
            {
                rb.velocity = new Vector2(0, rb.velocity.y);
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Flips the eyes every time, forces the body's x scale negative for the left side and positive
    /// for the right, and moves the boss to a new height from randimizeY while keeping x.
    /// </summary>
    private void reverseIfItNeed()
    {
        reverseEyes();
        if (!isRight)
        {
            if (dieTransform.localScale.x > 0)
            {
                dieTransform.localScale = new Vector3(-Mathf.Abs(dieTransform.localScale.x), dieTransform.localScale.y, dieTransform.localScale.z);
            }
        }
        else
        {
            if (dieTransform.localScale.x < 0)
            {
                dieTransform.localScale = new Vector3(Mathf.Abs(dieTransform.localScale.x), dieTransform.localScale.y, dieTransform.localScale.z);
            }
        }

        //change Y
        dieTransform.position = new Vector2(dieTransform.position.x, randimizeY(isRandomReverse));

    }

    private void reverseEyes()
    {
        if (eye0 != null && eye1 != null)
        {
            eye0.localScale = new Vector3(-1 * eye0.localScale.x, eye0.localScale.y, eye0.localScale.z);
            eye1.localScale = new Vector3(-1 * eye1.localScale.x, eye1.localScale.y, eye1.localScale.z);
        }
    }

    /// <summary>
    /// Height priority is the fixed isconstY first, then the player's y when a player exists and
    /// isRand is false, and otherwise a random value. With verticalRandomMax 0.9 and topBorder 5,
    /// the random range of ±4.5 is scaled again to ±4.05.
    /// </summary>
    float randimizeY(bool isRand)
    {
        if (isconstY != Mathf.Infinity)
        {
            return isconstY * topBorder;
        }

        if (playerTransform != null && !isRand)
        {
            Debug.Log("position: player");
            return playerTransform.position.y;
        }

        Debug.Log("position: random");
        return verticalRandomMax * UnityEngine.Random.Range(-topBorder * verticalRandomMax, topBorder * verticalRandomMax);
    }

    protected override void randomizePosition()
    {
        // Range(0, 2) returns 0 or 1, so each side is equally likely; the final position
        // overwrites the y that reverseIfItNeed set.
        isRight = (UnityEngine.Random.Range(0, 2) == 1);

        reverseIfItNeed();

        dieTransform.position = new Vector3(((isRight) ? 1 : -1) * startOffset * rightBorder, randimizeY(isRandom), 0);
    }
}
