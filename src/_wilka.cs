/*
 * Serializable range with min and max bounds and its probability.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[System.Serializable]
public struct _wilka {
    public int min;//от
    public int max;//до
    public float probability;//вероятность
}
