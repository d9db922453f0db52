// Stand-in for the Heyzap ads SDK, an ad service that is not rebuilt here: opening the mediation
// test suite only says so.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static void ShowMediationTestSuite() => Debug.Log("Heyzap mediation test suite opened");
    }
}
