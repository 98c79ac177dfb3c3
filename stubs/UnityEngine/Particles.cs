// Stand-in for the Unity engine (UnityEngine.dll): legacy particles and the particle system hold their
// settings; no particle is simulated or drawn.
namespace UnityEngine
{
    public enum ParticleRenderMode
    {
        Billboard = 0,
        Stretch = 3,
        SortedBillboard = 2,
        HorizontalBillboard = 4,
        VerticalBillboard = 5,
    }

    public struct Particle
    {
        public Vector3 position { get; set; }
        public Vector3 velocity { get; set; }
        public float energy { get; set; }
        public float startEnergy { get; set; }
        public float size { get; set; }
        public float rotation { get; set; }
        public float angularVelocity { get; set; }
        public Color color { get; set; }
    }

    public class ParticleEmitter : Component
    {
        Particle[] m_particles = new Particle[0];

        public bool enabled { get; set; } = true;
        public bool emit { get; set; } = true;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public float minEnergy { get; set; } = 3f;
        public float maxEnergy { get; set; } = 3f;
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public float emitterVelocityScale { get; set; } = 0.05f;
        public Vector3 worldVelocity { get; set; }
        public Vector3 localVelocity { get; set; }
        public Vector3 rndVelocity { get; set; }
        public float angularVelocity { get; set; }
        public float rndAngularVelocity { get; set; }
        public bool rndRotation { get; set; }
        public bool useWorldSpace { get; set; } = true;

        public Particle[] particles
        {
            get { return (Particle[])m_particles.Clone(); }
            set { m_particles = value == null ? new Particle[0] : (Particle[])value.Clone(); }
        }

        public int particleCount { get { return m_particles.Length; } }

        // Particles are not simulated, so emitted ones are not kept.
        public void Emit()
        {
        }

        public void Emit(int count)
        {
        }

        public void ClearParticles()
        {
            m_particles = new Particle[0];
        }
    }

    public class ParticleAnimator : Component
    {
        public bool doesAnimateColor { get; set; } = true;
        public Color[] colorAnimation { get; set; } = new Color[] { Color.white, Color.white, Color.white, Color.white, Color.white };
        public Vector3 worldRotationAxis { get; set; }
        public Vector3 localRotationAxis { get; set; }
        public float sizeGrow { get; set; }
        public Vector3 rndForce { get; set; }
        public Vector3 force { get; set; }
        public float damping { get; set; } = 1f;
        public bool autodestruct { get; set; }
    }

    public class ParticleRenderer : Renderer
    {
        public ParticleRenderMode particleRenderMode { get; set; } = ParticleRenderMode.Billboard;
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
        public float cameraVelocityScale { get; set; }
        public float maxParticleSize { get; set; } = 0.25f;
        public int uvAnimationXTile { get; set; } = 1;
        public int uvAnimationYTile { get; set; } = 1;
        public float uvAnimationCycles { get; set; } = 1f;
    }

    // Plays for its duration in game time (Time.time), looping or not; nothing is emitted.
    public class ParticleSystem : Component
    {
        bool m_playing;
        bool m_paused;
        float m_baseTime;
        float m_baseGameTime;

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public float gravityModifier { get; set; }
        public int maxParticles { get; set; } = 1000;

        /// <summary>
        /// This is always 0 here; in Unity it is the number of live particles.
        /// </summary>
        public int particleCount { get { return 0; } }

        float RawTime
        {
            get { return m_playing && !m_paused ? m_baseTime + (Time.time - m_baseGameTime) * playbackSpeed : m_baseTime; }
        }

        void Refresh()
        {
            if (m_playing && !m_paused && !loop && RawTime > startDelay + duration)
            {
                m_playing = false;
                m_baseTime = 0f;
            }
        }

        public float time
        {
            get
            {
                Refresh();
                float t = RawTime;
                if (loop && duration > 0f)
                    t %= duration;
                return t;
            }
            set
            {
                m_baseTime = value;
                m_baseGameTime = Time.time;
            }
        }

        public bool isPlaying { get { Refresh(); return m_playing && !m_paused; } }
        public bool isPaused { get { return m_paused; } }
        public bool isStopped { get { Refresh(); return !m_playing && !m_paused; } }

        public void Play()
        {
            Play(true);
        }

        /// <summary>
        /// withChildren is ignored here, as it is in Pause and Stop. In Unity, passing true also
        /// plays the child particle systems under this one's transform.
        /// </summary>
        public void Play(bool withChildren)
        {
            Refresh();
            if (!m_playing && !m_paused)
                m_baseTime = 0f;
            m_baseGameTime = Time.time;
            m_playing = true;
            m_paused = false;
        }

        public void Pause()
        {
            Pause(true);
        }

        public void Pause(bool withChildren)
        {
            Refresh();
            if (!m_playing || m_paused)
                return;
            m_baseTime = RawTime;
            m_paused = true;
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            m_playing = false;
            m_paused = false;
            m_baseTime = 0f;
        }

        public void Clear()
        {
        }

        public void Clear(bool withChildren)
        {
        }

        public void Emit(int count)
        {
        }
    }
}
