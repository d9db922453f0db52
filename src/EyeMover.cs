/*
 * Moves two pupils to look at the object found at Cord/LastJoint. Each fixed step sets both
 * pupils' local position to the unit direction toward it times 0.2, or centres them while that
 * object is inactive.
 */
using UnityEngine;

public class EyeMover : MonoBehaviour
{
    Transform left;
    Transform right;
    Transform player;
    Transform mainTransform;
    Transform zaglot;
    float max = 0.2f;

    void Awake()
    {
        mainTransform = gameObject.transform;
        left = mainTransform.GetChild(0).GetChild(0);
        right = mainTransform.GetChild(1).GetChild(0);

        // Climbs to the root of the hierarchy; for a root whose name starts with Boss, its first
        // child is used instead. Start mirrors both eye containers when that object's x scale is
        // negative.
        zaglot = mainTransform.parent;
        while (true)
        {
            if (zaglot.parent == null)
            {
                if (zaglot.name.StartsWith("Boss"))
                {
                    zaglot = zaglot.GetChild(0);
                }
                break;
            }
            zaglot = zaglot.parent;
        }
    }

    void Start()
    {
        player = GameObject.Find("Cord/LastJoint").transform;

        if(zaglot.transform.localScale.x < 0)
        {
            left.parent.localScale = new Vector3(-left.parent.localScale.x, 1, 1);
            right.parent.localScale = new Vector3(-right.parent.localScale.x, 1, 1);
        }
    }

    void FixedUpdate()
    {
        if (player.gameObject.activeInHierarchy)
        {
            Vector3 dif = (player.position - mainTransform.position).normalized * max;
            dif.z = -0.0001f;

            left.localPosition = dif;
            right.localPosition = dif;
        }
        else
        {
            left.localPosition = Vector3.zero;
            right.localPosition = Vector3.zero;
        }
    }
}
