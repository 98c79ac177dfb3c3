/*
 * Shows one skill icon whose button command carries the skill id. The two Refresh overloads choose
 * the icon by a unit's or a monster's attribute.
 */
using UnityEngine;

public class FrameSkillInfo : Frame {

	UITexture tex;
	UIButtonMessage msg;

	void Awake() {
		msg = GetComponent<UIButtonMessage>();
		tex = GetComponent<UITexture>();
	}

	public void Refresh(JDict.JDictSkillInfo info, JDict.JDictUnitInfo dictUnit) {
		// A null skill leaves the previous id and icon in place.
		if(info == null) return;
		msg.cmds[0] = info.m_strSkillID;
		tex.mainTexture = ContainerSys.UITexContainer.single.GetTex(info.GetStrIcon(dictUnit.m_eAttribute));
	}

	public void Refresh(JDict.JDictSkillInfo info, JDict.JDictMonsterInfo dictMon) {
		if(info == null) return;
		msg.cmds[0] = info.m_strSkillID;
		string str = info.GetStrIcon(dictMon.m_eMonAttribute);
		// Only the monster path skips an empty icon name, keeping the old texture.
		if(str != string.Empty) {
			tex.mainTexture = ContainerSys.UITexContainer.single.GetTex(str);
		}
	}

}
