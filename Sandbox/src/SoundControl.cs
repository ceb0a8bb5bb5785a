/*
 * Start must run before anything plays: until then both sources are null, so PlayBkMusic only
 * records the name and Play does nothing. Music uses one looping source that is muted rather than
 * stopped when disabled, so it keeps its place and is heard again when music is switched back on.
 * Effects share a second source and are skipped entirely while sound is disabled.
 */
using UnityEngine;

/// <summary>
/// Background music and sound effects by name, switched off by the settings screen. Sounds play
/// through an AudioSource on a "SoundControl" object that survives scene loads.
/// </summary>
public class SoundControl
{
    bool soundEnable = true;
    bool musicEnable = true;
    string bkMusic;
    GameObject soundObj;
    AudioSource musicSource;
    AudioSource effectSource;

    public bool SoundEnable
    {
        get { return soundEnable; }
        set { soundEnable = value; }
    }

    public bool MusicEnable
    {
        get { return musicEnable; }
        set
        {
            musicEnable = value;
            if (musicSource != null)
            {
                musicSource.mute = !value;
            }
        }
    }

    /// <summary>
    /// The name of the background music playing, or null.
    /// </summary>
    public string CurrentBkMusic
    {
        get { return bkMusic; }
    }

    public void Start()
    {
        // The null check makes repeated Start calls reuse the existing object instead of creating
        // a second one.
        if (soundObj == null)
        {
            soundObj = new GameObject("SoundControl");
            Object.DontDestroyOnLoad(soundObj);
            musicSource = soundObj.AddComponent<AudioSource>();
            musicSource.loop = true;
            effectSource = soundObj.AddComponent<AudioSource>();
        }
    }

    public void Update()
    {
    }

    public void Shutdown()
    {
        StopBkMusic();
    }

    public void PlayBkMusic(string name)
    {
        // The name is stored even when there is no source yet, so CurrentBkMusic reports it before
        // Start has run.
        bkMusic = name;
        if (musicSource != null)
        {
            musicSource.clip = Resources.Load<AudioClip>("Sound/" + name);
            musicSource.mute = !musicEnable;
            musicSource.Play();
        }
    }

    public void StopBkMusic()
    {
        bkMusic = null;
        if (musicSource != null)
        {
            musicSource.Stop();
        }
    }

    public void Play(string name)
    {
        Play(name, false, 1f, false);
    }

    public void Play(string name, bool loop)
    {
        Play(name, loop, 1f, false);
    }

    public void Play(string name, bool loop, float volume, bool bStopOthers)
    {
        if (!soundEnable || effectSource == null)
        {
            return;
        }
        // Stop on this source also cuts any one-shots still playing from it, so bStopOthers
        // silences all earlier effects before the new one starts.
        if (bStopOthers)
        {
            effectSource.Stop();
        }
        effectSource.loop = loop;
        effectSource.volume = volume;
        effectSource.PlayOneShot(Resources.Load<AudioClip>("Sound/" + name), volume);
    }
}
