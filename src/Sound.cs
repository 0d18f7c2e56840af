/*
 * Plays the game's music and one-shot effects through one static instance that Setup registers, so
 * the static methods act on whichever Sound component set itself up most recently. Awake calls
 * Setup to add three AudioSources: one for looping music, one for most effects and one for
 * dismember and explosion effects. Start loops the music source and starts the stage clip, after
 * which ClearStageMusic, ChangeStageMusic and PlayMusicStage swap the clip as stages change.
 * PlaySound scales the requested volume, picks one clip variant for the type at random and plays
 * it as a one-shot when sound is on.
 */
using UnityEngine;
using System;

public class Sound : MonoBehaviour
{
    public AudioClip effectHit1;
    public AudioClip effectHit2;
    public AudioClip effectFall1;
    public AudioClip effectFall2;
    public AudioClip effectExplode1;
    public AudioClip effectExplode2;
    public AudioClip effectExplode3;
    public AudioClip effectDismember1;
    public AudioClip effectDismember2;
    public AudioClip effectDismember3;
    public AudioClip effectBlood1;
    public AudioClip effectBlood2;
    public AudioClip effectBlood3;
    public AudioClip effectBlood4;
    public AudioClip effectSwipe1;
    public AudioClip effectSwipe2;
    public AudioClip effectCut1;
    public AudioClip effectCut2;
    public AudioClip effectWoodenSmash1;
    public AudioClip effectWoodenSmash2;
    public AudioClip effectBreak1;
    public AudioClip effectBreak2;
    public AudioClip effectGlass1;
    public AudioClip effectGlass2;
    public AudioClip effectAppliance1;
    public AudioClip effectAppliance2;
    public AudioClip musicStage;

    private AudioSource unitSounds;
    private AudioSource music;
    private AudioSource effectsSounds;

    private static Sound sound;

    /// <summary>
    /// Every effect volume is multiplied by this, and Start sets the music volume to half of it,
    /// 0.15.
    /// </summary>
    private static float globalVolume = 0.3f;

    /// <summary>
    /// Keeps repeated Setup calls from adding more AudioSources, while the static reference is
    /// still reassigned on each call.
    /// </summary>
    private bool setuped = false;

    /// <summary>
    /// musicOn gates the music in Start and PlayMusicStage, while soundOn gates only PlaySound.
    /// </summary>
    private static bool musicOn = true;
    private static bool soundOn = true;

    public static bool IsOn()
    {
        return soundOn;
    }

    /// <summary>
    /// Writes the choice to PlayerPrefs under "soundon" and flips the flag PlaySound checks; music
    /// playback is not touched.
    /// </summary>
    public static void SoundOn()
    {
        PlayerPrefs.SetInt("soundon", 1);
        soundOn = true;
    }

    public static void SoundOff()
    {
        PlayerPrefs.SetInt("soundon", 0);
        soundOn = false;
    }

    public void Setup() 
    {
        // The three AudioSources are added on the first Setup, beside any the object already
        // carries.
        if (setuped == false)
        {
            unitSounds = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
            // Linear rolloff with a maximum distance of 1000000 leaves almost no distance
            // attenuation, so each source plays at near full volume wherever the listener is.
            unitSounds.rolloffMode = AudioRolloffMode.Linear;
            unitSounds.maxDistance = 1000000;

            music = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
            music.rolloffMode = AudioRolloffMode.Linear;
            music.maxDistance = 1000000;

            effectsSounds = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
            effectsSounds.rolloffMode = AudioRolloffMode.Linear;
            effectsSounds.maxDistance = 1000000;
        }

        // Set outside the guard so every call, even a repeat, makes this instance the one the
        // static methods use.
        sound = this;
        setuped = true;
    }

    void Awake() {
        Setup();
    }

    void Start()
    {
        // Goes through the static reference, so it configures the music source of the most
        // recently set-up Sound.
        sound.music.loop = true;
        sound.music.volume = 0.5f * globalVolume;

        if (musicOn) 
        {
            PlayMusicStage();
            // Play runs even when PlayMusicStage left the clip unchanged, so the music source
            // always starts here when music is on.
            sound.music.Play();
        }
    }

    // Clear stage, when going back to menu
    public static void ClearStageMusic() 
    {
        if (sound != null)
        {
            sound.music.Stop();
            // With the clip null, a later PlayMusicStage sees it differ from musicStage and starts
            // the stage theme again.
            sound.music.clip = null;
        }
    }

    // Change stage's theme, when entering new stage
    public static void ChangeStageMusic(AudioClip clip)
    {
        if (sound != null)
        {
            sound.music.clip = clip;
            sound.music.Play();
            // Storing the clip as musicStage lets a later PlayMusicStage find it already loaded
            // and leave it playing.
            sound.musicStage = clip;
        }
    }

    // Called after pause
    public static void PlayMusicStage() 
    {
        // The clip comparison keeps a resume after pause from restarting a theme that is already
        // loaded; it reloads only after the clip was cleared or changed.
        if (musicOn && sound.musicStage != null && sound.music.clip != sound.musicStage)
        {
            sound.music.clip = sound.musicStage;
            sound.music.Play();
        }
    }

    public static void StopAllMusic()
    {
        sound.music.Stop();
    }

    public static void PlaySound(SoundType type, float v)
    {
        // With the 0.3 global volume, a Swipe requested at 0.3 plays at 0.09, and a request of
        // zero or less stays silent.
        v *= globalVolume;

        if (soundOn && v > 0)
        {
            // A SoundType with no case here plays nothing.
            switch (type)
            {
                case SoundType.Blood:
                    // Integer Range excludes its upper bound, so 0 to 3 come up; 0 falls to
                    // default, making each of the four blood clips equally likely.
                    switch (UnityEngine.Random.Range(0, 4))
                    {
                        case 1: sound.unitSounds.PlayOneShot(sound.effectBlood1, v); break;
                        case 2: sound.unitSounds.PlayOneShot(sound.effectBlood2, v); break;
                        case 3: sound.unitSounds.PlayOneShot(sound.effectBlood3, v); break;
                        default: sound.unitSounds.PlayOneShot(sound.effectBlood4, v); break;
                    }
                    break;
                // Dismember and Explode play on effectsSounds, and every other type plays on
                // unitSounds.
                case SoundType.Dismember:
                    // Range(0, 3) gives 0, 1 or 2 with 0 going to the third clip, so each clip has
                    // a one in three chance.
                    switch (UnityEngine.Random.Range(0, 3))
                    {
                        case 1: sound.effectsSounds.PlayOneShot(sound.effectDismember1, v); break;
                        case 2: sound.effectsSounds.PlayOneShot(sound.effectDismember2, v); break;
                        default: sound.effectsSounds.PlayOneShot(sound.effectDismember3, v); break;
                    }
                    break;
                case SoundType.Explode:
                    switch (UnityEngine.Random.Range(0, 3))
                    {
                        case 1: sound.effectsSounds.PlayOneShot(sound.effectExplode1, v); break;
                        case 2: sound.effectsSounds.PlayOneShot(sound.effectExplode2, v); break;
                        default: sound.effectsSounds.PlayOneShot(sound.effectExplode3, v); break;
                    }
                    break;
                case SoundType.Fall:
                    // Range(0, 2) gives 0 or 1, so each two-clip type splits evenly between its
                    // variants.
                    if (UnityEngine.Random.Range(0, 2) == 1) sound.unitSounds.PlayOneShot(sound.effectFall1, v);
                    else sound.unitSounds.PlayOneShot(sound.effectFall2, v);
                    break;
                case SoundType.Hit:
                    if (UnityEngine.Random.Range(0, 2) == 1) sound.unitSounds.PlayOneShot(sound.effectHit1, v);
                    else sound.unitSounds.PlayOneShot(sound.effectHit2, v);
                    break;
                case SoundType.Appliance:
                    if (UnityEngine.Random.Range(0, 2) == 1) sound.unitSounds.PlayOneShot(sound.effectAppliance1, v);
                    else sound.unitSounds.PlayOneShot(sound.effectAppliance2, v);
                    break;
                case SoundType.Cut:
                    if (UnityEngine.Random.Range(0, 2) == 1) sound.unitSounds.PlayOneShot(sound.effectCut1, v);
                    else sound.unitSounds.PlayOneShot(sound.effectCut2, v);
                    break;
                case SoundType.WoodenSmash:
                    if (UnityEngine.Random.Range(0, 2) == 1) sound.unitSounds.PlayOneShot(sound.effectWoodenSmash1, v);
                    else sound.unitSounds.PlayOneShot(sound.effectWoodenSmash2, v);
                    break;
                case SoundType.Break:
                    if (UnityEngine.Random.Range(0, 2) == 1) sound.unitSounds.PlayOneShot(sound.effectBreak1, v);
                    else sound.unitSounds.PlayOneShot(sound.effectBreak2, v);
                    break;
                case SoundType.Glass:
                    if (UnityEngine.Random.Range(0, 2) == 1) sound.unitSounds.PlayOneShot(sound.effectGlass1, v);
                    else sound.unitSounds.PlayOneShot(sound.effectGlass2, v);
                    break;
                case SoundType.Swipe:
                    if (UnityEngine.Random.Range(0, 2) == 1) sound.unitSounds.PlayOneShot(sound.effectSwipe1, v);
                    else sound.unitSounds.PlayOneShot(sound.effectSwipe2, v);
                    break;
            }
        }
    }

}
