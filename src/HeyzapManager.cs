/*
 * Button handler that opens the Heyzap ads mediation test suite.
 */
using UnityEngine;
using Heyzap;

public class HeyzapManager : MonoBehaviour
{
    public void eButton()
    {
        HeyzapAds.ShowMediationTestSuite();
    }
}
