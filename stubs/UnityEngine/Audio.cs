// Stand-in for the Unity engine (UnityEngine.AudioClip, AudioSource): nothing is heard; a source counts its
// clip's length in game time (at its pitch) so that isPlaying is true while the sound would play.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool loop;
        float vol = 1, left;             // left: clip seconds still to play
        bool playing;
        List<float> shots = new List<float>();   // one-shots still playing (clip seconds left)

        public float volume { get => vol; set => vol = Math.Clamp(value, 0, 1); }
        public bool isPlaying => playing || shots.Count > 0;

        public void Play() { if (clip != null) { playing = true; left = clip.length; } }
        public void Stop() { playing = false; shots.Clear(); }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { if (clip != null) shots.Add(clip.length); }

        internal override void OnCopied() { playing = false; shots = new List<float>(); }

        // Each frame after Update, dt in game time; a disabled or inactive source stops.
        internal static void AdvanceAll(float dt)
        {
            foreach (var s in Engine.All<AudioSource>())
            {
                if (!s.enabled || !s.gameObject.activeInHierarchy) { s.Stop(); continue; }
                float d = dt * Math.Abs(s.pitch);
                if (s.playing && (s.left -= d) <= 0 && !s.loop) s.playing = false;
                s.shots.RemoveAll(x => x <= d);
                for (int i = 0; i < s.shots.Count; i++) s.shots[i] -= d;
            }
        }
    }
}
