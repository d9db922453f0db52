/*
 * At Start, overrides the zaglot tap count, time and decrease in the UIManagerScript found on the
 * object named "UIManagerMainScene" with this object's serialized values.
 */
using UnityEngine;

public class TimeZaglotSwapper : MonoBehaviour
{
    [SerializeField]
    private int zaglotCountTap = 10;
    [SerializeField]
    private float zaglotTime = 3;
    [SerializeField]
    private float zaglotDecrease = 0.5f;

    void Start()
    {
        var ui = GameObject.Find("UIManagerMainScene").GetComponent<UIManagerScript>();

        ui.zaglotTime = zaglotTime;
        ui.zaglotCountTap = zaglotCountTap;
        ui.zaglotDecrease = zaglotDecrease;
    }
}
