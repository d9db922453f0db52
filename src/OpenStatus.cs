using UnityEngine;

public enum OpenStatus {
    OpenFirst,
    Open,
    Close,
    Presented
}
