/*
 * Persistent audio manager with one source for effects and one for music. On Awake and on every
 * scene load it reapplies the saved flags, enabling a source when its Saver flag is false, and
 * reloads volumes. Effects play as one-shots at the saved effect volume; music starts only if its
 * source is enabled.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance = null;
    
    public AudioSource efxSource;
    public AudioSource musicSource;
    public AudioClip defoldLevel;
    public AudioClip defoldBoss;
    public AudioClip defoldMenu;
    public AudioClip[] buttonSounds;

    public Clips clips;

    public float lowPitchRange = .95f;
    public float highPitchRange = 1.05f;

    float effectVolume = 1f;

    [System.Serializable]
    public struct Clips {
        public AudioClip swapList;
        public AudioClip turnSettings;
    }

    //downloading from Saver and set volume
    public void volumeChange() {
        effectVolume = Saver.effectVolume;

        // Music is scaled to 40% of the saved level; for example, a saved 0.5 gives 0.2.
        musicSource.volume = Saver.musicVolume * 0.4f;
    }

    //on/off music
    public void turnMusic(bool value) {
        musicSource.enabled = value;
    }

    //on/off sound
    public void turnEffect(bool value) {
        efxSource.enabled = value;
    }

    void Awake()
    {
        if (instance == null) {

            //if not, set instance to this
            instance = this;
        }

        //If instance already exists and it's not this:
        else if (instance != this) {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        // Calls the scene-load handler directly, so the first scene also gets the saved settings;
        // the level argument is ignored.
        OnLevelWasLoaded(0);
    }

    public void playMusic(AudioClip clip) {
        musicSource.clip = clip;
        if(musicSource.enabled)
            musicSource.Play();
    }

    public void PlaySingle(AudioClip clip)
    {
        if(efxSource.enabled)
            efxSource.PlayOneShot(clip, effectVolume);
    }

    public void RandomizeSfx(params AudioClip [] clips)
    {
        int randomIndex = Random.Range(0, clips.Length);
        // The float Range is inclusive, so pitch falls between 0.95 and 1.05 by default, while the
        // int Range excludes clips.Length and gives a valid index. The pitch stays on efxSource,
        // so later PlaySingle calls use it too.
        float randomPitch = Random.Range(lowPitchRange, highPitchRange);

        efxSource.pitch = randomPitch;
        efxSource.PlayOneShot(clips[randomIndex], effectVolume);
    }

    //called on each scene loading
    public void OnLevelWasLoaded(int level) {
        turnMusic(!Saver.isMusic);
        turnEffect(!Saver.isEffect);

        volumeChange();
    }
}
