using UnityEngine;

namespace EffectSys
{
	// Particle part: emits its amount over its duration; each particle lives 'life' seconds
	public class ChildParticle : EffChild
	{
		public EffParticle particle;
		public int emitted = 0;

		public void Init(Effect owner, EffParticle obj)
		{
			base.Init(owner, obj);
			particle = obj;
		}

		void Update()
		{
			if (particle == null)
				return;
			float t = timeEffect - particle.time;
			if (t < 0f)
				return;
			int should = particle.duration > 0f ? Mathf.Min(particle.amount, Mathf.CeilToInt(particle.amount * t / particle.duration)) : particle.amount;
			if (should > emitted)
				emitted = should;
		}
	}
}
