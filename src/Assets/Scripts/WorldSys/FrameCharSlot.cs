using UnityEngine;
using UnitSys;

namespace WorldSys
{
	// Battle slot of a character (GUIMgr.Create with the unit): its skill buttons (FrameSkill children, for the
	// unit's skills after the normal attack); its HP gauge (child "HPGauge") is hidden when the battle ends
	public class FrameCharSlot : Frame
	{
		bool m_bSkillSet = false;

		void Update()
		{
			if (m_bSkillSet || objInfo == null)
				return;

			UnitBattle unit = objInfo.GetComponent<UnitBattle>();
			if (unit == null || unit.stateSkill == null)
				return;

			FrameSkill[] skills = GetComponentsInChildren<FrameSkill>(true);
			for (int i = 0; i < skills.Length && i + 1 < unit.stateSkill.Length; i++)
				skills[i].SetSkillSlot(i + 1, unit);
			m_bSkillSet = true;
		}

		public void HideHPGauge()
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform tr = transform.GetChild(i);
				if (tr.name == "HPGauge")
					tr.gameObject.SetActive(false);
			}
		}
	}
}
