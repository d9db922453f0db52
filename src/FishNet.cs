/*
 * Catches fish whose names contain certain fragments into a net, then lifts the net and destroys
 * it along with its catch. Caught fish are tagged Respawn, stopped and have all their colliders
 * disabled. upNet runs translateUp and afterwards destroys each caught object and then the net
 * itself.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class FishNet : MonoBehaviour
{
    private List<GameObject> _glist;
    private float topBorder;

    public List<GameObject> glist
    {
        get
        {
            return _glist;
        }
    }

    private void OnTriggerEnter2D(Collider2D fish)
    {
        if (fish.name.ToLower().Contains("zaglot") ||
            fish.name.ToLower().Contains("travm") ||
            fish.name.ToLower().Contains("koluch"))
        {
            // Fish already tagged GMOver or Carryed are left out.
            if (fish.gameObject.tag != "GMOver" && fish.gameObject.tag != "Carryed")
            {
                // Respawn is one of the tags FishDeleting leaves alone.
                fish.gameObject.tag = "Respawn";
                _glist.Add(fish.gameObject);

                fish.gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

                foreach (var f in fish.gameObject.GetComponents<Collider2D>())
                    f.enabled = false;
            }
        }
    }

    IEnumerator translateUp()
    {
        var netTransform = gameObject.transform;

        Vector3 startPosition = netTransform.position, finalPosition;
        finalPosition = startPosition;
        finalPosition.y = topBorder * 2.1f;

        float t = 0;
        // t grows by the frame time, so the lift takes about one second; the loop stops once t
        // reaches 0.99, just short of the target.
        while (t < 0.99f)
        {

            // Whenever the caught count differs from the child count, every caught fish is
            // reparented so it rises with the net, including fish caught during the lift.
            if (glist.Count != netTransform.childCount)
            {
                foreach (var child in glist)
                {
                    child.transform.parent = netTransform;
                }
            }

            t += Time.deltaTime;
            netTransform.position = Vector3.Lerp(startPosition, finalPosition, t);
            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator upNet(List<GameObject> glist)
    {
        yield return translateUp();

        foreach (var obj in glist)
        {
            Destroy(obj);
        }
        Destroy(gameObject);
    }

    public void upNet()
    {
        StartCoroutine(upNet(_glist));
    }
    void Awake()
    {
        _glist = new List<GameObject>();
        topBorder = Camera.main.ViewportToWorldPoint(new Vector2(0, 1)).y;
    }
}
