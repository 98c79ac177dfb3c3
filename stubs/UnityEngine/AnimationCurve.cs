// Stand-in for the Unity engine (UnityEngine.dll): a curve of keyframes evaluated by cubic Hermite interpolation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        List<Keyframe> m_keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve()
        {
        }

        public Keyframe[] keys
        {
            get { return m_keys.ToArray(); }
            set
            {
                m_keys = new List<Keyframe>(value ?? new Keyframe[0]);
                m_keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length { get { return m_keys.Count; } }

        public Keyframe this[int index] { get { return m_keys[index]; } }

        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        public int AddKey(Keyframe key)
        {
            for (int i = 0; i < m_keys.Count; i++)
            {
                if (m_keys[i].time == key.time)
                    return -1;
                if (m_keys[i].time > key.time)
                {
                    m_keys.Insert(i, key);
                    return i;
                }
            }
            m_keys.Add(key);
            return m_keys.Count - 1;
        }

        // Outside the keys the curve holds the first or last value.
        public float Evaluate(float time)
        {
            int n = m_keys.Count;
            if (n == 0)
                return 0f;
            if (n == 1 || time <= m_keys[0].time)
                return m_keys[0].value;
            if (time >= m_keys[n - 1].time)
                return m_keys[n - 1].value;
            int i = 1;
            while (m_keys[i].time < time)
                i++;
            Keyframe k0 = m_keys[i - 1];
            Keyframe k1 = m_keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f || float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
                return k0.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }
}
