/*
 * Small unit portrait slot. SetDictUnitID loads the face texture, grade and attribute backing for
 * a unit id, and SetDepth stacks the parts.
 */
using UnityEngine;

public class FrameUnitResSlot : Frame
{
	UITexture uiFace;
	UISprite uiBack;
	GUIGradeSprite uiGrade;

	void Awake()
	{
		uiFace = Any.GetChild<UITexture>(transform, "face");
		uiBack = Any.GetChild<UISprite>(transform, "back");
		uiGrade = Any.GetChild<GUIGradeSprite>(transform, "grade");
	}

	public void SetDepth(int depth)
	{
		GetComponent<UIWidget>().depth = depth;

		uiBack.depth = depth;
		// Back, face and grade sit at depth, depth+1 and depth+2, so the grade draws on top.
		uiFace.depth = depth+1;
		uiGrade.depth_set = depth+2;
	}

	public void SetDictUnitID(short id)
	{
		var info = JData.GetUnitInfo(id);
		if(info==null)
		{
			// An unknown id removes the slot entirely.
			Destroy(gameObject);
			return;
		}

		uiFace.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(info.m_strIcon);
		uiFace.material.mainTexture = uiFace.mainTexture;

		uiGrade.SetGrade(info.m_byGrade);

		// The backing sprite name ends with the entry of Stat.colInitialUpper indexed by the
		// attribute's enum value.
		uiBack.spriteName = "Base" + Stat.colInitialUpper[((int)info.m_eAttribute)];
	}
}
