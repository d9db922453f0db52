/*
 * Points two pupils toward the object found at "Cord/LastJoint" and recenters them when that
 * object is inactive in the hierarchy. Awake finds the pupils, which are the first child of the
 * first two children, and walks up to the root object, which is named zaglot. Start mirrors the
 * eye sockets when that root is flipped on x. FixedUpdate then offsets each pupil a fixed distance
 * toward the target on every physics step.
 */
using UnityEngine;

public class EyeMoverBetween : MonoBehaviour {

    private Transform left;
    private Transform right;
    private Transform player;

    private Transform mainTransform;

    private Transform zaglot;

    /// <summary>
    /// Distance in local units that each pupil is moved from its socket center.
    /// </summary>
    private float max;

    private void Awake()
    {
        max = 0.2f;
        mainTransform = gameObject.transform;
        left = mainTransform.GetChild(0).GetChild(0);
        right = mainTransform.GetChild(1).GetChild(0);
        // Climbs to the topmost ancestor. If the root's name starts with "Boss", its first child
        // is used instead, so the flip check in Start reads that child's scale.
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
            else
            {
                zaglot = zaglot.parent;
            }
        }
    }
    // Use this for initialization
    void Start () {
        player = GameObject.Find("Cord/LastJoint").transform;
        if (zaglot.transform.localScale.x < 0)
        {
            // Negating the socket's x scale mirrors it to match a flipped root; y and z scales are
            // reset to 1.
            left.parent.localScale = new Vector3(-left.parent.localScale.x,1,1);
            right.parent.localScale = new Vector3(-right.parent.localScale.x, 1, 1);
        }
    }
	
	void FixedUpdate () {
        if (player.gameObject.activeInHierarchy)
        {
            // Normalizing and then scaling gives a fixed-length offset: a target straight to the
            // right gives (0.2, 0, 0). If the target sits exactly on the pupil, the offset is
            // zero.
            Vector3 vecLeft = (player.position - left.position).normalized * max;
            Vector3 vecRight = (player.position - right.position).normalized * max;
            // The small negative z places the pupil slightly in front of its socket.
            vecLeft.z = -0.0001f;
            vecRight.z = -0.0001f;
            left.localPosition = vecLeft;
            right.localPosition = vecRight;
        }
        else
        {
            left.localPosition = Vector3.zero;
            right.localPosition = Vector3.zero;
        }
	}
}
