/*
 * Keeps one persistent ads manager that polls ad readiness twice a second and mirrors it onto
 * registered waiter objects and their buttons: while no ad is ready, the waiter is shown and the
 * button disabled. Waiters and buttons live in two parallel lists kept index-aligned, and pairs
 * whose objects were destroyed are pruned before each use. ShowRewardedAd shows the given
 * placement when it is ready and remembers the reward event, which HandleShowResult invokes only
 * after a finished view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Events;


public class MyAdsManager : MonoBehaviour {
    //DontDestroyOnLoad instance

    //======визначения готовности розвідки + добавления в коментарии===========
    public static MyAdsManager instance;
    bool _isReady;
    /// <summary>
    /// Every assignment pushes the value to all registered waiters, which is why loadChecker
    /// assigns only when the polled value differs.
    /// </summary>
    bool isReady {
        get { return _isReady; }
        set {
            _isReady = value;
            setWaiterState(value);
        }
    }

    List<Button> buttons;
    List<GameObject> waiters;

    public void addWaiter(GameObject waiter, Button button) {
        removeDestroyed();
        // A waiter that is already registered is skipped, so each waiter appears once, paired with
        // the button from its first registration.
        if (!waiters.Contains(waiter)) {
            setOneWaiterState(isReady, waiter, button);
            buttons.Add(button);
            waiters.Add(waiter);
        }
    }

    /// <summary>
    /// Shows the waiter and disables the button while isReady is false, and the reverse once it is
    /// true.
    /// </summary>
    void setOneWaiterState(bool state, GameObject waiter, Button button) {
        waiter.SetActive(!isReady);
        button.interactable = isReady;
    }

    // Waiters of a scene that was unloaded are destroyed while this manager lives on.
    void removeDestroyed() {
        // Walks backwards so RemoveAt never shifts an index still to be visited; a pair goes if
        // either side is destroyed, which keeps both lists aligned.
        for (int i = waiters.Count - 1; i >= 0; i--) {
            if (waiters[i] == null || buttons[i] == null) {
                waiters.RemoveAt(i);
                buttons.RemoveAt(i);
            }
        }
    }

    void setWaiterState(bool state) {
        removeDestroyed();
        for (int i = 0;i<waiters.Count;i++) {
            setOneWaiterState(state, waiters[i], buttons[i]);
        }
    }
    //===========================================================

    private void Awake() {
        // The first manager becomes the shared instance; a later copy destroys its own object.
        if (instance == null) {

            //if not, set instance to this
            instance = this;
        }

        //If instance already exists and it's not this:
        else if (instance != this) {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        waiters = new List<GameObject>();
        buttons = new List<Button>();
    }

    void Start() {
        isReady = false;
        StartCoroutine(loadChecker());

    }

    IEnumerator loadChecker() {
        while (true) {
            bool ready = Advertisement.IsReady();
            if (ready != isReady) {
                isReady = ready;
            }
            // Real-time wait, so checks continue even when timeScale is 0.
            yield return new WaitForSecondsRealtime(1f / 2);
        }
    }

    UnityEvent curentEvent;

    public void ShowRewardedAd(UnityEvent rewardedEvent, string adsType) {
        if (Advertisement.IsReady(adsType)) {
            curentEvent = rewardedEvent;
            // Only one event is held, so a second show before the first result arrives replaces
            // the reward.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(adsType, options);
            
            AppFlyerManager.RunAdsEvent();
        }
        else Debug.Log(adsType + "doesn`t ready");
    }

    void HandleShowResult(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // The reward fires only on a finished view; skipped and failed results grant
                // nothing.
                curentEvent.Invoke();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
        // Every outcome, including skips and failures, is reported by its enum name.
        AppFlyerManager.ResultAdsEvent(result.ToString());
    }
}
