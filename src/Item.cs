/*
 * Serializable group of three colored object references plus a bar object.
 */
using UnityEngine;

[System.Serializable]
public struct Item {
    public GameObject yelow;
    public GameObject green;
    public GameObject gray;

    public GameObject bar;
}
