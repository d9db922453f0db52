/*
 * Shared base for the bosses. Awake picks the die object through setDieObject, measures the top
 * and right screen edges in world units from the main camera, finds the UI manager by object name,
 * registers itself as its bossController and places the die object. Start then calls startActions,
 * and die plays the death sound and runs moveToPlayer. Subclasses override these hooks to define
 * each boss's attack and kill.
 */
using UnityEngine;

public class BossController : MonoBehaviour
{
    [SerializeField] protected float speed = 1f;

    [SerializeField] protected float verticalRandomMax = 0.9f;
    protected Transform dieTransform;
    protected UIManagerScript UIManager;
    protected bool isRigth;

    protected float topBorder;
    protected float rightBorder;

    private Transform _playerTransform;

    protected GameObject dieObject;

    /// <summary>
    /// Caches the player's transform after the first successful lookup; while UIManager.player is
    /// null it returns null without caching, so a later call tries again.
    /// </summary>
    protected Transform playerTransform
    {
        get
        {
            if (_playerTransform == null)
            {
                if (UIManager.player == null)
                {
                    return null;
                }

                _playerTransform = UIManager.player.gameObject.transform;
            }

            return _playerTransform;
        }
    }

    protected virtual void Awake()
    {
        // setDieObject has to run first because dieTransform is taken from dieObject below and
        // randomizePosition moves it.
        setDieObject();
        topBorder = Camera.main.ViewportToWorldPoint(new Vector2(0, 1)).y;
        rightBorder = Camera.main.ViewportToWorldPoint(new Vector2(1, 0)).x;
        dieTransform = dieObject.transform;
        UIManager = GameObject.Find("UIManagerMainScene").GetComponent<UIManagerScript>();
        UIManager.bossController = this;
        randomizePosition();

    }

    private void Start()
    {
        startActions();
    }

    protected virtual void setDieObject()
    {
        dieObject = gameObject.transform.GetChild(0).gameObject;
    }

    protected virtual void startActions()
    {

    }

    public virtual void die()
    {
        SoundManager.instance.PlaySingle(playerTransform.gameObject.GetComponent<Player>().sounds.koluchDie);
        StartCoroutine(moveToPlayer());
    }

    protected virtual void randomizePosition()
    {
        dieTransform.position = new Vector3(dieTransform.position.x, topBorder * UnityEngine.Random.Range(-verticalRandomMax / 2, verticalRandomMax), 0);

        // Range(0, 2) on ints yields 0 or 1, so half the time the object moves by twice its |x|
        // and is mirrored; from x = -3 it lands at 3, on the other side.
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            dieTransform.position += new Vector3(Mathf.Abs(dieTransform.position.x) * 2, 0, 0);
            dieTransform.localScale = new Vector3(dieTransform.localScale.x * -1, 1, 1);
        }
    }

    protected virtual System.Collections.IEnumerator moveToPlayer()
    {
        yield break;
    }
}
