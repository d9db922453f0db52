/*
 * Spawns a wave of fish from the screen sides: the types, counts and speeds arrays are assigned
 * through the setters, and startGen expands them into a shuffled list of type indices that are
 * spawned one by one, spread evenly over gameTime, after the UI's start delay. Each fish enters
 * just beyond the left or right screen edge at a stepped depth and a chosen height, and gets a
 * constant horizontal velocity toward the other side. restartGen replays the same list at once,
 * without rebuilding it or waiting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyGeneration : MonoBehaviour
{

    private GameObject[] _types;

    private int[] _countTypes;

    private float[] _speedTypes;
    [SerializeField]
    private UIManagerScript UIManager;

    [SerializeField]
    private DinamicDifficult dinamicDifficult;

    private float _gameTimer;
    private float timeBeforeStart;

    private float leftBorder;
    private float rightBorder;
    private float topBorder;
    private float downBorder;

    /// <summary>
    /// Type indices in spawn order; type j appears countTypes[j] times.
    /// </summary>
    private List<int> list;

    private float fishZ;

    private float maxY;
    private float minY;

    /// <summary>
    /// Вероятность того что рыба нового подиума появится рядом с игроком,а не в глобально-рандомной точке (0-1f)
    /// </summary>
    public float probability = 0.3f;

    public float gameTime
    {
        get { return _gameTimer; }
        set { _gameTimer = value; }
    }

    public GameObject[] types
    {
        set { _types = value; }
    }

    public int[] countTypes
    {
        set { _countTypes = value; }
    }

    public float[] speedTypes
    {
        set { _speedTypes = value; }
    }

    #region GenegrationAtWave

    /// <summary>
    /// With counts {2,1} the list holds 0, 0, 1 before shuffling; countTypes needs at least as many
    /// entries as types.
    /// </summary>
    private void ruffleShuffle()
    {
        list = new List<int>();
        for (int j = 0; j < _types.Length; j++)
        {
            for (int i = 0; i < _countTypes[j]; i++)
            {
                list.Add(j);//тип рыбы
            }
        }

        list.Shuffle();
        list.Shuffle();
    }

    private void Awake()
    {
        leftBorder =
            Camera.main.ViewportToWorldPoint(new Vector2(0, 0)).x;
        rightBorder =
            Camera.main.ViewportToWorldPoint(new Vector2(1, 0)).x;
        topBorder =
            Camera.main.ViewportToWorldPoint(new Vector2(0, 1)).y;
        downBorder =
            Camera.main.ViewportToWorldPoint(new Vector2(0, 0)).y;

        // The vertical band used when a fish is aimed at the player's height.
        maxY = topBorder * 0.9f;
        minY = topBorder * -0.9f;
    }


    private float getRandomY()
    {
        /* маленький шанс, что рыба титульного подиума (наоборот больше 0-100)*/
        /* появится рядом с игроком                                           */
        if (UnityEngine.Random.Range(0, 101) <= probability * 100)
        {
            // Range(0, 101) yields 0 to 100, so with probability 0.3 the values 0 to 30 pass, 31
            // of 101 cases; the fish then starts at the player's height, kept within the band.
            return Mathf.Clamp(UIManager.player.transform.position.y, minY, maxY);
        }
        else
        {
            // Otherwise the height is random within the screen, pulled in by a sixteenth at each
            // edge.
            return UnityEngine.Random.Range(downBorder - (downBorder / 16), topBorder - (topBorder / 16));
        }
    }

    private void fishStart(GameObject fish, int type)
    {
        /*слева и справа - т.е. нерандомный берег(не левый или правый),
        с которого рыба появляется**/
        var isFromLeft = (Random.Range(0, 2) == 0);
        var constBorder = isFromLeft ? leftBorder : rightBorder; 

        // Depth steps by 0.1 and wraps back to 0 after passing 5, so consecutive fish get
        // different z values.
        fishZ += 0.1f;
        if (fishZ > 5)
        {
            fishZ = 0;
        }
        // The fish starts an eighth of the border's coordinate farther out; a left border at -8
        // gives x = -9, just off screen.
        var pos = new Vector3(constBorder + (constBorder / 8), getRandomY(), fishZ);
        fish.transform.position = pos;

        /*рыба будет двигаться вправо,если она слева на экране,
        или влево - если она появилась справа*/
        if (!isFromLeft)
        {
            // genereteAtTime has already made scale x negative, and subtracting twice x flips it
            // positive, so -1 becomes 1 for fish entering from the right.
            fish.transform.localScale -= new Vector3(fish.transform.localScale.x * 2, 0, 0);
        }
        fish.GetComponent<Rigidbody2D>().velocity = (isFromLeft ? Vector2.right : Vector2.left) * _speedTypes[type];
    }

    private IEnumerator genereteAtTime()
    {
        yield return new WaitForSeconds(timeBeforeStart);
        for (int count = 0; count < list.Count; count++)
        {
            // Gap between spawns: a 60 second timer and 30 fish give a 2 second gap.
            float spawnDelay = _gameTimer / list.Count;
            var obj = Instantiate(_types[list[count]]);
            var objTransform = obj.transform;

            if (objTransform.localScale.x > 0)
            {
                objTransform.localScale = new Vector3(-objTransform.localScale.x,
                    objTransform.localScale.y, objTransform.localScale.z);
            }

            objTransform.parent = gameObject.transform;
            fishStart(obj, list[count]);

            yield return new WaitForSeconds(spawnDelay);
        }
    }

    private void predStartSettings()
    {
        // The timer grows by the delay stored on the previous call before the new delay is read;
        // on the first call that stored delay is 0.
        _gameTimer += timeBeforeStart;
        timeBeforeStart = UIManager.timeBeforeStart;
        ruffleShuffle();
    }

    public void Start()
    {
        // probability is replaced at start with a value for the current level.
        probability = dinamicDifficult.getProbability(Saver.currentLevel);
    }

    /// <summary>
    ///При каждом запуске рыба появляется в разном порядке
    /// </summary>
    public void startGen()
    {
        predStartSettings();
        StartCoroutine(genereteAtTime());
    }

    private IEnumerator restartGenAtTime()
    {
        // Reuses the existing list, so startGen must have run first.
        for (int count = 0; count < list.Count; count++)
        {
            float spawnDelay = _gameTimer / list.Count;
            var obj = Instantiate(_types[list[count]]);
            var objTransform = obj.transform;
            if (objTransform.localScale.x > 0)
            {
                objTransform.localScale = new Vector3(-objTransform.localScale.x,
                    objTransform.localScale.y, objTransform.localScale.z);
            }

            objTransform.parent = gameObject.transform;
            fishStart(obj, list[count]);

            yield return new WaitForSeconds(spawnDelay);
        }
    }

    public void restartGen()
    {
        StartCoroutine(restartGenAtTime());
    }


    #endregion
}
