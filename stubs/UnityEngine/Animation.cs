// Stand-in for the Unity engine (UnityEngine.dll): legacy animation. Clips hold their length and events;
// states advance with game time (Time.time) while playing; no pose is computed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    public enum AnimationCullingType
    {
        AlwaysAnimate = 0,
        BasedOnRenderers = 1,
        BasedOnClipBounds = 2,
        BasedOnUserBounds = 3,
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4,
    }

    public enum AnimationBlendMode
    {
        Blend = 0,
        Additive = 1,
    }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public AnimationState animationState { get; internal set; }
    }

    public sealed class AnimationClip : Object
    {
        List<AnimationEvent> m_events = new List<AnimationEvent>();

        public AnimationClip()
        {
        }

        // Curves are not kept, so the length is held as set (0 for a blank clip).
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }

        /// <summary>
        /// Events are only stored in this stub, and no state calls their functions as its time
        /// passes, whereas Unity sends functionName to the object's scripts when a playing clip
        /// reaches an event's time.
        /// </summary>
        public AnimationEvent[] events
        {
            get { return m_events.ToArray(); }
            set { m_events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            m_events.Add(evt);
            m_events.Sort((a, b) => a.time.CompareTo(b.time));
        }
    }

    public sealed class AnimationState
    {
        internal Animation m_animation;
        bool m_enabled;
        float m_baseTime;      // state time at m_baseGameTime
        float m_baseGameTime;  // Time.time when m_baseTime was taken
        float m_speed = 1f;

        internal AnimationState(Animation animation, AnimationClip clip, string name)
        {
            m_animation = animation;
            this.clip = clip;
            this.name = name;
        }

        internal AnimationState CopyFor(Animation animation)
        {
            AnimationState s = (AnimationState)MemberwiseClone();
            s.m_animation = animation;
            return s;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public float weight { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationBlendMode blendMode { get; set; }

        public float length { get { return clip != null ? clip.length : 0f; } }

        WrapMode EffectiveWrap
        {
            get
            {
                if (wrapMode != WrapMode.Default)
                    return wrapMode;
                if (m_animation != null && m_animation.wrapMode != WrapMode.Default)
                    return m_animation.wrapMode;
                return clip != null ? clip.wrapMode : WrapMode.Default;
            }
        }

        bool Ends
        {
            get
            {
                WrapMode w = EffectiveWrap;
                return w == WrapMode.Default || w == WrapMode.Once;
            }
        }

        float RawTime
        {
            get { return m_enabled ? m_baseTime + (Time.time - m_baseGameTime) * m_speed : m_baseTime; }
        }

        // A state that plays once stops (and rewinds) after passing its end.
        void Refresh()
        {
            if (!m_enabled || !Ends)
                return;
            float t = RawTime;
            if ((m_speed >= 0f && t > length) || (m_speed < 0f && t < 0f))
            {
                m_enabled = false;
                m_baseTime = 0f;
            }
        }

        void Rebase()
        {
            m_baseTime = RawTime;
            m_baseGameTime = Time.time;
        }

        public bool enabled
        {
            get
            {
                Refresh();
                return m_enabled;
            }
            set
            {
                Refresh();
                Rebase();
                m_enabled = value;
            }
        }

        public float time
        {
            get
            {
                Refresh();
                return RawTime;
            }
            set
            {
                m_baseTime = value;
                m_baseGameTime = Time.time;
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public float speed
        {
            get { return m_speed; }
            set
            {
                Refresh();
                Rebase();
                m_speed = value;
            }
        }

        public float normalizedSpeed
        {
            get { return length > 0f ? m_speed * length : 0f; }
            set { speed = length > 0f ? value / length : value; }
        }

        internal void Start()
        {
            Refresh();
            if (!m_enabled)
            {
                m_baseTime = m_speed < 0f ? length : 0f;
                m_baseGameTime = Time.time;
                m_enabled = true;
            }
            weight = 1f;
        }

        internal void Halt()
        {
            m_enabled = false;
            m_baseTime = 0f;
            m_baseGameTime = Time.time;
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_states = new List<AnimationState>();
        AnimationClip m_clip;

        public bool playAutomatically { get; set; } = true;
        public bool animatePhysics { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationCullingType cullingType { get; set; } = AnimationCullingType.BasedOnRenderers;

        // The default clip, also reachable by its name.
        public AnimationClip clip
        {
            get { return m_clip; }
            set
            {
                m_clip = value;
                if (value != null && Find(value.name) == null)
                    AddClip(value, value.name);
            }
        }

        // Instantiate may copy the state list as it is: states then belong to the original and are copied here.
        List<AnimationState> States
        {
            get
            {
                if (m_states.Count > 0 && m_states[0].m_animation != this)
                {
                    List<AnimationState> own = new List<AnimationState>();
                    foreach (AnimationState s in m_states)
                        own.Add(s.CopyFor(this));
                    m_states = own;
                }
                return m_states;
            }
        }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in States)
                if (s.name == name)
                    return s;
            return null;
        }

        public AnimationState this[string name] { get { return Find(name); } }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(States).GetEnumerator();
        }

        public int GetClipCount()
        {
            return States.Count;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState existing = Find(newName);
            if (existing != null)
                States.Remove(existing);
            States.Add(new AnimationState(this, clip, newName));
        }

        public void RemoveClip(string clipName)
        {
            AnimationState s = Find(clipName);
            if (s != null)
                States.Remove(s);
        }

        public void RemoveClip(AnimationClip clip)
        {
            States.RemoveAll(s => s.clip == clip);
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = Find(name);
            return s != null ? s.clip : null;
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States)
                    if (s.enabled)
                        return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = Find(name);
            return s != null && s.enabled;
        }

        public bool Play()
        {
            return Play(PlayMode.StopSameLayer);
        }

        public bool Play(PlayMode mode)
        {
            if (m_clip == null)
                return false;
            return Play(m_clip.name, mode);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState target = Find(animation);
            if (target == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in States)
                if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer))
                    s.Halt();
            target.Start();
            return true;
        }

        // No blending is computed: a cross-fade switches at once.
        public void CrossFade(string animation)
        {
            Play(animation, PlayMode.StopSameLayer);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation, PlayMode.StopSameLayer);
        }

        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            Play(animation, mode);
        }

        public void Blend(string animation)
        {
            Blend(animation, 1f, 0.3f);
        }

        public void Blend(string animation, float targetWeight)
        {
            Blend(animation, targetWeight, 0.3f);
        }

        /// <summary>
        /// fadeLength is ignored here, so the state starts and takes targetWeight at once, whereas
        /// Unity moves the weight towards targetWeight over fadeLength seconds.
        /// </summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState s = Find(animation);
            if (s == null)
                return;
            s.Start();
            s.weight = targetWeight;
        }

        public void Stop()
        {
            foreach (AnimationState s in States)
                s.Halt();
        }

        public void Stop(string name)
        {
            AnimationState s = Find(name);
            if (s != null)
                s.Halt();
        }

        public void Rewind()
        {
            foreach (AnimationState s in States)
                s.time = 0f;
        }

        public void Rewind(string name)
        {
            AnimationState s = Find(name);
            if (s != null)
                s.time = 0f;
        }

        /// <summary>
        /// Empty in this stub, whereas Unity applies the current time and weight of every enabled
        /// state to the object at once.
        /// </summary>
        public void Sample()
        {
        }
    }
}
