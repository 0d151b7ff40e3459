// Stand-in for the Unity engine's audio: standard output is its speaker, and a clip plays for its
// length of game time.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        private bool playing, paused;
        private float end, remaining;

        public AudioClip clip { get; set; }

        /// <summary>
        /// From Play until the clip's length of game time has passed; false while paused or disabled.
        /// </summary>
        public bool isPlaying => playing && !paused && enabled && Time.time < end;

        public void Play()
        {
            if (enabled)
            {
                playing = true;
                paused = false;
                end = Time.time + clip.length;
                Console.WriteLine($"audio: music {clip.name}");
            }
        }

        public void Pause()
        {
            if (isPlaying)
            {
                paused = true;
                remaining = end - Time.time;
                Console.WriteLine($"audio: pause {clip.name}");
            }
        }

        public void UnPause()
        {
            if (paused && enabled)
            {
                paused = false;
                end = Time.time + remaining;
                Console.WriteLine($"audio: unpause {clip.name}");
            }
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (enabled)
            {
                Console.WriteLine($"audio: one-shot {oneShot.name}");
            }
        }

        private void OnDisable()
        {
            if (playing)
            {
                playing = paused = false;
                Console.WriteLine($"audio: stop {clip.name}");
            }
        }

        internal override string Describe() => clip == null ? "audio" : $"audio {clip.name} {(isPlaying ? "playing" : paused ? "paused" : "stopped")}";
    }
}
