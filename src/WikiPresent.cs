/*
 * Grants a one-time coin reward for the wiki item named by fishID. The item must exist and have
 * map status Open. It is then marked Presented and this button's image is hidden. A spawned coin
 * rises and fades, and this object is destroyed. Money is added, the new-label count goes down,
 * and the item list is saved.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WikiPresent : MonoBehaviour
{

    public string fishID { get; set; }
    [SerializeField]
    private GameObject coinsPrefab;
    [SerializeField]
    private int countCoints;

    public void getPresent()
    {
        // Disabled first, so further taps cannot run the grant again while the coin animation
        // plays.
        gameObject.GetComponent<Button>().enabled = false;
        ItemState item = ItemInfo.getName(fishID);
        if (item != null)
        {
            if (item.mapStatus == OpenStatus.Open)
            {
                item.mapStatus = OpenStatus.Presented;

                gameObject.GetComponent<Image>().enabled = false;

                Transform coin = Instantiate(coinsPrefab, gameObject.transform).transform;
                Sequence seq = DOTween.Sequence();
                // The coin rises 40 local units over 1 s and then fades out over 0.3 s.
                seq.Append(coin.DOLocalMove(coin.localPosition + new Vector3(0, 40, 0), 1f));
                seq.Append(coin.gameObject.GetComponent<Image>().DOFade(0, 0.3f));
                seq.AppendCallback(() =>
                {
                    // The coin is a child of this object, so it is destroyed along with it.
                    Destroy(gameObject);
                });

                Saver.money += countCoints;
                Saver.newLabelCount--;
                ItemInfo.save();
            }
            else
            {
                // The item is not in Open map status: nothing is granted, the button stays
                // disabled and the object remains.
                Debug.LogError("multiple wiki present");
            }
        }
        else
        {
            Debug.LogError("getPresent error: " + fishID);

            Destroy(gameObject);
        }
    }

}
