/*
 * Places this trigger at -1.043 times the right screen edge's x and disables the collider of any
 * untagged object that enters it.
 */
using UnityEngine;

public class SwapCollider : MonoBehaviour
{

    private void Start()
    {
        gameObject.transform.position = new Vector3(Camera.main.ViewportToWorldPoint(new Vector2(1, 0)).x * -1.043f, 0, 0);
    }

    private void OnTriggerEnter2D(Collider2D obj)
    {
        if (obj.tag == "Untagged")
        {
            obj.enabled = false;
        }
    }

}
