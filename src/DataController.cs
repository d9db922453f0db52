/*
 * Links the persisted game state in the static Saver class to the shop and in-game UI. It holds
 * references to counters, progress bars and item buttons, and its handlers rewrite those labels
 * and the ShadowController empty flags from new counts. The paid purchase methods check
 * Saver.money against prices from Saver's tables, then either deduct the cost, raise the boost
 * count or level and refresh labels, or open shop popup 2 when money is short. The use methods
 * spend one charge and trigger the effect through UIManagerScript or Babah. Awake publishes the
 * static instance, hands itself to Saver, loads saved data and fills bars and price labels; Start
 * then caches SoundManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class DataController : MonoBehaviour
{
    /// <summary>
    /// Counters indexed by resource: 0 shows heinz, 1 health and 2 money, as written by
    /// heinzChange, HealthChange and moneyChange.
    /// </summary>
    [SerializeField]
    private Text[] specialBoostCount;
    [SerializeField]
    private Image heartsBarImage;
    [SerializeField]
    private ParticleSystem heartsDecreaseParticle;
    [SerializeField]
    private Image[] boostButton1;
    [SerializeField]
    private Image[] boostButton2;
    [SerializeField]
    private UIManagerScript UIManager;
    [SerializeField]
    private Babah babahScript;
    /// <summary>
    /// One bar per boost, filled as level / 7; the same index selects the column in Saver's price
    /// and level matrices.
    /// </summary>
    [SerializeField]
    private Image[] boostProgressImg;
    [SerializeField]
    private Text[] boostLevelUpCount;
    /// <summary>
    /// Parallel to itemsGS by boost index: _setItemColorState shows the parts of one and hides
    /// those of the other.
    /// </summary>
    [SerializeField]
    private Item[] items;
    [SerializeField]
    private ItemGS[] itemsGS;
    private Shop shop;
    private Map map;
    [SerializeField]
    private ShadowController shadowController;
    private SoundManager sm;

    [SerializeField]
    private GameObject[] hidenHearts;
    [SerializeField]
    private GameObject heartSprite;
    [SerializeField]
    private Transform particleTransform;

    public static DataController instance;
    private static Dictionary<string, int> ub;

    /// <summary>
    /// Counters indexed by boost: 0 babah, 1 steroid, 2 god mode, 3 net.
    /// </summary>
    public Text[] boostCont;

    public void showHeartsDecreaseParticle()
    {
        StartCoroutine(showParticle());
    }

    /// <summary>
    /// Moves the particle anchor from the hearts bar to the world origin over about one second of
    /// unscaled time, so it still runs when Time.timeScale is zero. It then hides the heart sprite
    /// and plays the particle with its children. Nothing happens when hearts are at or below 0.1.
    /// </summary>
    private IEnumerator showParticle()
    {
        if (heartsDecreaseParticle != null && Saver.hearts > 0.1f)
        {
            particleTransform.position = heartsBarImage.transform.position;
            heartSprite.SetActive(true);
            Vector3 stPos = particleTransform.position;
            // t stops below 1, so the last frame leaves the anchor close to the origin but not
            // exactly on it.
            for (float t = 0; t < 1; t += Time.unscaledDeltaTime)
            {
                particleTransform.position = Vector3.Lerp(
                    stPos,
                    Vector3.zero,
                    t
                );
                yield return new WaitForEndOfFrame();
            }

            heartSprite.SetActive(false);
            heartsDecreaseParticle.Play(true);
        }
    }

    public void moneyChange(int value)
    {
        // Label errors, such as a short array, are swallowed here without logging.
        try
        {
            // Shortened only above 100000: 100000 shows as is, while 250000 becomes "250к".
            specialBoostCount[2].text = toFormatK(value, 100000);
        }
        catch (System.Exception)
        {
        }
    }

    public void HealthChange(int value)
    {
        try
        {
            specialBoostCount[1].text = value.ToString();
        }
        catch (System.Exception)
        {
            Debug.Log("changeHealth error");
        }
    }

    public void heinzChange(int value)
    {
        try
        {
            specialBoostCount[0].text = value.ToString();
        }
        catch (System.Exception)
        {
            Debug.Log("heinzChange error");
        }
        // The flag is updated even when the label update failed, and it is true only when value is
        // exactly zero.
        if (shadowController != null)
        {
            shadowController.isHeinzEmpty = (value == 0);
        }
    }

    public void babahChange(int value)
    {
        try
        {
            boostCont[0].text = value.ToString();
        }
        catch (System.Exception)
        {
        }
        if (shadowController != null)
        {
            shadowController.isBabahEmpty = (value == 0);
        }
    }

    public void steroidChange(int value)
    {
        try
        {
            boostCont[1].text = Saver.steroid.ToString();
        }
        catch (System.Exception)
        {
        }
        if (shadowController != null)
        {
            shadowController.isSteroidEmpty = (Saver.steroid == 0);
        }
    }

    public void godModeChange(int value)
    {
        try
        {
            boostCont[2].text = value.ToString();
        }
        catch (System.Exception)
        {
        }
        if (shadowController != null)
        {
            shadowController.isGodModeEmpty = (value == 0);
        }
    }

    public void netChange(int value)
    {
        try
        {
            boostCont[3].text = value.ToString();
        }
        catch (System.Exception)
        {
        }
        if (shadowController != null)
        {
            shadowController.isNetEmpty = (value == 0);
        }
    }

    public void heartsChange(float value)
    {
        if (heartsBarImage != null)
        {
            heartsBarImage.fillAmount = value;
        }
    }

    void Awake()
    {
        // Shop and Map are looked up on this same GameObject; shop.onPopup is used later by every
        // paid purchase, so a missing Shop component breaks those paths.
        instance = this;
        Saver.dataController = this;
        Saver.downloadAll();
        shop = gameObject.GetComponent<Shop>();
        map = gameObject.GetComponent<Map>();
        if (boostProgressImg != null)
        {
            for (int i = 0; i < boostProgressImg.Length; ++i)
            {
                // Example: level 3 fills 3 / 7 ≈ 0.43 of the bar, and level 7 fills it completely.
                boostProgressImg[i].fillAmount = Saver.boostProgressIntValue(i) / 7f;
            }
        }
        if (items != null)
        {
            for (int i = 0; i < items.Length; ++i)
            {
                // Child 1 of each green object holds the price text, so its order among the
                // children matters.
                items[i].green
                    .transform
                    .GetChild(1)
                    .gameObject
                    .GetComponent<Text>()
                    .text = Saver.boostPrice[i].ToString();
            }
        }
        if (boostLevelUpCount != null)
        {
            for (int i = 0; i < boostLevelUpCount.Length; ++i)
            {
                // Level -1 is not a valid matrix row, so those boosts keep their current label.
                if (Saver.boostProgressIntValue(i) == -1)
                    continue;
                // The matrix is indexed [level, boost]. A zero entry marks that no further level
                // exists, so the localized "Common/lb_max" term is shown instead.
                int price = Saver.boostLevelUpPriceMatrix[Saver.boostProgressIntValue(i), i];
                if (price != 0)
                {
                    boostLevelUpCount[i].text = price.ToString();
                }
                else
                {
                    boostLevelUpCount[i].text = I2.Loc.LocalizationManager.GetTermTranslation("Common/lb_max");
                }

            }
        }
    }

    void Start()
    {
        sm = SoundManager.instance;
    }

    /// <summary>
    /// Reads the price back from the text of the button's child 1; if that text does not parse as
    /// an integer, nothing happens. Otherwise it unlocks the item, charges the price, raises
    /// progress by one and shows boostLevelUpStartPrice, shortened above 1000.
    /// </summary>
    public void setItemColorStateButton(int i)
    {
        int price;
        if (
            int.TryParse(
                itemsGS[i].button.transform.GetChild(1).gameObject.GetComponent<Text>().text,
                out price
            )
        )
        {
            // Same as money >= price: with 500 money and a price of 500, the purchase goes
            // through.
            if (Saver.money - price >= 0)
            {
                _setItemColorState(i, true);

                Saver.money -= price;
                _addBoostProgress(i);
                boostLevelUpCount[i].text = toFormatK(Saver.boostLevelUpStartPrice[i], 1000);
            }
            else
            {
                shop.onPopup(2);
            }
        }
    }
    /// <summary>
    /// true shows the bought view (bar, gray, green and yellow parts of items[i]) and hides the
    /// itemsGS purchase controls; false does the reverse.
    /// </summary>
    public void _setItemColorState(int i, bool state = false)
    {
        items[i].bar.SetActive(state);
        items[i].gray.SetActive(state);
        items[i].green.SetActive(state);
        items[i].yelow.SetActive(state);

        itemsGS[i].yelow.SetActive(!state);
        itemsGS[i].text.SetActive(!state);
        itemsGS[i].button.SetActive(!state);
        itemsGS[i].back.SetActive(!state);
    }

    /// <summary>
    /// Buys one charge of boost 0–3 at Saver.boostPrice[i] truncated to int. The key names the
    /// boost for AppFlyerManager.BuyForGold, which is called after the switch whichever case ran.
    /// </summary>
    public void addBoost(int i)
    {
        SoundManager.instance.PlaySingle(SoundManager.instance.buttonSounds[0]);
        string key = string.Empty;
        switch (i)
        {
            case 0:
                if (Saver.money - ((int)Saver.boostPrice[i]) >= 0)
                {
                    Saver.babah++;
                    Saver.money -= (int)Saver.boostPrice[i];
                    key = "Dynamite";
                }
                else
                {
                    shop.onPopup(2);
                }
                break;
            case 1:
                if (Saver.money - ((int)Saver.boostPrice[i]) >= 0)
                {
                    Saver.steroid++;
                    Saver.money -= (int)Saver.boostPrice[i];
                    key = "Steroid";
                }
                else
                {
                    shop.onPopup(2);
                }
                break;
            case 2:
                if (Saver.money - ((int)Saver.boostPrice[i]) >= 0)
                {
                    Saver.godeMode++;
                    Saver.money -= (int)Saver.boostPrice[i];
                    key = "Cage";
                }
                else
                {
                    shop.onPopup(2);
                }
                break;
            case 3:
                if (Saver.money - ((int)Saver.boostPrice[i]) >= 0)
                {
                    Saver.net++;
                    Saver.money -= (int)Saver.boostPrice[i];
                    key = "FishNet";
                }
                else
                {
                    shop.onPopup(2);
                }
                break;
            default:
                Debug.LogError("addBoost error");
                break;
        }

        AppFlyerManager.BuyForGold(key);
    }

    /// <summary>
    /// Adds count to the store selected by i (0–3 boosts, 4 heinz, 5 health, 6 money) with no
    /// sound, price or ShadowController update; any other index only logs an error.
    /// </summary>
    public static void addBoostWithoutPriceStatic(int i, int count)
    {
        switch (i)
        {
            case 0:
                Saver.babah += count;
                break;
            case 1:
                Saver.steroid += count;
                break;
            case 2:
                Saver.godeMode += count;
                break;
            case 3:
                Saver.net += count;
                break;
            case 4:
                Saver.heinz += count;
                break;
            case 5:
                Saver.health += count;
                break;
            case 6:
                Saver.money += count;
                break;
            default:
                Debug.LogError("addBoostWithoutPrice error");
                break;
        }
    }

    /// <summary>
    /// Free single reward with the same index mapping, except that index 6 adds 20 money.
    /// </summary>
    public void addBoostWithoutPrice(int i)
    {
        SoundManager.instance.PlaySingle(UIManager.soundUI.addBoost);
        switch (i)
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
            case 6:
                Saver.money += 20;
                break;
            default:
                Debug.LogError("addBoostWithoutPrice error");
                break;
        }
        // Indexes 5 and 6 have no shadow to unlock, so they stop here.
        if (i > 4)
        {
            return;
        }

        // After a single increment, a count of exactly 1 means the store went from empty to one,
        // and that is when the shadow for the item is unlocked.
        if (Saver.getBoostCount(i) == 1)
        {
            shadowController.plusOneShodowUnblock(i);
        }
    }

    /// <summary>
    /// useSteroid, useHeinz, useGodMode, useNet and useBabah each spend one charge only when at
    /// least one is left, then trigger the effect; at zero they do nothing.
    /// </summary>
    public void useSteroid()
    {
        if (Saver.steroid > 0)
        {
            Saver.steroid--;
            UIManager.steroid();
        }
    }
    public void useHeinz()
    {
        if (Saver.heinz > 0)
        {
            Saver.heinz--;
            UIManager.heinz();
        }
    }
    public void useGodMode()
    {
        if (Saver.godeMode > 0)
        {
            Saver.godeMode--;
            UIManager.godMode();
        }
    }
    public void useNet()
    {
        if (Saver.net > 0)
        {
            Saver.net--;
            UIManager.fishNet();
        }
    }
    public void useBabah()
    {
        if (Saver.babah > 0)
        {
            Saver.babah--;
            babahScript.buttonOn();
        }
    }

    /// <summary>
    /// Raises the level without charging and without refreshing boostProgressImg, unlike
    /// _addBoostProgress.
    /// </summary>
    public void addBoostLevelWithoutPrice(int i)
    {
        Saver.boostProgressIntValue(i, Saver.boostProgressIntValue(i) + 1);
    }

    private void _addBoostProgress(int i)
    {
        Saver.boostProgressIntValue(i, Saver.boostProgressIntValue(i) + 1);
        // The fill follows the new level; for example, going from 4 to 5 moves the bar from 4/7 to
        // 5/7.
        boostProgressImg[i].fillAmount = Saver.boostProgressIntValue(i) / 7f;
    }

    public void addBoostLevel(int i)
    {
        SoundManager.instance.PlaySingle(SoundManager.instance.buttonSounds[0]);
        // Price of moving from the current level to the next, read from the [level, boost] matrix
        // as an ObscuredInt and cast to int for the arithmetic.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt price = Saver.boostLevelUpPriceMatrix[Saver.boostProgressIntValue(i), i];

        // Level 7 is the cap; at 7 the button does nothing beyond the sound.
        if (Saver.boostProgressIntValue(i) < 7)
        {
            if (Saver.money - (int)(price) >= 0)
            {
                // Progress is raised before the next price is read, so nextPrice belongs to the
                // new level.
                _addBoostProgress(i);
                Saver.money -= (int)(price);

                CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nextPrice =
                    Saver.boostLevelUpPriceMatrix[Saver.boostProgressIntValue(i), i];
                // A zero price at the new level means the maximum is reached: the label switches
                // to the localized max term, its font shrinks by 10, and the method returns.
                if ((int)nextPrice == 0)
                {
                    boostLevelUpCount[i].text = I2.Loc.LocalizationManager.GetTermTranslation("Common/lb_max");
                    boostLevelUpCount[i].fontSize -= 10;
                    return;
                }
                else
                {
                    boostLevelUpCount[i].text = nextPrice.ToString();
                }
            }
            else
            {
                shop.onPopup(2);
            }
        }
    }

    /// <summary>
    /// Integer division truncates, so 123456 with maxValue 100000 gives "123к"; values at or below
    /// maxValue stay whole.
    /// </summary>
    public string toFormatK(int value, int maxValue)
    {
        if (value > maxValue)
        {
            return (value / 1000).ToString() + "к";
        }
        return value.ToString();
    }

    /// <summary>
    /// Direct credit with no price or sound; buyHelth and buyHeinz do the same for their stores.
    /// </summary>
    public void buyMoney(int count)
    {
        Saver.money += count;
    }

    public void buyHelth(int count)
    {
        Saver.health += count;
    }

    public void buyHeinz(int count)
    {
        Saver.heinz += count;
    }

    /// <summary>
    /// Revives for free while Saver.isHealthTutor is 0, or outside a boss fight on level 0
    /// (&amp;&amp; binds before ||). Otherwise it spends one health or, with none left, shows the
    /// swap popup.
    /// </summary>
    public void useHealthResp()
    {
        if (Saver.isHealthTutor == 0 || 
            !Saver.isBoss && Saver.currentLevel == 0)
        {
            UIManager.health();
            return;
        }

        if (Saver.health > 0)
        {
            Saver.health--;
            UIManager.health();
        }
        else
        {
            UIManager.swapPopup();
        }
    }
    /// <summary>
    /// Restarting always costs one health, refills hearts through Saver.incHearts and repeats the
    /// level; with no health left it shows the swap popup instead.
    /// </summary>
    public void useHealthRepeat()
    {
        if (Saver.health > 0)
        {
            Saver.health--;
            Saver.incHearts();
            UIManager.repeatLevel();
        }
        else
        {
            UIManager.swapPopup();
        }
    }

    /// <summary>
    /// Copies per-level stats from Saver.boostLevelMatrix[level, boost] into the babah radius and
    /// the steroid, god mode and fish net durations; a level of -1 leaves the current value
    /// untouched.
    /// </summary>
    public void updateBoostProgress()
    {
        int buff = Saver.boostProgressIntValue(0); // babah
        if (buff != -1)
        {
            babahScript.radius = Saver.boostLevelMatrix[buff, 0];
        }

        buff = Saver.boostProgressIntValue(1); // steroid
        if (buff != -1)
        {
            UIManager.steroidTime = Saver.boostLevelMatrix[buff, 1];
        }

        buff = Saver.boostProgressIntValue(2); // godMode
        if (buff != -1)
        {
            UIManager.godModeTime = Saver.boostLevelMatrix[buff, 2];
        }

        buff = Saver.boostProgressIntValue(3); // fishnet
        if (buff != -1)
        {
            UIManager.fishNetTime = Saver.boostLevelMatrix[buff, 3];
        }
    }

    /// <summary>
    /// Uses sm, which is only set in Start, so Start must have run first.
    /// </summary>
    public void voiceButton(int i)
    {
        sm.PlaySingle(sm.buttonSounds[i]);
    }

    /// <summary>
    /// Both string overloads only forward the product id to Purchaser; crediting is done separately
    /// in buyProductConsumable.
    /// </summary>
    public void buyConsunable(string id)
    {
        Purchaser.instance.OnPurchaseClicked(id);
    }
    public void buyMoney(string id)
    {
        Purchaser.instance.OnPurchaseClicked(id);
    }

    /// <summary>
    /// Credits the store for a purchased product id. The credited amount can differ from the number
    /// in the id: "money.1000" adds 5,000 and "money.10500" adds 52,000. Unknown ids only log, and
    /// the success event is still sent with the raw id.
    /// </summary>
    public void buyProductConsumable(Product p)
    {
        switch (p.definition.id)
        {
            case "health.10":
                Saver.health += 10;
                break;
            case "health.24":
                Saver.health += 24;
                break;
            case "health.60":
                Saver.health += 60;
                break;
            case "health.120":
                Saver.health += 120;
                break;
            case "heinz.15":
                Saver.heinz += 15;
                break;
            case "heinz.36":
                Saver.heinz += 36;
                break;
            case "heinz.90":
                Saver.heinz += 90;
                break;
            case "heinz.160":
                Saver.heinz += 160;
                break;
            case "money.1000":
                Saver.money += 5_000;
                break;
            case "money.3600":
                Saver.money += 18_000;
                break;
            case "money.7000":
                Saver.money += 35_000;
                break;
            case "money.10500":
                Saver.money += 52_000;
                break;
            case "money.16000":
                Saver.money += 80_000;
                break;
            case "money.25500":
                Saver.money += 125_000;
                break;
            case "money.45000":
                Saver.money += 225_000;
                break;
            case "money.100000":
                Saver.money += 500_000;
                break;
            default:
                Debug.Log("buyHealthConsumable error");
                break;
        }

        AppFlyerManager.SuccessPurchaseEvent(p.definition.id);
    }

    /// <summary>
    /// Called when a purchase fails.
    /// </summary>
    public void purchaseFail(Product p, PurchaseFailureReason purchaseFailureReason)
    {
        if (p != null)
            Debug.Log("purchaseFail: " + p.transactionID + " " + purchaseFailureReason);
        else
            Debug.Log("purchaseFail: " + purchaseFailureReason);

        // One-entry dictionary mapping the product id, or "EmptyProduct" when there is no product,
        // to the name of the failure reason.
        var d = new System.Collections.Generic.Dictionary<string, string>();

        string key = "EmptyProduct";
        if (p != null)
            key = p.definition.id;

        d.Add(key, purchaseFailureReason.ToString());
        AppFlyerManager.FailPurchaseEvent(d);
    }

    /// <summary>
    /// Applies the same active state to every object in hidenHearts; a null array is ignored.
    /// </summary>
    public void changeHeartsImg(bool value)
    {
        if (hidenHearts != null)
        {
            // включить отключить ненужные виды сердечек
            foreach (var item in hidenHearts)
            {
                item.SetActive(value);
            }
        }
    }
}
