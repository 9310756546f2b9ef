// Stand-in for Unity's legacy Animation and its audio types (engine stand-in, not Unity's code):
// named clips with a length that play for that long, and sounds written to the output as lines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
        public bool legacy = true;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float weight = 1f;
        public bool enabled;
        public WrapMode wrapMode;
        internal double startTime;

        public float length => clip != null ? clip.length : 0f;
        public bool isPlaying => Playing;
        public float time
        {
            get => enabled ? (float)(Time.timeD - startTime) * speed : 0f;
            set => startTime = Time.timeD - value / (speed == 0f ? 1f : speed);
        }

        /// <summary>Playing and, unless it loops, not yet past its length.</summary>
        internal bool Playing
        {
            get
            {
                if (!enabled) return false;
                var mode = wrapMode != WrapMode.Default ? wrapMode : clip != null ? clip.wrapMode : WrapMode.Default;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
                return time < length;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public WrapMode wrapMode;
        [NonSerialized] List<AnimationState> states = new List<AnimationState>();

        public void AddClip(AnimationClip c, string newName)
        {
            RemoveClip(newName);
            states.Add(new AnimationState { name = newName, clip = c });
            if (clip == null) clip = c;
        }

        public void RemoveClip(string clipName) => states.RemoveAll(s => s.name == clipName);

        public AnimationState this[string stateName]
        {
            get
            {
                foreach (var s in states) if (s.name == stateName) return s;
                return null;
            }
        }

        public bool Play() => clip != null && Play(NameOf(clip));

        /// <summary>Starts the named clip and stops the others; false when there is no such clip.</summary>
        public bool Play(string animation)
        {
            var st = this[animation];
            if (st == null) return false;
            foreach (var s in states) s.enabled = false;
            st.enabled = true;
            st.startTime = Time.timeD;
            return true;
        }

        /// <summary>Nothing is blended here: the same as Play.</summary>
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);

        public void Stop() { foreach (var s in states) s.enabled = false; }
        public void Stop(string animation) { var s = this[animation]; if (s != null) s.enabled = false; }

        public bool isPlaying => states.Exists(s => s.Playing);

        public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();

        string NameOf(AnimationClip c)
        {
            foreach (var s in states) if (ReferenceEquals(s.clip, c)) return s.name;
            return c.name;
        }

        internal override void AfterCopy(Component source, Cloner.Map map)
        {
            states = new List<AnimationState>();
            foreach (var s in ((Animation)source).states)
                states.Add(new AnimationState { name = s.name, clip = s.clip, speed = s.speed, weight = s.weight, wrapMode = s.wrapMode });
        }
    }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        /// <summary>A named clip (silent here).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    /// <summary>Playing a clip writes `sound: &lt;clip name&gt;` to the output.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;

        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (c is null) return;
            Engine.Out.WriteLine("sound: " + c.name);
        }
    }
}
