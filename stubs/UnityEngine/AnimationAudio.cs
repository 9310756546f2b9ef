// Stand-in for Unity's legacy Animation and its audio types (engine stand-in, not Unity's code):
// named clips with a length, the one last played enabled, and sounds written to the output as lines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public bool enabled;

        public float length => clip != null ? clip.length : 0f;
    }

    public class Animation : Behaviour
    {
        [NonSerialized] List<AnimationState> states = new List<AnimationState>();

        public void AddClip(AnimationClip c, string newName)
        {
            RemoveClip(newName);
            states.Add(new AnimationState { name = newName, clip = c });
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

        /// <summary>Starts the named clip and stops the others; false when there is no such clip.</summary>
        public bool Play(string animation)
        {
            var st = this[animation];
            if (st == null) return false;
            foreach (var s in states) s.enabled = false;
            st.enabled = true;
            return true;
        }

        /// <summary>Nothing is blended here: the same as Play.</summary>
        public void CrossFade(string animation) => Play(animation);

        internal override void AfterCopy(Component source, Cloner.Map map)
        {
            states = new List<AnimationState>();
            foreach (var s in ((Animation)source).states)
                states.Add(new AnimationState { name = s.name, clip = s.clip });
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
        public bool playOnAwake = true;

        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (c is null) return;
            Engine.Out.WriteLine("sound: " + c.name);
        }
    }
}
