/*
 * Octopus boss with the same kill as the Cat but with temp as its die object: on death it freezes
 * the player, moves itself onto the player and then calls player.die with the die collider.
 */
using System.Collections;
using UnityEngine;

public class Octopus : BossController
{
    [SerializeField] GameObject temp;

    protected override void setDieObject()
    {
        dieObject = temp;
    }

    protected override IEnumerator moveToPlayer()
    {
        UIManager.player.gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        // direction is measured from the first child, fixed once and not normalized, so the step
        // each frame scales with the starting distance.
        var direction = (UIManager.player.gameObject.transform.position - dieTransform.GetChild(0).position);
        float eps = 0.5f;
        // The first child moves along direction, so the distance left along it ends the move
        // even when a step overshoots.
        while (Vector3.Dot(playerTransform.position - dieTransform.GetChild(0).position, direction.normalized) > eps)
        {
            dieTransform.Translate(direction * Time.deltaTime * speed);
            yield return new WaitForEndOfFrame();
        }
        dieObject.GetComponent<Rigidbody2D>().velocity = -direction * speed;
        UIManager.player.die(dieObject.GetComponent<CircleCollider2D>());
    }
}
