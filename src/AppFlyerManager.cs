/*
 * Static wrapper that reports game events to AppsFlyer. Init configures the SDK with key and app
 * ID before init is called. Each other method sends one named event, with "Nothing" as the value
 * where there is no detail. Level events read Saver's counters at the moment of the call.
 */
using System.Collections.Generic;
using UnityEngine;
using AppsFlyerSDK;

public static class AppFlyerManager
{
    public static void Init()
    {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
    }

    public static void FirstLaunchEvent()
    {
        AppsFlyer.trackAppLaunch();
        AppsFlyer.trackEvent("LaunchGame", "Nothing");
    }

    public static void OpenShopEvent()
    {
        AppsFlyer.trackEvent("OpenShop", "Nothing");
    }

    /// <summary>
    /// This is the only event sent with a key–value dictionary rather than a single string.
    /// </summary>
    public static void FailPurchaseEvent(Dictionary<string, string> data)
    {
        AppsFlyer.trackRichEvent("FailPurchase", data);
    }

    public static void SuccessPurchaseEvent(string item)
    {
        AppsFlyer.trackEvent("SuccessPurchase", item);
    }

    public static void BuyForGold(string item)
    {
        AppsFlyer.trackEvent("BuyForGold", item);
    }

    public static void RunAdsEvent()
    {
        AppsFlyer.trackEvent("RunAds", "Nothing");
    }

    public static void ResultAdsEvent(string data)
    {
        AppsFlyer.trackEvent("ResultAds", data);
    }

    public static void WinLevelEvent()
    {
        // The reported level also counts bosses killed: currentLevel 4 with 2 bosses killed gives
        // "Current level: 7", while the boss events below add only 1 and give 5.
        AppsFlyer.trackEvent("WinLevel", "Current level: " + (Saver.currentLevel + 1 + Saver.bossCountKilled).ToString());
    }

    public static void WinBossEvent()
    {
        AppsFlyer.trackEvent("WinBoss", "Current level: " + (Saver.currentLevel + 1).ToString());
    }

    public static void FailLevelEvent()
    {
        AppsFlyer.trackEvent("FailLevel", "Current level: " + (Saver.currentLevel + 1 + Saver.bossCountKilled).ToString());
    }

    public static void FailBossEvent()
    {
        AppsFlyer.trackEvent("FailBoss", "Current level: " + (Saver.currentLevel + 1).ToString());
    }

    public static void OpenLevelEvent()
    {
        // Sends the bare number currentLevel + 2, for example 6 for currentLevel 4, which is one
        // past the level that currentLevel + 1 names.
        AppsFlyer.trackEvent("OpenLevel", (Saver.currentLevel + 2).ToString());
    }
}
