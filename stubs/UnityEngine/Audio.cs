// Part of the plain stand-in for Unity's engine (UnityEngine), written for this project from the
// documented behaviour; it is not Unity's code. Audio clips and sources (silent; only the timing is
// kept) and particle systems (only whether they play).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }
        internal int samples, channels;
        public int frequency { get; private set; }
        /// <summary>Seconds.</summary>
        public float length { get { return frequency <= 0 ? 0f : (float)samples / frequency; } }
        public static AudioClip Create(string name, int samples, int channels, int frequency, bool stream)
        {
            AudioClip c = new AudioClip { samples = samples, channels = channels, frequency = frequency };
            c.name = name;
            return c;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>Clip names, appended by every Play / PlayDelayed (the host prints and clears it).</summary>
        public static readonly List<string> started = new List<string>();

        double pos;
        bool playing;
        float delay;

        public AudioClip clip { get; set; }
        /// <summary>
        /// Stored as given in this stub, unlike Unity, which clamps volume to 0..1.
        /// </summary>
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get { return playing; } }
        public int timeSamples
        {
            get { return (int)pos; }
            set { pos = Math.Max(0, value); }
        }

        /// <summary>Starts from the beginning (resumes when paused).</summary>
        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            if (!live) { Engine.Report("Can not play a disabled audio source (" + name + ")"); return; }
            if (playing) pos = 0;
            playing = true;
            this.delay = Math.Max(0f, delay);
            started.Add(clip.name);
        }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; pos = 0; delay = 0; }

        internal void Advance(float seconds)
        {
            if (!playing || clip == null) return;
            if (delay > 0) { delay -= seconds; if (delay >= 0) return; seconds = -delay; delay = 0; }
            pos += (double)seconds * clip.frequency;
            if (pos >= clip.samples)
            {
                if (loop && clip.samples > 0) pos %= clip.samples;
                else { playing = false; pos = 0; }
            }
        }
        internal override void OnEnableHook() { if (playOnAwake && clip != null) Play(); }
        internal override void OnDisableHook() { Stop(); }
        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            AudioSource s = (AudioSource)src; clip = s.clip; volume = s.volume; loop = s.loop; playOnAwake = s.playOnAwake;
        }
    }

    /// <summary>Plays for its duration, then stops; particleCount is above 0 while it plays.</summary>
    public sealed class ParticleSystem : Component
    {
        bool playing;
        float t;
        public Color startColor { get; set; } = Color.white;
        public bool playOnAwake { get; set; } = true;
        /// <summary>Seconds (default 1).</summary>
        public float duration { get; set; } = 1f;
        /// <summary>Above 0 while it plays, from its first simulated step (after the frame's Update) on.</summary>
        public int particleCount { get { return playing && t > 0 ? 1 : 0; } }
        public bool IsAlive() { return playing; }
        public void Play() { playing = true; t = 0; }
        /// <summary>
        /// Ends the system at once in this stub. In Unity, Stop halts emission and IsAlive stays
        /// true while particles remain.
        /// </summary>
        public void Stop() { playing = false; }
        internal void Advance(float dt) { if (playing) { t += dt; if (t >= duration) playing = false; } }
        internal override void OnEnableHook() { if (playOnAwake) Play(); }
        internal override void OnDisableHook() { playing = false; }
        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            ParticleSystem s = (ParticleSystem)src; startColor = s.startColor; playOnAwake = s.playOnAwake; duration = s.duration;
        }
    }
}
