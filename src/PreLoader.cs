/*
 * At startup, raises background loading priority and deletes all saves when Saver.version is
 * empty. It then starts the first scene load and sends a first-launch event.
 */
using UnityEngine;

public class PreLoader : MonoBehaviour {

    private void Awake()
    {
        Application.backgroundLoadingPriority = ThreadPriority.High;

        if (Saver.version.Equals(string.Empty))
        {
            Menu._deleteAllSaves();
        }
    }

    void Start () {
        AsyncLoad.instance.StartCoroutine(AsyncLoad.instance.FirstLoadScene());
        AppFlyerManager.FirstLaunchEvent();
    }

}
