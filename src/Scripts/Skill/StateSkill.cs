/*
 * Tracks cooldown and charge state for one skill of one unit, timing against
 * Time.timeSinceLevelLoad. Cooldown runs from coolStart; CalcCharge and GetCoolRate turn each
 * fully elapsed period of coolMax into one charge and move coolStart forward by it. The use cycle
 * is Push (reserved), Start (started, charge count snapshotted), then End, which clears both flags
 * and the charges and restarts the cooldown from zero. While reserved or started, or at five
 * charges, no charges accrue.
 */
using UnityEngine;
using JDict;
using UtilSys;
using EffectSys;
using System.Collections.Generic;
using WorldSys;
using ContainerSys;

namespace UnitSys
{
	public class StateSkill
	{
		public static class USE_CHARGE
		{
			public const int UC_ONE = 1;
		}

		private UnitBattle owner;
		
		public JDictSkillInfo info;
		public bool	reserved;
		public bool	started;
		public bool	useTarUnitPos;
		public bool atkNor;
		public JInt	charged = 0;
		public JInt charged_after_skill = 0;
		public bool	auto = true;
		public AniEvent		evt;
		public List<UnitBattle>	tarUnits = new List<UnitBattle>();
		public List<Vector3>	tarPoses = new List<Vector3>();
		
		private JFloat	coolStart = 0f;
		private JFloat	coolMax = 999f;

		public StateSkill(JDictSkillInfo infoTo, UnitBattle ownerTo, AniEvent evtTo, bool autoTo)
		{
			owner = ownerTo;

			coolStart = Time.timeSinceLevelLoad;

			evt = evtTo;

			auto = autoTo;

			info = infoTo;

			if (info == null)
				atkNor = true;
			else
			{
				// Skill IDs from 1000 to 1999 count as normal attacks, so "1005" sets atkNor;
				// int.Parse throws on a non-numeric ID.
				int nSkillID = int.Parse( info.m_strSkillID ); 
				if( nSkillID >= 1000 && nSkillID < 2000 )
					atkNor = true;
			}

			// Normal attacks take their period from the owner's normal-attack cooldown, other
			// skills from the skill data.
			if (atkNor)
				coolMax = owner.rateNorCool;
			else
				coolMax = info.m_fCoolTime;

			// The first charge comes after half a period: with coolMax 10 it arrives 5 seconds
			// after construction.
			coolStart -= coolMax * 0.5f;
		}

		public void ResetCool()
		{
			coolStart = Time.timeSinceLevelLoad;
		}

		public void ResetHalfCool()
		{
			coolStart = Time.timeSinceLevelLoad - coolMax * 0.5f;
		}

		public void AdvanceCoolStart(float advance)
		{
			coolStart += advance;
		}

		public void ImmediateStart(int idx)
		{
			// Moving coolStart back one full period adds a whole period to the elapsed time, so
			// the CalcCharge below counts at least one more charge on top of the forced 1 whenever
			// any time had already passed.
			coolStart -= coolMax;
			charged = 1;
			CalcCharge();
			Push();
			// The action queued is AniCat.AtkNor offset by idx.
			World.single.AddAction(owner, AniCat.AtkNor + idx, 1);
		}

		public void CalcCharge()
		{
			if (reserved || started || charged == 5)
				return;

			float t = Time.timeSinceLevelLoad - coolStart;
			// Each elapsed period adds a charge and consumes that period: with coolMax 4 and 9
			// seconds elapsed, two charges are added and 1 second remains.
			while( coolMax < t )
			{
				coolStart += coolMax;
				t = Time.timeSinceLevelLoad - coolStart;
				charged++;
			}
		}

		/// <summary>
		/// Returns progress through the current period as a fraction, and catches up on charges the
		/// same way CalcCharge does. Example: 1 second into a 4-second period returns 0.25.
		/// </summary>
		public float GetCoolRate()
		{
			if (reserved || started || charged == 5)
				return 1f;
			
			// A normal attack built without skill info reports 0.
			if (info == null)
				return 0f;

			float t = Time.timeSinceLevelLoad - coolStart;
			while( coolMax < t )
			{
				if(reserved || started)
					return 1f;

				coolStart += coolMax;
				t = Time.timeSinceLevelLoad - coolStart;
				charged++;
			}
			
			return t / coolMax;
		}

		public void Push()
		{
			reserved = true;
		}

		public void Start()
		{
			started = true;
			reserved = false;
			// Keeps the charge count at the moment of use, because End resets charged to 0.
			charged_after_skill = charged;

			// The skill title is shown only for real skills, never for normal attacks.
			if (info != null && !atkNor)
				BattleTitle.ShowTitle( info.m_strSkillName, info.m_strSkillActionTooltip );
		}

		public void End()
		{
			started = false;
			reserved = false;
			charged = 0;
			// Unlike the constructor, End gives no half-period head start, so the next charge
			// needs a full coolMax.
			coolStart = Time.timeSinceLevelLoad;
		}
	}
}
