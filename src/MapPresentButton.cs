/*
 * Hands out one map present when clicked. The level index comes from the last character of the
 * object name and the episode from the name of ParentLevel. The entry is marked collected in
 * MapPresent and saved, and when the conditions hold the boost is granted and an icon animates
 * before the button is destroyed.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MapPresentButton : MonoBehaviour {

    [SerializeField] private GameObject ParentLevel;
    Transform tr;
    GameObject presentButtonImg;

    private void Awake()
    {
        tr = gameObject.transform;
        presentButtonImg = tr.GetChild(0).gameObject;
    }

    public void getPresent()
    {
        presentButtonImg.SetActive(false); //hide button image

        try
        {
            // The last name character must be a digit, e.g. a name ending in 2 gives level 2;
            // ParentLevel "Level3" gives episode 3, since createMap names episodes "Level" + i.
            var id          = int.Parse(name[name.Length - 1].ToString());
            var episodeId   = int.Parse(ParentLevel.name.Substring(5));

            var mapLevel = MapPresent.instance.serializeMapPresent.episodes[episodeId].level[id];
            // Marked and saved before the reward check, so a failure later in this method still
            // leaves the present collected.
            MapPresent.instance.serializeMapPresent.episodes[episodeId].level[id].isGetted = true;
            MapPresent.instance.save();

            if (mapLevel.count != 0 && !mapLevel.isGetted)
            {
                DataController.addBoostWithoutPriceStatic((int)mapLevel.token, mapLevel.count);
                showAnim((int)mapLevel.token);
            }
        }
        catch (System.Exception e)
        {
            // Any parse or index error is logged and the button is hidden, so it cannot be clicked
            // again.
            Debug.LogError("MapGetPresent error: " + e);
            gameObject.SetActive(false);
        }
    }

    void showAnim(int i)
    {
        var prefabPresent = (Resources.Load(@"MapPresents/" + i) as GameObject).transform;
        var obj = Instantiate(prefabPresent, tr);
        obj.localPosition = Vector3.zero; // for animation

        var seq = DOTween.Sequence();
        // The icon rises 40 units over 1 s, fades out over 0.3 s, and then the whole button object
        // is destroyed.
        seq.Append(obj.DOLocalMove(obj.localPosition + new Vector3(0f, 40f, 0f), 1f));
        seq.Append(obj.gameObject.GetComponent<Image>().DOFade(0f, 0.3f));
        seq.AppendCallback(() => { Destroy(gameObject); });
    }
}
