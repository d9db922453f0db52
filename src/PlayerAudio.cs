/*
 * Groups six player sound clips into one serializable struct, one clip per sound.
 */
using UnityEngine;

[System.Serializable]
public struct PlayerAudio {
    public AudioClip jump;
    public AudioClip jumpSteroid;
    public AudioClip zaglotIn;
    public AudioClip zaglotOut;
    public AudioClip zaglotDie;
    public AudioClip koluchDie;
}
