using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Рыба, населяющая сцену
/// </summary>
[System.Serializable]
public struct Fish {
    public GameObject prefab;//объект рыбы
    public int count;//сколько рыб нужно породить
    public float speed;//скорость этих рыб
}
