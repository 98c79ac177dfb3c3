/*
 * Records the part's position each frame with the effect time, dropping older samples so listPos
 * holds the recent path, oldest first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EffectSys
{
	// Trail part: keeps the positions it passed during the last trace_sec seconds
	public class ChildTrailer : EffChild
	{
		public EffTrail trail;
		public List<Vector3> listPos = new List<Vector3>();
		private List<float> listTime = new List<float>();

		public void Init(Effect owner, EffTrail obj)
		{
			base.Init(owner, obj);
			trail = obj;
		}

		void Update()
		{
			if (trail == null)
				return;
			listPos.Add(transform.position);
			listTime.Add(timeEffect);
			// With trace_sec 0.5 at time 2.0, samples before 1.5 drop.
			while (listTime.Count > 0 && listTime[0] < timeEffect - trail.trace_sec)
			{
				listPos.RemoveAt(0);
				listTime.RemoveAt(0);
			}
		}
	}
}
