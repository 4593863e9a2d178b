/*
 * Plays sounds by key, each through its own AudioSource that Awake adds to this object. The first
 * instance survives scene loads and serves every call. Play, Stop, IsPlaying and the one-shot
 * calls all look up a source by key, so they need Awake to have run first.
 */
using System.Collections.Generic;
using UnityEngine;

//====================================================
//[シーン共通]音(AudioManager)
//概要:音ごとにAudioSourceを作り、キーで鳴らす・止める
//====================================================

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Only one instance is kept, as InputManager keeps its own: later copies are destroyed.
    /// </summary>
    public static AudioManager instance;

    public List<Sound> sounds;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A duplicate removes its whole GameObject and returns before creating any sources, so
            // no sound gets a second source.
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);

        //音ごとにAudioSourceを作る
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.loop = s.loop;
            if (s.playOnAwake)
            {
                s.source.Play();
            }
        }
    }

    private AudioSource Source(AudioKey key)
    {
        // Returns the source of the first Sound with that key; with no match Find gives null and
        // reading source throws.
        return sounds.Find(s => s.key == key).source;
    }

    public void Play(AudioKey key)
    {
        Source(key).Play();
    }

    public void Stop(AudioKey key)
    {
        Source(key).Stop();
    }

    public bool IsPlaying(AudioKey key)
    {
        return Source(key).isPlaying;
    }

    /// <summary>
    /// 一回だけ鳴らす
    /// </summary>
    public void PlayOnShot(AudioKey key)
    {
        PlayOnShot(key, 1f);
    }

    /// <summary>
    /// 一回だけ、そのピッチで鳴らす
    /// </summary>
    public void PlayOnShot(AudioKey key, float pitch)
    {
        AudioSource source = Source(key);
        // The pitch stays on the shared source, so later Play calls for that key use it too.
        source.pitch = pitch;
        source.PlayOneShot(source.clip);
    }
}
