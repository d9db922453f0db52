/*
 * Lists token kinds; declaration order fixes each value's integer.
 */
using UnityEngine;

[System.Serializable]
public enum Token
{
    Babah,
    Steroid,
    GodMode,
    Net,
    Heinz,
    Health
}
