using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public enum ItemType {
    Fish,
    Other,
}
