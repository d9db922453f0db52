/*
 * Groups six audio clips, one per effect, into one serializable struct.
 */
using UnityEngine;

[System.Serializable]
public struct PlayerBuffDebuffAudio {
    public AudioClip ice;
    public AudioClip fire;
    public AudioClip shock;
    public AudioClip toxin;
    public AudioClip steroid;
    public AudioClip heinz;
}
