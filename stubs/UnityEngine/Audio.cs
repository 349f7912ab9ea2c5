// Stand-in for Unity's AudioSource and AudioClip: sources hold their values and play nothing.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }
        /// <summary>
        /// Only the name is kept; Unity builds the clip's samples, channels and frequency from
        /// these arguments.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name }; }
    }

    public sealed class AudioSource : Behaviour
    {
        AudioClip sourceClip;
        float sourceVolume = 1f;
        bool looping, muted, onAwake = true;
        [NonSerialized] bool playing;

        public AudioClip clip { get { return sourceClip; } set { sourceClip = value; } }
        public float volume { get { return sourceVolume; } set { sourceVolume = Mathf.Clamp01(value); } }
        public bool loop { get { return looping; } set { looping = value; } }
        public bool mute { get { return muted; } set { muted = value; } }
        public bool playOnAwake { get { return onAwake; } set { onAwake = value; } }
        // True from Play until Stop; one-shots do not count.
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = sourceClip != null; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }
}
