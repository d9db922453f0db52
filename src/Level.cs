using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Уровень в игре
/// </summary>
[System.Serializable]
public struct Level {
    public Fish[] fishes;//на уровне есть 1 или больше видов рыб
    public int gameTime;//игровое время, сколько дается
    public int countBonus;//сколько бонусов будет на уровне
    public int countMoney;//сколько монет будет на уровне
}
