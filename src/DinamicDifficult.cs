/*
 * Looks up a base probability from the first inclusive range containing num, or 0.5 if none. It
 * then scales it by k = 3^(repeatedDie + repeatedWin) / 100, down after repeated deaths and up
 * otherwise, and clamps it to 0..1.
 */
using UnityEngine;

public class DinamicDifficult : MonoBehaviour
{
    [Tooltip("все границы включены")]
    [SerializeField]
    _wilka[] wilka;

    public float getProbability(int num)
    {
        float probability = 0.5f;

        for (int i = 0; i < wilka.Length; i++)
        {
            if (num >= wilka[i].min && num <= wilka[i].max)
            {
                probability = wilka[i].probability;
                break;
            }
        }

        float addVal = getDifficultK();

        return Mathf.Clamp((Saver.repeatedDie > 0) ? probability - probability * addVal : probability + probability * addVal, 0f, 1f);
    }

    public static float getDifficultK()
    {
        return Mathf.Pow(3f, Saver.repeatedDie + Saver.repeatedWin) / 100f;
    }
}
