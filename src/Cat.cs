/*
 * Cat boss whose die object comes from newDieObj. startActions places the two hands beyond the
 * screen sides. Its kill drags the boss onto the player before handing the collider to player.die.
 */
using System.Collections;
using UnityEngine;

public class Cat : BossController
{
    [SerializeField] GameObject newDieObj;
    [SerializeField] Transform handLeft;
    [SerializeField] Transform handRight;

    protected override void startActions()
    {
        Vector3 coord = handRight.position;
        // Hands sit at 1.5 times rightBorder on each side: with rightBorder 3, the right hand is
        // at x 4.5 and the left hand at -4.5.
        coord.x = rightBorder * 1.5f;
        handRight.position = coord;

        coord = handLeft.position;
        coord.x = rightBorder * -1.5f;
        handLeft.position = coord;
    }

    protected override void randomizePosition()
    {
        Vector3 coords = dieTransform.position;
        coords.x = UnityEngine.Random.Range(-rightBorder, rightBorder);
        dieTransform.position = coords;
    }

    protected override void setDieObject()
    {
        dieObject = newDieObj;
    }

    protected override IEnumerator moveToPlayer()
    {
        UIManager.player.gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;

        // The player's body is made static first so it stays put. direction is fixed once from the
        // first child and is not normalized, so the step each frame grows with the starting
        // distance.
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
