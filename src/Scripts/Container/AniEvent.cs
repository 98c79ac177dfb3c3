/*
 * Parses one attack event element into targeting settings, a time-sorted key list and derived hit
 * timings. The constructor reads the attributes and gathers Target cells and Key children in
 * document order. It then adds a default cell (0,0) when none were given and calls _calc_timing.
 * That pass walks the sorted keys and pulls hit and buff keys out of make_eff effect templates,
 * shifted by their delay. It also records dash-back ends and lets _add_key widen the overall and
 * per-target hit windows and the smallest scale each target needs.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using EventSys;

namespace ContainerSys
{
	/// <summary>
	/// Events of one attack animation: how it picks its targets, the timed keys it runs
	/// (hit_target, buff_target, make_eff, dash...) and the hit timing derived from them,
	/// including the keys of the effects it makes.
	/// Read from an element &lt;Event name=".." target="simple" opponent="true" manual="false" per_unit="false"
	/// line3="false" filter="none" buff_me="" buff_target="" tar_min="0,0" tar_limit="-2,2"&gt;
	/// with children &lt;Target x="0" z="0"/&gt; and &lt;Key time=".." key=".." cmd0=".." val0=".."/&gt;.
	/// </summary>
	public class AniEvent
	{
		public static class AutoTarget
		{
			public const Stat.AutoTargeting Distance_Front = Stat.AutoTargeting.Nearest;
		}

		public string name = string.Empty;
		public Stat.AutoTargeting auto_target = Stat.AutoTargeting.Simple;
		public Stat.TargetFilter target_filter = Stat.TargetFilter.None;
		public bool opponent = true;
		public bool manualTargeting = false;
		public bool perUnit = false;
		public bool line3Target = false;
		public string idBuffMe = string.Empty;
		public string idBuffTarget = string.Empty;
		public int[] tarMin = new int[] { 0, 0 };
		public int[] tarLimit = new int[] { -2, 2 };

		// target cells relative to the center target (x forward, z)
		public List<int[]> listTarget = new List<int[]>();
		/// <summary>
		/// Indices of target cells that no hit or buff key reaches; filled at the end of
		/// _calc_timing.
		/// </summary>
		public List<int> listTargetNotUsed = new List<int>();
		/// <summary>
		/// Maps a target cell index to the lowest minScale among keys reaching it; a cell whose
		/// lowest is 0 is left out.
		/// </summary>
		public Dictionary<int, float> dicTargetByScale = new Dictionary<int, float>();

		public List<EventKey> listKey = new List<EventKey>();

		/// <summary>
		/// The earliest hit or buff time across all targets, -1 when there is none.
		/// </summary>
		public float timeHitStart = -1f;
		public float timeHitEnd = -1f;
		public float timeBackEnd = -1f;
		/// <summary>
		/// Per target cell, the latest hit or buff time reaching it; 0 when none does.
		/// </summary>
		public float[] timesHitEnd;

		/// <summary>
		/// Per target cell, the lowest minScale seen so far, -1 while no key has reached it; used
		/// only inside _calc_timing.
		/// </summary>
		private float[] needScale;

		public AniEvent(XmlElement elt)
		{
			name = elt.GetAttribute("name").ToLower();
			if (elt.HasAttribute("target"))
				auto_target = (Stat.AutoTargeting)System.Enum.Parse(typeof(Stat.AutoTargeting), elt.GetAttribute("target"), true);
			if (elt.HasAttribute("filter"))
				target_filter = (Stat.TargetFilter)System.Enum.Parse(typeof(Stat.TargetFilter), elt.GetAttribute("filter"), true);
			if (elt.HasAttribute("opponent"))
				opponent = bool.Parse(elt.GetAttribute("opponent"));
			if (elt.HasAttribute("manual"))
				manualTargeting = bool.Parse(elt.GetAttribute("manual"));
			if (elt.HasAttribute("per_unit"))
				perUnit = bool.Parse(elt.GetAttribute("per_unit"));
			if (elt.HasAttribute("line3"))
				line3Target = bool.Parse(elt.GetAttribute("line3"));
			idBuffMe = elt.GetAttribute("buff_me");
			idBuffTarget = elt.GetAttribute("buff_target");
			if (elt.HasAttribute("tar_min"))
				tarMin = _read_pair(elt.GetAttribute("tar_min"));
			if (elt.HasAttribute("tar_limit"))
				tarLimit = _read_pair(elt.GetAttribute("tar_limit"));

			foreach (XmlNode node in elt.ChildNodes)
			{
				XmlElement child = node as XmlElement;
				if (child == null)
					continue;

				if (child.Name == "Target")
				{
					listTarget.Add(new int[] { int.Parse(child.GetAttribute("x")), int.Parse(child.GetAttribute("z")) });
				}
				else if (child.Name == "Key")
				{
					EventKey key = new EventKey(child);
					// Only Target elements read before this Key count here; with none, a single
					// copy aimed at cell 0 is made.
					if (key.key == "hit_target" && key.values.Length > 0 && key.values[0] == -1f)
					{
						// one hit per target
						for (int i = 0; i < Mathf.Max(1, listTarget.Count); i++)
						{
							EventKey copy = _copy(key);
							copy.target = i;
							_insert(copy);
						}
					}
					else
					{
						_insert(key);
					}
				}
			}

			if (listTarget.Count == 0)
				listTarget.Add(new int[] { 0, 0 });

			_calc_timing();
		}

		private static int[] _read_pair(string value)
		{
			string[] vals = value.Split(',');
			return new int[] { int.Parse(vals[0]), int.Parse(vals[1]) };
		}

		/// <summary>
		/// Shallow copy: the cmds and values arrays stay shared with the source key, so only target
		/// is set apart afterwards.
		/// </summary>
		private static EventKey _copy(EventKey key)
		{
			EventKey copy = new EventKey();
			copy.key = key.key;
			copy.target = key.target;
			copy.time = key.time;
			copy.cmds = key.cmds;
			copy.values = key.values;
			copy.alg = key.alg;
			copy.attr = key.attr;
			copy.minScale = key.minScale;
			copy.typeChar = key.typeChar;
			return copy;
		}

		/// <summary>
		/// Inserts before the first key with a strictly later time, so listKey stays sorted by time
		/// and keys with equal times keep their read order.
		/// </summary>
		private void _insert(EventKey key)
		{
			for (int i = 0; i < listKey.Count; i++)
			{
				if (listKey[i].time > key.time)
				{
					listKey.Insert(i, key);
					return;
				}
			}
			listKey.Add(key);
		}

		private void _calc_timing()
		{
			timesHitEnd = new float[listTarget.Count];
			needScale = new float[listTarget.Count];
			for (int i = 0; i < needScale.Length; i++)
				needScale[i] = -1f;

			foreach (EventKey key in listKey)
			{
				if (key.key == "make_eff")
				{
					// keys of the effect run from its creation (plus its delay), aimed at the forced target
					if (key.cmds.Length == 0 || !EffectSys.EffManager.exist)
						continue;
					string idEff = key.cmds[0];
					if (key.cmds.Length > 1 && key.cmds[1] == "by_attr_0")
						idEff += Stat.colInitial[0];
					EffectSys.EffTemplate tmpl = EffectSys.EffManager.single.GetTemplate(idEff);
					if (tmpl == null)
						continue;
					// values[0] forces every key of the effect onto one cell (-1 keeps each key's
					// own target), and values[1] delays them. A make_eff at 0.3 with delay 0.2 and
					// an effect key at 0.1 counts as a hit at 0.6.
					int force = key.values.Length > 0 ? (int)key.values[0] : -1;
					float delay = key.values.Length > 1 ? key.values[1] : 0f;
					List<EventKey> listEffKey;
					tmpl.GetHitBuffKeyList(out listEffKey);
					foreach (EventKey effKey in listEffKey)
						_add_key(effKey, key.time + delay + effKey.time, force);
				}
				else if (key.key == "dash")
				{
					// For a back dash, values[0] is its length, so timeBackEnd becomes the latest
					// time plus length.
					if (key.cmds.Length > 0 && key.cmds[0] == "back" && key.values.Length > 0)
						timeBackEnd = Mathf.Max(timeBackEnd, key.time + key.values[0]);
				}
				else
				{
					_add_key(key, key.time, -1);
				}
			}

			for (int i = 0; i < needScale.Length; i++)
			{
				if (needScale[i] < 0f)
					listTargetNotUsed.Add(i);
				else if (needScale[i] > 0f)
					dicTargetByScale[i] = needScale[i];
			}
		}

		private void _add_key(EventKey key, float time, int force)
		{
			int target;
			if (key.key == "hit_target")
			{
				// Choice order: the forced target first, then the target set by -1 expansion, then
				// values[0], and otherwise cell 0.
				target = force > -1 ? force : (key.target > -1 ? key.target : (key.values.Length > 0 ? (int)key.values[0] : 0));
			}
			else if (key.key == "buff_target")
			{
				// The buff target comes from values[0], with -2 as the default. Only a cell index
				// (>= 0) is replaced by the forced or expanded target; -1 and lower values stay as
				// they are.
				target = key.values.Length > 0 ? (int)key.values[0] : -2;
				if (target >= 0 && force > -1)
					target = force;
				else if (target >= 0 && key.target > -1)
					target = key.target;
			}
			else
			{
				return;
			}

			if (timeHitStart == -1f || time < timeHitStart)
				timeHitStart = time;
			if (time > timeHitEnd)
				timeHitEnd = time;

			for (int i = 0; i < timesHitEnd.Length; i++)
			{
				// Target -1 reaches every cell and any other value reaches only its own index. So
				// -2, or an index past the cells, reaches none, yet it has still widened the
				// overall window above.
				if (target != -1 && target != i)
					continue;
				if (time > timesHitEnd[i])
					timesHitEnd[i] = time;
				if (needScale[i] < 0f || key.minScale < needScale[i])
					needScale[i] = key.minScale;
			}
		}
	}
}
