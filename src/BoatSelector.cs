/*
 * On wake, loads the boat sprite from Back15: boss levels by level number, others by level / 4
 * (levels 4–7 → 1).
 */
using UnityEngine;
using UnityEngine.UI;

public class BoatSelector : MonoBehaviour
{
    [SerializeField]
    Image boat;

    void Awake () {
        setBoat();
    }

    void setBoat()
    {
        string path = Saver.isBoss ? "Back15/" + Saver.currentLevel.ToString() : "Back15/" + (Saver.currentLevel / 4).ToString();
        boat.sprite = Resources.Load<Sprite>(path);
    }
}
