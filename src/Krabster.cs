/*
 * Krabster boss whose whole object is the die object; randomizePosition does nothing, so it stays
 * where it was placed. die skips the sound and runs moveToPlayer, which finishes in one step. That
 * step freezes the player's body, sends the boss downward at speed, and passes player.dieVertical
 * the zaglot point nearer the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Krabster : BossController
{
    [SerializeField] Transform leftZaglotPosition;
    [SerializeField] Transform rightZaglotPosition;

    protected override IEnumerator moveToPlayer()
    {
        UIManager.player.gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;


        dieObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -1) * speed;

        Vector3 zaglotPosition;
        // The comparison is strict, so equal distances pick the right point.
        if (Vector3.Distance(playerTransform.position, leftZaglotPosition.position) < Vector3.Distance(playerTransform.position, rightZaglotPosition.position))
        {
            zaglotPosition = leftZaglotPosition.position;
        }
        else
        {
            zaglotPosition = rightZaglotPosition.position;
        }
        UIManager.player.dieVertical(dieObject.GetComponent<CircleCollider2D>(),zaglotPosition);
        yield break;
    }

    protected override void setDieObject()
    {
        dieObject = gameObject;
    }

    protected override void randomizePosition()
    {
    }

    public override void die()
    {
        StartCoroutine(moveToPlayer());
    }
}
