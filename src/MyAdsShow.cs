/*
 * Button component that rebinds its click on each enable, so it asks MyAdsManager to show an ad of
 * the chosen type and hand over the serialized reward event. It also registers its waiter, so the
 * button is interactable only while an ad is ready. AdsType maps to a placement string, with
 * Defold and any unknown value giving an empty string.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class MyAdsShow : MonoBehaviour {
    Button button;

    [SerializeField] UnityEvent rewardedEvent;
    [SerializeField] GameObject waiter;


    [SerializeField] AdsType adsType;

    public enum AdsType {
        RewardedVideo,
        Defold
    }

    string getStringType(AdsType adsType) {
        switch (adsType) {
            case AdsType.RewardedVideo:
                return "rewardedVideo";


            case AdsType.Defold:
                return string.Empty;

            default:
                return string.Empty;
        }
    }

    void OnEnable() {
        button = gameObject.GetComponent<Button>();

        // Each activation registers the reward again, so the one from an earlier activation goes.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => {
            MyAdsManager.instance.ShowRewardedAd(rewardedEvent, getStringType(adsType));
        });

        MyAdsManager.instance.addWaiter(waiter, button);

    }
}
