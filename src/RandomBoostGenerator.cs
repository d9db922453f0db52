/*
 * Picks a random boost from those the player has unlocked and shows its sprite. Awake runs before
 * OnEnable, so lastOpenedBoost is set before the first roll. Unlocking compares Saver.currentLevel
 * with the thresholds in Saver.openBoost. The chosen index is handed to UIManager, and
 * _addRandomBoost increments the matching counter in Saver.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RandomBoostGenerator : MonoBehaviour
{
    [SerializeField]
    private GameObject startPanel;
    [SerializeField]
    private Sprite[] boostSprites;
    public int randomBoost { get; private set; }

    [SerializeField]
    private Image boostImg;

    [SerializeField]
    private UIManagerScript UIManager;

    /// <summary>
    /// Stays -1 until Awake sets it; the roll then covers indices 0 to this value.
    /// </summary>
    private int lastOpenedBoost = -1;

    public void randomizeBoost()
    {
        // The upper bound is exclusive, so with lastOpenedBoost 2 the result is 0 to 2.
        randomBoost = UnityEngine.Random.Range(0, lastOpenedBoost + 1);
    }

    private void OnEnable()
    {
        randomizeBoost();
        boostImg.sprite = boostSprites[randomBoost];
    }

    /// <summary>
    /// Returns the highest index whose threshold is below the level, or 0 if none is. For example,
    /// with thresholds {0,3,8,15,20,25,30} and level 9, the scan starts at index 5 and first
    /// returns at index 2 (9 &gt; 8). On a boss level the compared value is (level+1)*4, so level 2
    /// compares 12.
    /// </summary>
    private int findLastBoost()
    {
        int result = 0;
        for (int i = Saver.openBoost.Length - 2; i >= 0; i--) //стоп-бустер не включаем
        {
            if (!Saver.isBoss)
            {
                if (Saver.currentLevel > Saver.openBoost[i])
                {
                    return i;
                }
            }
            else
            {
                if ((Saver.currentLevel + 1) * 4 > Saver.openBoost[i])
                {
                    return i;
                }
            }
        }
        return result;
    }

    private void Awake()
    {
        lastOpenedBoost = findLastBoost();
    }

    public void addRandomBoost()
    {
        UIManager.addRandomBoost(randomBoost);
    }

    public void _addRandomBoost()
    {
        // Indices 0 to 5 each increment one Saver counter; any other value changes nothing.
        switch (randomBoost)
        {
            case 0:
                Saver.babah++;
                break;
            case 1:
                Saver.steroid++;
                break;
            case 2:
                Saver.godeMode++;
                break;
            case 3:
                Saver.net++;
                break;
            case 4:
                Saver.heinz++;
                break;
            case 5:
                Saver.health++;
                break;
        }
    }

    public void buttonClose()
    {
        Saver.isNeedDecreaseHeart = false;
        // Freezes game time before AsyncLoad loads scene 1.
        Time.timeScale = 0;
        AsyncLoad.instance.LoadButton(1);
    }

    public void buttonPlay()
    {
        startPanel.SetActive(false);
        // Resumes normal time once the start panel is dismissed.
        Time.timeScale = 1;
    }

}
