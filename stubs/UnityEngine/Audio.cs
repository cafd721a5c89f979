// Stand-in for Unity's AudioClip, AudioSource and AudioListener. Nothing is heard: a source records
// what it plays, in AudioSource.Played, for the host and the tests. Written for this project from
// the game's calls.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float _length;

        public AudioClip()
        {
        }

        public AudioClip(string name, float length)
        {
            this.name = name;
            _length = length;
        }

        /// <summary>Seconds.</summary>
        public float length
        {
            get { return _length; }
        }
    }

    public class AudioSource : Behaviour
    {
        private static readonly List<string> played = new List<string>();
        [System.NonSerialized]
        private bool playing;
        [System.NonSerialized]
        private int startFrame;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        static AudioSource()
        {
            Engine.Resetting += () => played.Clear();
        }

        /// <summary>The names of the clips started by Play, in order, since the last Engine.Reset.</summary>
        public static IReadOnlyList<string> Played
        {
            get { return played; }
        }

        /// <summary>From Play until Stop or the end of the clip (in unscaled time) unless it loops;
        /// never while the source is disabled or its object inactive.</summary>
        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null || !isActiveAndEnabled)
                {
                    return false;
                }
                return loop || (Engine.FrameCount - startFrame) * 0.02f < clip.length;
            }
        }

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            playing = true;
            startFrame = Engine.FrameCount;
            played.Add(clip.name);
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;

        static AudioListener()
        {
            Engine.Resetting += () => volume = 1f;
        }
    }
}
