// Stand-in for the Unity engine (UnityEngine.dll): audio sources and clips; nothing is heard, but a playing
// source's time advances with game time (Time.time) and it stops at the end of a clip that does not loop.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip()
        {
        }

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public bool isReadyToPlay { get { return true; } }

        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        /// <summary>
        /// _3D and stream are ignored in this stub, unlike Unity, where they set whether the clip
        /// is positional and whether its data is streamed.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            return clip;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_playing;
        bool m_paused;
        float m_baseTime;      // clip time at m_baseGameTime
        float m_baseGameTime;  // Time.time when m_baseTime was taken
        float m_pitch = 1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        float Length { get { return clip != null ? clip.length : 0f; } }

        float RawTime
        {
            get { return m_playing && !m_paused ? m_baseTime + (Time.time - m_baseGameTime) * m_pitch : m_baseTime; }
        }

        void Refresh()
        {
            if (m_playing && !m_paused && !loop && RawTime > Length)
            {
                m_playing = false;
                m_baseTime = 0f;
            }
        }

        public bool isPlaying
        {
            get
            {
                Refresh();
                return m_playing && !m_paused;
            }
        }

        public float time
        {
            get
            {
                Refresh();
                float t = RawTime;
                float len = Length;
                if (loop && len > 0f)
                    t %= len;
                return t;
            }
            set
            {
                m_baseTime = value;
                m_baseGameTime = Time.time;
            }
        }

        public float pitch
        {
            get { return m_pitch; }
            set
            {
                Refresh();
                m_baseTime = RawTime;
                m_baseGameTime = Time.time;
                m_pitch = value;
            }
        }

        public void Play()
        {
            Refresh();
            if (clip == null)
                return;
            if (!m_paused)
                m_baseTime = m_playing ? 0f : m_baseTime;
            m_baseGameTime = Time.time;
            m_playing = true;
            m_paused = false;
        }

        public void Pause()
        {
            Refresh();
            if (!m_playing || m_paused)
                return;
            m_baseTime = RawTime;
            m_paused = true;
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_baseTime = 0f;
        }

        // A one-shot mixes over what plays: nothing to hold.
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        // As Unity does: a temporary object that plays the clip once and is destroyed at its end.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null)
                return;
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length);
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        /// <summary>
        /// Only stored in this stub, so setting pause does not pause any source and their time
        /// keeps running, whereas in Unity it pauses playback of all sources.
        /// </summary>
        public static bool pause { get; set; }
    }
}
