/*
 * Sets up a unit's Animation component and renderers and drives its animation events. Start fills
 * ani_names from the table row, adds the clips, collects the body renderers with their original
 * shaders, and plays catAniInit. PlayAnimation restarts a clip and loads its event list through
 * evt_names. Update then runs each event key once the event clock reaches its time, and SetAniSpd
 * and SetAniPos keep that clock in step with the clip. The shader methods act on the renderers
 * collected in Start, so before Start they touch nothing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnitSys
{
	/// <summary>
	/// Builds a unit on its resource object: animation names from its table row
	/// (unit: m_strResInitial + "normal"/"stand"/"victory"/"idle"; monster: m_strResInitial + "_normal"),
	/// clips from AniContainer, events from EventContainer (run at their times while the animation plays),
	/// and the shader values of its renderers.
	/// </summary>
	public class UnitBuilder : MonoBehaviour
	{
		/// <summary>
		/// When both table rows are set, infoDicUnit takes precedence over infoDicMonster in attr
		/// and in Start.
		/// </summary>
		public JClass.JUnitInfo infoUnit = null;
		public JDict.JDictUnitInfo infoDicUnit = null;
		public JDict.JDictMonsterInfo infoDicMonster = null;

		public string bone_type = string.Empty;
		public string custom_nor_ani = string.Empty;
		public AniCat catAniInit = AniCat.Nor;
		public bool useStandMotion = false;
		public int horizon = 1;
		public int vertical = 1;
		public float height = 1f;
		/// <summary>
		/// A value of -1 leaves each material's render queue unchanged; 0 or more overrides it in
		/// Start.
		/// </summary>
		public int renderQueue = -1;
		public bool groggy = false;
		public JXMesh physic = null;
		public Transform transShadow = null;

		/// <summary>
		/// Indexed by AniCat; an empty entry means that category has no clip.
		/// </summary>
		public string[] ani_names = new string[(int)AniCat.Max];
		public string[] evt_names = new string[(int)AniCat.Max];
		public AniCat catAni = AniCat.Unknown;
		public ContainerSys.AniEvent nowEvent = null;

		/// <summary>
		/// Event clock: timeEvent advances at spdEvent, and idxEvent is the next key of nowEvent to
		/// run.
		/// </summary>
		private float timeEvent = 0f;
		private float spdEvent = 1f;
		private int idxEvent = 0;
		/// <summary>
		/// Playback speed per category, set to 1 in Start. It is kept even for clips not loaded
		/// yet, so PlayAnimation applies it later.
		/// </summary>
		private float[] spdAni = new float[(int)AniCat.Max];
		private Renderer[] renderers = new Renderer[0];
		/// <summary>
		/// Parallel to renderers: entry i is the shader that renderer i had in Start.
		/// </summary>
		private List<Shader> listShaderOrigin = new List<Shader>();

		public Stat.UnitAttr attr
		{
			get
			{
				// -1 stands for no table row, and any value outside 0..Max-1 maps to None.
				int at = -1;
				if (infoDicUnit != null)
					at = (int)infoDicUnit.m_eAttribute;
				else if (infoDicMonster != null)
					at = (int)infoDicMonster.m_eMonAttribute;
				if (at < 0 || at >= (int)Stat.UnitAttr.Max)
					return Stat.UnitAttr.None;
				return (Stat.UnitAttr)at;
			}
		}

		// stats live in UnitBattle
		public UtilSys.JFloat atk
		{
			// The cast only succeeds when this component is a UnitBattle; otherwise it throws
			// InvalidCastException.
			get { return ((UnitBattle)this).atk; }
		}

		public UtilSys.JFloat[] buffVal
		{
			get { return ((UnitBattle)this).buffVal; }
		}

		protected virtual void Start()
		{
			for (int i = 0; i < spdAni.Length; i++)
				spdAni[i] = 1f;

			if (GetComponent<Animation>() == null)
				gameObject.AddComponent<Animation>();

			if (infoDicUnit != null)
			{
				string init = infoDicUnit.m_strResInitial;
				ani_names[(int)AniCat.Nor] = init + (useStandMotion ? "stand" : "normal");
				ani_names[(int)AniCat.Victory] = init + "victory";
				ani_names[(int)AniCat.Idle] = init + "idle";
				bone_type = infoDicUnit.m_strBoneType;
				height = infoDicUnit.m_fHeight;
			}
			else if (infoDicMonster != null)
			{
				// Monster names are lowercased, unlike unit names.
				ani_names[(int)AniCat.Nor] = infoDicMonster.m_strResInitial.ToLower() + "_normal";
				bone_type = infoDicMonster.m_strBoneType;
				height = infoDicMonster.m_fHeight;
			}
			// When set, custom_nor_ani replaces the normal animation of both units and monsters.
			if (custom_nor_ani.Length > 0)
				ani_names[(int)AniCat.Nor] = custom_nor_ani;

			AddAniClip(AniCat.Nor);
			AddAniClip(AniCat.Victory);
			AddAniClip(AniCat.Idle);

			// If several children are named LinkShadow, the last one is used.
			for (int i = 0; i < transform.childCount; i++)
			{
				if (transform.GetChild(i).name == "LinkShadow")
					transShadow = transform.GetChild(i);
			}

			// renderers of the body (not the shadow nor the link effect)
			List<Renderer> listRenderer = new List<Renderer>();
			foreach (Renderer r in GetComponentsInChildren<Renderer>())
			{
				// When transShadow is null, _is_under returns false, so every renderer is kept.
				if (_is_under(r.transform, transShadow))
					continue;
				listRenderer.Add(r);
				// Renderer.material creates a per-renderer material instance, so later shader
				// changes affect only this unit.
				listShaderOrigin.Add(r.material.shader);
				if (renderQueue > -1)
					r.material.renderQueue = renderQueue;
			}
			renderers = listRenderer.ToArray();

			if (catAniInit != AniCat.Unknown)
				PlayAnimation(catAniInit);
		}

		private static bool _is_under(Transform tr, Transform trRoot)
		{
			// Walks up from tr to the scene root; returns true if trRoot is tr itself or one of
			// its ancestors.
			for (; tr != null && trRoot != null; tr = tr.parent)
			{
				if (tr == trRoot)
					return true;
			}
			return false;
		}

		protected virtual void Update()
		{
			if (nowEvent == null)
				return;

			timeEvent += Time.deltaTime * spdEvent;
			// Runs every key whose time has been reached, so a long frame can fire several keys in
			// order.
			while (idxEvent < nowEvent.listKey.Count && nowEvent.listKey[idxEvent].time <= timeEvent)
			{
				EventSys.EventKey key = nowEvent.listKey[idxEvent++];
				key.ani = catAni;
				key.Run(transform);
				// A key can clear nowEvent while it runs; the rest of the list is then not read.
				if (nowEvent == null)
					return;
			}
			// Once every key has run, the list is dropped until the next PlayAnimation.
			if (idxEvent >= nowEvent.listKey.Count)
				nowEvent = null;
		}

		protected virtual void _set_auto_rotation()
		{
		}

		#region animation

		public bool AddAniClip(AniCat cat)
		{
			string name = ani_names[(int)cat];
			if (string.IsNullOrEmpty(name))
				return false;
			// A clip already added under this name is reused, so repeated calls are harmless.
			if (animation.GetClip(name) != null)
				return true;
			if (!ContainerSys.AniContainer.single.isExist(name))
				return false;

			AnimationClip clip = ContainerSys.AniContainer.single.GetAnimation(name);
			animation.AddClip(clip, name);
			// Nor, Run and Idle loop; every other category plays once.
			bool loop = cat == AniCat.Nor || cat == AniCat.Run || cat == AniCat.Idle;
			animation[name].wrapMode = loop ? WrapMode.Loop : WrapMode.Once;
			return true;
		}

		public bool ExistAnimation(AniCat cat)
		{
			string name = ani_names[(int)cat];
			return !string.IsNullOrEmpty(name) && animation.GetClip(name) != null;
		}

		public void PlayAnimation(AniCat cat)
		{
			string name = ani_names[(int)cat];
			// A missing clip is loaded on demand. If that fails, the current animation and events
			// stay as they were.
			if (string.IsNullOrEmpty(name) || animation.GetClip(name) == null)
			{
				if (!AddAniClip(cat))
				{
					Debug.LogWarning("can not play ani " + cat + " '" + name + "' on " + gameObject.name);
					return;
				}
			}

			catAni = cat;
			animation.Stop();
			// Stopping and resetting time to 0 restart the clip even when it is already playing.
			animation[name].time = 0f;
			animation[name].speed = spdAni[(int)cat];
			animation.Play(name);

			nowEvent = GetEvent(cat);
			timeEvent = 0f;
			// The event clock runs at the clip speed so that keys stay aligned with clip time; at
			// speed 2, a key at 0.5 s fires 0.25 s after the start.
			spdEvent = spdAni[(int)cat];
			idxEvent = 0;
		}

		public float GetAniLength(AniCat cat)
		{
			string name = ani_names[(int)cat];
			if (string.IsNullOrEmpty(name) || animation.GetClip(name) == null)
				return 0f;
			// Returns the length in real time: 1.2 s at speed 2 gives 0.6 s. A speed of 0 or less
			// is treated as 0.0001, which gives a very large value instead of a division by zero.
			return animation[name].length / Mathf.Max(0.0001f, spdAni[(int)cat]);
		}

		public void SetAniSpd(AniCat cat, float spd)
		{
			spdAni[(int)cat] = spd;
			string name = ani_names[(int)cat];
			if (!string.IsNullOrEmpty(name) && animation.GetClip(name) != null)
				animation[name].speed = spd;
			// Only a change to the playing category alters the event clock speed.
			if (cat == catAni)
				spdEvent = spd;
		}

		public void SetAniPos(float pos)
		{
			string name = ani_names[(int)catAni];
			if (catAni == AniCat.Unknown || string.IsNullOrEmpty(name) || animation.GetClip(name) == null)
				return;
			animation[name].time = pos;

			// events before pos are passed
			timeEvent = pos;
			if (nowEvent != null)
			{
				// Keys before pos are skipped without running, and a key exactly at pos runs on
				// the next Update. idxEvent only moves forward, so seeking back does not replay
				// keys that already ran.
				while (idxEvent < nowEvent.listKey.Count && nowEvent.listKey[idxEvent].time < pos)
					idxEvent++;
			}
		}

		public ContainerSys.AniEvent GetEvent(AniCat cat)
		{
			string name = evt_names[(int)cat];
			if (string.IsNullOrEmpty(name))
				return null;
			return ContainerSys.EventContainer.single.GetAniEvents(name);
		}

		#endregion

		#region shader

		public void _change_shader(Shader shd)
		{
			foreach (Renderer r in renderers)
				r.material.shader = shd;
		}

		public void _recover_shader()
		{
			// Relies on renderers and listShaderOrigin having the same order and length, as Start
			// builds them.
			for (int i = 0; i < renderers.Length; i++)
				renderers[i].material.shader = listShaderOrigin[i];
		}

		public void _set_shader_alpha(float alpha)
		{
			_set_shader_val("_Alpha", alpha);
		}

		public void _set_shader_col(string name, Color col)
		{
			foreach (Renderer r in renderers)
				r.material.SetColor(name, col);
		}

		public void _set_shader_emi_rate(float rate)
		{
			_set_shader_val("_EmiRate", rate);
		}

		public void _set_shader_tex(string name, Texture tex)
		{
			foreach (Renderer r in renderers)
				r.material.SetTexture(name, tex);
		}

		public void _set_shader_val(string name, float val)
		{
			foreach (Renderer r in renderers)
				r.material.SetFloat(name, val);
		}

		public void SetEyeTex(Texture tex)
		{
			foreach (Renderer r in renderers)
			{
				// Materials are chosen by name: any whose lowercased name contains eye gets the
				// texture.
				if (r.material.name.ToLower().Contains("eye"))
					r.material.mainTexture = tex;
			}
		}

		#endregion

		// half size and center of the bones, in the unit's space
		public void CalcBoneBound(out Vector3 size, out Vector3 center)
		{
			// The bounds start from the first non-null bone, so with no bones both outputs are
			// zero.
			bool found = false;
			Vector3 min = Vector3.zero, max = Vector3.zero;
			foreach (SkinnedMeshRenderer smr in GetComponentsInChildren<SkinnedMeshRenderer>())
			{
				foreach (Transform bone in smr.bones)
				{
					if (bone == null)
						continue;
					Vector3 p = transform.InverseTransformPoint(bone.position);
					if (!found)
					{
						min = max = p;
						found = true;
						continue;
					}
					min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
					max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
				}
			}
			center = (min + max) * 0.5f;
			// Bones spanning y from 0 to 2 give a centre y of 1 and a size y of 1.
			size = (max - min) * 0.5f;
		}
	}
}
