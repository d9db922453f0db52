/*
 * Builds a physical rope at startup: Awake creates countJoint child objects, the last from the
 * worm prefab, links each one to the previous link through its DistanceJoint2D and links the first
 * to this object's Rigidbody2D. Update then redraws a line segment between neighbouring links
 * every frame. The prefabs must already carry Rigidbody2D and DistanceJoint2D, and the indices
 * used assume at least two joints.
 */
using UnityEngine;

public class CreateCord : MonoBehaviour
{

    [SerializeField]
    private GameObject wormPosition;
    [SerializeField]

    private int countJoint;
    [SerializeField]
    private GameObject jointPrefab;
    [SerializeField]
    private Material cordMaterial;
    [SerializeField]
    private float widthCord;
    [SerializeField]
    private float angularDrag;
    [SerializeField]
    private float linearDrag;
    [SerializeField]
    private GameObject wormPrefab;

    private Vector3 direction;
    private GameObject[] joints;
    private LineRenderer[] renderers;

    void Update()
    {
        renderingCord();
    }

    private void create()
    {

        direction = wormPosition.transform.position - transform.position;
        float magnitude = direction.magnitude;
        // Links are spaced evenly: a worm 10 units away with countJoint 5 gives links 2 units
        // apart, placed at 2, 4, 6 and 8 along the direction; the worm object itself is not
        // positioned here.
        float dist = magnitude / countJoint;

        joints = new GameObject[countJoint];

        for (int i = 0; i < joints.Length; i++)
        {
            if (i == joints.Length - 1)
            {
                joints[i] = Instantiate(wormPrefab, transform);
                joints[i].name = "NewPlayer";
            }
            else
            {
                joints[i] = Instantiate(jointPrefab, transform);
            }
        }

        for (int i = 0; i < joints.Length - 1; i++)
        {
            joints[i].transform.localPosition = (direction.normalized * dist) * (i + 1);
            // Only the non-worm links get a LineRenderer; each one draws the segment from itself
            // back to the previous link, or to this object for link 0.
            joints[i].AddComponent<LineRenderer>();
            var lines = joints[i].GetComponent<LineRenderer>();
            lines.material = cordMaterial;
            lines.startWidth = widthCord;

            joints[i].GetComponent<Rigidbody2D>().angularDrag = angularDrag;
            joints[i].GetComponent<Rigidbody2D>().drag = linearDrag;
        }

        for (int i = 1; i < joints.Length; i++)
        {
            var distJoint = joints[i].GetComponent<DistanceJoint2D>();
            distJoint.connectedBody = joints[i - 1].GetComponent<Rigidbody2D>();
            distJoint.distance = dist;
            distJoint.enableCollision = false;
        }
        // Closes the chain at the anchor, so link 0 hangs from this object at the same spacing as
        // the others.
        joints[0].GetComponent<DistanceJoint2D>().connectedBody = gameObject.GetComponent<Rigidbody2D>();
        joints[0].GetComponent<DistanceJoint2D>().distance = dist;
        joints[joints.Length-2].name = "LastJoint";
    }

    private void renderingCord()
    {

        int count;

        // Once the worm at the end has been destroyed, its slot is skipped so the loop never reads
        // it.
        if(joints[joints.Length-1]==null)
        {
            count = joints.Length - 1;
        }
        else
        {
            count = joints.Length;
        }

        for (int i = 1; i < count; i++)
        {
            // Segment i joins link i to link i-1; renderers for the last slot is the worm's
            // LineRenderer, if its prefab has one.
            renderers[i].SetPosition(0, joints[i].transform.position);
            renderers[i].SetPosition(1, joints[i - 1].transform.position);
        }

        joints[0].GetComponent<LineRenderer>().SetPosition(0, joints[0].transform.position);
        joints[0].GetComponent<LineRenderer>().SetPosition(1, transform.position);
    }

    private void Awake()
    {
        create();
        // Renderers are cached only after create, because create is what fills joints.
        renderers = new LineRenderer[joints.Length];

        for (int i = 0; i < joints.Length; i++)
        {
            renderers[i] = joints[i].GetComponent<LineRenderer>();
        }
    }
}
