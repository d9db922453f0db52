/*
 * Sets up a level scene from the static Saver state. It copies the current level's fish setup into
 * the enemy generator, and copies the level's duration into both the generator and the UI. In boss
 * mode it spawns a boss prefab from Resources; otherwise it schedules falling bonus objects at
 * random times. Awake computes camera borders that boostGeneration later reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelMeneger : MonoBehaviour
{
    [SerializeField]
    private EnemyGeneration eg;
    [SerializeField]
    private UIManagerScript UIManager;
    [SerializeField]
    private Level[] levels;
    [SerializeField]
    private Level[] levelsBoss;

    private float leftBorder;
    private float rightBorder;
    private float topBorder;
    private float timer;

    /// <summary>
    /// Splits the level's Fish entries into three parallel arrays, so index i of count, speed and
    /// prefab describes one fish kind.
    /// </summary>
    private void setTransition()
    {
        // A level of -1 is reset to 0 so the array lookups below stay in range.
        if (Saver.currentLevel == -1)
        {
            Debug.LogError("Current level erroe");
            Saver.currentLevel = 0;
        }
        Fish[] fishes = levels[Saver.currentLevel].fishes;
        int[] countT = new int[fishes.Length];
        float[] speedT = new float[fishes.Length];
        GameObject[] typesT = new GameObject[fishes.Length];
        for (int i = 0; i < fishes.Length; i++)
        {
            countT[i] = fishes[i].count;
            speedT[i] = fishes[i].speed;
            typesT[i] = fishes[i].prefab;
        }
        eg.types = typesT;
        eg.speedTypes = speedT;
        eg.countTypes = countT;
        if (!Saver.isBoss)
        {
            eg.gameTime = levels[Saver.currentLevel].gameTime;
            UIManager.timeGame = levels[Saver.currentLevel].gameTime;
        }
        else
        {
            eg.gameTime = levelsBoss[Saver.currentLevel].gameTime;
            UIManager.timeGame = levelsBoss[Saver.currentLevel].gameTime;
        }
    }

    private void Awake()
    {
        setTransition();
        if (Saver.isBoss)
        {
            eg.gameObject.SetActive(false);
            // The resource path comes from the level index, so level 2 loads "Boss/Boss2".
            GameObject boss = Instantiate(Resources.Load("Boss/Boss" + Saver.currentLevel) as GameObject);
            boss.name = "Boss" + Saver.currentLevel;
            UIManager.buttonBabah.SetActive(false);
            UIManager.buttonNet.SetActive(false);
        }

        // World-space edges of the camera view, used to place bonus drops.
        leftBorder = Camera.main.ViewportToWorldPoint(new Vector2(0, 0)).x;
        rightBorder = Camera.main.ViewportToWorldPoint(new Vector2(1, 0)).x;
        topBorder = Camera.main.ViewportToWorldPoint(new Vector2(0, 1)).y;
    }
    private void Start()
    {      
        if (!Saver.isBoss)
        {
            boostGen();
        }
    }
    public void DictinaryFindSave()
    {
        DictinaryGenerator.levels = levels;
        DictinaryGenerator.find();
        DictinaryGenerator.print();
    }

    /// <summary>
    /// Picks countBonus whole-second drop times. Random.Range with ints excludes the max, so a
    /// gameTime of 30 gives values from 4 to 25. Sorting lets dropTrace wait for each time in turn.
    /// </summary>
    private void boostGen()
    {
        List<int> glist = new List<int>();
        Level[] levelT = Saver.isBoss ? levelsBoss : levels;
        for (int i = 0; i < levelT[Saver.currentLevel].countBonus; i++)
        {
            glist.Add(Random.Range(4, levelT[Saver.currentLevel].gameTime - 4));
        }
        glist.Sort();
        StartCoroutine(dropTrace(glist));
    }

    private IEnumerator dropTrace(List<int> glist)
    {
        timer = 0;
        for (int i = 0; i < glist.Count; i++)
        {
            // The timer advances in 0.3 s steps, so a target of 5 fires at about 5.1 s.
            while (timer < glist[i])
            {
                yield return new WaitForSeconds(0.3f);
                timer += 0.3f;
            }
            // Started without waiting, so several drops can fall at once.
            StartCoroutine(boostGeneration());
        }
    }

    private IEnumerator boostGeneration()
    {
        int boostC = 6;
        GameObject boost = Instantiate(Resources.Load(boostC + ""), this.transform) as GameObject;
        // Spawns 10% above the top edge, within 80% of the horizontal span.
        float distTop = topBorder * 1.1f;
        boost.transform.position = new Vector3(Random.Range(leftBorder * 0.8f, rightBorder * 0.8f), distTop, 0);

        Transform pos = boost.transform;
        // Falls one world unit per second until |y| passes distTop, or until the object is
        // destroyed elsewhere.
        while (pos != null && Mathf.Abs(pos.position.y) <= distTop)
        {
            pos.position -= new Vector3(0, Time.deltaTime, 0);
            yield return new WaitForFixedUpdate();
        }
        if (boost != null) Destroy(boost);
    }

    /// <summary>
    /// Adds the level's reward to Saver.money and returns the amount added.
    /// </summary>
    public int addMoneyAtLevel(bool isBoss)
    {
        int add;
        if (!isBoss)
        {
            add = levels[Saver.currentLevel].countMoney;
            Saver.money += add;
        }
        else
        {
            add = levelsBoss[Saver.currentLevel].countMoney;
            Saver.money += add;
        }
        return add;
    }

}
