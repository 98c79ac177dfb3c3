using UnityEngine;

namespace EffectSys
{
	// A part of a played effect: placed under the effect as its template part says,
	// shown from its start time for its life, and driven by the effect's animations.
	public class EffChild : MonoBehaviour
	{
		public EffObj info;
		public bool billboard = false;
		public float rate = 1f;
		public float alpha = 1f;
		public Vector2 uv = Vector2.zero;
		public Vector2 texScale = Vector2.one;
		public Vector2 texOffset = Vector2.zero;
		protected float timeEffect = 0f;

		public void Init(Effect owner, EffObj obj)
		{
			info = obj;
			name = obj.name;
			alpha = obj.alpha;

			Transform trParent = owner.FindPart(obj.parent);
			transform.parent = trParent != null ? trParent : owner.transform;
			transform.localPosition = obj.pos;
			transform.localRotation = Quaternion.Euler(obj.rot);
			transform.localScale = obj.scale;
			gameObject.layer = owner.gameObject.layer;

			owner.AddPart(this);
			gameObject.SetActive(obj.time <= 0f);
		}

		// time since the effect started
		public void UpdateTime(float t)
		{
			timeEffect = t;
			bool show = t >= info.time && (info.life <= 0f || t < info.time + info.life);
			if (show != gameObject.activeSelf)
				gameObject.SetActive(show);
		}

		void LateUpdate()
		{
			if (billboard && EffManager.exist && EffManager.single.trCamera)
				transform.rotation = EffManager.single.trCamera.rotation;
		}
	}
}
