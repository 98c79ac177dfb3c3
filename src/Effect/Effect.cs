/*
 * A played effect, placed by Init either free at a point or under a unit, holding its parts and
 * the animation list given to Attach. Each frame Update turns the clock into seconds since start
 * minus the delay and passes that time to every part and then to each animation. An animation
 * either fires its event keys in order or sets a value between two keys on a part or on the effect
 * itself. A non-looping effect destroys itself once past its length, and on destruction it drops
 * its uid from EffManager.
 */
using System.Collections.Generic;
using UnityEngine;
using EventSys;

namespace EffectSys
{
	// A played effect: its parts (EffChild) and the animations of its template, on a unit or free in the world
	public class Effect : MonoBehaviour
	{
		/// <summary>
		/// Key of this effect in EffManager's table; OnDestroy hands it to Forget.
		/// </summary>
		public int uid = -1;
		public EffTemplate template;
		public Stat.UnitAttr attrExtern = Stat.UnitAttr.None;
		/// <summary>
		/// When above -1, replaces the target of each event key this effect runs, for that run
		/// only.
		/// </summary>
		public int force_target = -1;
		/// <summary>
		/// Set by Attach when any animation loops; Update never destroys a looping effect.
		/// </summary>
		public bool is_loop = false;

		private Transform transUnit = null;
		/// <summary>
		/// Passed to each event key run; stays Nor for free effects and for units without a
		/// UnitBuilder.
		/// </summary>
		private UnitSys.AniCat catOwner = UnitSys.AniCat.Nor;
		private float timeStart;
		private float delay = 0f;
		private float length = 0f;
		private List<EffAni> listAni = new List<EffAni>();
		/// <summary>
		/// Per animation: index of the next event key to run, and how many loop rounds have passed.
		/// </summary>
		private int[] idxEvt;
		private int[] loopEvt;
		private List<EffChild> listPart = new List<EffChild>();

		/// <summary>
		/// Unscaled time when the template ignores time scale, so such an effect keeps playing
		/// while Time.timeScale is 0; timeStart and Update read the same clock.
		/// </summary>
		private float now
		{
			get { return template != null && template.ignoreTimeScale ? Time.unscaledTime : Time.time; }
		}

		public void Init(int uidTo, Vector3 pos)
		{
			uid = uidTo;
			// Reads template.layer, so template must be set before either Init.
			gameObject.layer = template.layer;
			transform.position = pos;
			timeStart = now;
		}

		public void Init(int uidTo, Transform transUnitTo)
		{
			uid = uidTo;
			transUnit = transUnitTo;
			gameObject.layer = template.layer;
			// Sits at the unit's origin with no local rotation and unit scale, so the effect
			// follows the unit.
			transform.parent = transUnitTo;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
			timeStart = now;

			UnitSys.UnitBuilder unit = transUnitTo.GetComponent<UnitSys.UnitBuilder>();
			if (unit != null)
				catOwner = unit.catAni;
		}

		public void Attach(ref List<EffAni> listAniTo)
		{
			listAni = listAniTo;
			idxEvt = new int[listAni.Count];
			loopEvt = new int[listAni.Count];

			// Counts only parts already added. Example: a part at time 0.2 with life 1 ends at
			// 1.2, an animation's last key is at 1.5, so length is 1.5.
			foreach (EffChild part in listPart)
				length = Mathf.Max(length, part.info.time + part.info.life);
			foreach (EffAni ani in listAni)
			{
				if (ani.listKey.Count > 0)
					length = Mathf.Max(length, ani.listKey[ani.listKey.Count - 1].time);
				if (ani.loop)
					is_loop = true;
			}
		}

		public void SetDelay(float delayTo)
		{
			delay = delayTo;
			// Hides only the parts added so far; Update also waits the delay out.
			foreach (EffChild part in listPart)
				part.gameObject.SetActive(false);
		}

		public void AddPart(EffChild part)
		{
			listPart.Add(part);
		}

		public Transform FindPart(string namePart)
		{
			if (string.IsNullOrEmpty(namePart))
				return null;
			foreach (EffChild part in listPart)
			{
				// Case-insensitive; with duplicate names the first part added wins.
				if (string.Compare(part.info.name, namePart, true) == 0)
					return part.transform;
			}
			return null;
		}

		void Update()
		{
			// the object copied for each effect is not one
			if (template == null)
				return;

			// Example: start 10, delay 0.5, now 10.3 gives -0.2, so nothing runs yet.
			float t = now - timeStart - delay;
			if (t < 0f)
				return;

			foreach (EffChild part in listPart)
				part.UpdateTime(t);

			for (int i = 0; i < listAni.Count; i++)
				_update_ani(i, t);

			// A looping effect stays until destroyed from outside, such as by
			// EffManager.RemoveEff.
			if (!is_loop && t > length)
				Destroy(gameObject);
		}

		void OnDestroy()
		{
			// exist returns false without logging an error when no manager is found.
			if (EffManager.exist)
				EffManager.single.Forget(uid);
		}

		private void _update_ani(int idx, float t)
		{
			EffAni ani = listAni[idx];
			List<EventKey> keys = ani.listKey;
			if (keys.Count == 0)
				return;

			if (ani.type == AniType.Event)
			{
				// Runs every key whose time, shifted by the rounds passed, has come, so one long
				// frame can fire several keys.
				while (idxEvt[idx] < keys.Count && keys[idxEvt[idx]].time + loopEvt[idx] * ani.loopLength <= t)
				{
					EventKey key = keys[idxEvt[idx]++];
					// The key object is read again on later rounds, so its own target is put back
					// after the forced one.
					int targetSaved = key.target;
					if (force_target > -1)
						key.target = force_target;
					key.ani = catOwner;
					key.Run(transUnit);
					key.target = targetSaved;
				}
				// Example: keys at 0.5 and 1.5, loopLength 2, t 2.6: both run, the round becomes
				// 1, then 2.5 runs and 3.5 waits.
				if (ani.loop && ani.loopLength > 0f && idxEvt[idx] == keys.Count)
				{
					idxEvt[idx] = 0;
					loopEvt[idx]++;
					_update_ani(idx, t);
				}
				return;
			}

			// Example: first key 1, loopLength 2, t 4.5 gives 1 + 3.5 % 2 = 2.5.
			if (ani.loop && ani.loopLength > 0f && t > keys[0].time)
				t = keys[0].time + (t - keys[0].time) % ani.loopLength;

			// value between the keys around t
			int next = 0;
			// next is the first key later than t; before the first key or after the last, k0 and
			// k1 are one key and rate stays 0.
			while (next < keys.Count && keys[next].time <= t)
				next++;
			EventKey k0 = keys[Mathf.Max(0, next - 1)];
			EventKey k1 = keys[Mathf.Min(keys.Count - 1, next)];
			float rate = 0f;
			if (k1.time > k0.time)
			{
				rate = Mathf.Clamp((t - k0.time) / (k1.time - k0.time), 0f, 1f);
				// Easing comes from the later key; at rate 0.5, Inc gives about 0.29, Dec about
				// 0.71, Bnc 0.5.
				switch (k1.alg)
				{
					case Alg.Inc: rate = 1f - Mathf.Cos(rate * Mathf.PI * 0.5f); break;
					case Alg.Dec: rate = Mathf.Sin(rate * Mathf.PI * 0.5f); break;
					case Alg.Bnc: rate = 0.5f - Mathf.Cos(rate * Mathf.PI) * 0.5f; break;
				}
			}
			// Where k1 has fewer values, k0's value is kept.
			float[] v = new float[k0.values.Length];
			for (int i = 0; i < v.Length; i++)
				v[i] = Mathf.Lerp(k0.values[i], i < k1.values.Length ? k1.values[i] : k0.values[i], rate);

			// An empty target means the effect's own transform; a missing named part skips the
			// animation.
			Transform tr = ani.target.Length > 0 ? FindPart(ani.target) : transform;
			if (tr == null)
				return;
			EffChild part = tr.GetComponent<EffChild>();
			Vector3 p = tr.localPosition;
			Vector3 s = tr.localScale;
			switch (ani.type)
			{
				case AniType.Pos:		tr.localPosition = new Vector3(v[0], v[1], v[2]); break;
				case AniType.PosX:		p.x = v[0]; tr.localPosition = p; break;
				case AniType.PosY:		p.y = v[0]; tr.localPosition = p; break;
				case AniType.PosZ:		p.z = v[0]; tr.localPosition = p; break;
				case AniType.Scale:		tr.localScale = new Vector3(v[0], v[1], v[2]); break;
				case AniType.ScaleX:	s.x = v[0]; tr.localScale = s; break;
				case AniType.ScaleY:	s.y = v[0]; tr.localScale = s; break;
				case AniType.ScaleZ:	s.z = v[0]; tr.localScale = s; break;
				// Axis in the first three values, angle in degrees in the fourth.
				case AniType.Rot:		tr.localRotation = Quaternion.AngleAxis(v[3], new Vector3(v[0], v[1], v[2])); break;
				case AniType.Active:	tr.gameObject.SetActive(v[0] > 0.5f); break;
				// These channels do nothing where tr has no EffChild.
				case AniType.Rate:		if (part) part.rate = v[0]; break;
				case AniType.Alpha:		if (part) part.alpha = v[0]; break;
				case AniType.UV:		if (part) part.uv = new Vector2(v[0], v[1]); break;
				case AniType.TexScale:	if (part) part.texScale = new Vector2(v[0], v[1]); break;
				case AniType.TexOffset:	if (part) part.texOffset = new Vector2(v[0], v[1]); break;
			}
		}
	}
}
