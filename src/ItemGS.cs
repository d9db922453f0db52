/*
 * Serializable group of scene objects: the yelow object, a background, text and a button.
 */
using UnityEngine;

[System.Serializable]
public struct ItemGS {
    public GameObject yelow;
    
    public GameObject back;
    public GameObject text;

    public GameObject button;
}
