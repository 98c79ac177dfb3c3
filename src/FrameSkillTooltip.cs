/*
 * Popup tooltip that Start fills from a skill, an item or a plain description, in that order of
 * priority. It starts invisible. The first Update places it beside pos, flipping sides near the
 * edges, and shows it. Any click or Escape destroys it, and setting timer schedules a one-time
 * fade tween.
 */
using UnityEngine;

using JDict;
using JClass;

using ContainerSys;
using SceneSys;

public class FrameSkillTooltip : Frame {
	[HideInInspector]
	public JDictSkillInfo infoSkill;
	[HideInInspector]
	public JItemInfo infoItem;
	[HideInInspector]
	public string desc;

	[HideInInspector]
	public Vector2 pos = Vector2.zero;

	Transform transRange;
	UIPanel uiPanel;
	UIWidget uiFrame;

	UIWidget[] uiGrid = new UIWidget[9];

	private float m_timer = -1f;
	/// <summary>
	/// The setter stores an absolute deadline. The getter returns the time past that deadline,
	/// which is negative before it, or -1 when unset. Set to 2 at time 10, it reads -1 at 11 and
	/// 0.1 at 12.1.
	/// </summary>
	public float timer { get {
			if(m_timer > 0f) { return Time.realtimeSinceStartup-m_timer; }
			return m_timer;
		} set {
			m_timer = Time.realtimeSinceStartup + value;
		}
	}

	void Awake() {
		GUIPage gp = JPage.obj.GetCurPage();
		UIPanel panel = gp.GetComponent<UIPanel>();
		uiPanel = GetComponent<UIPanel>();
		// Keeps the tooltip 9 depth levels above the current page's panel, or at 9 when there is
		// no panel.
		uiPanel.depth = panel==null ? 9 : panel.depth + 9;

		Transform tmp = transform.FindChild("Frame");
		uiFrame = tmp.GetComponent<UIWidget>();
		transRange = tmp.FindChild("Range");

		for(int idx = 0; idx < 3; ++idx) {
			for(int jdx = 0; jdx < 3; ++jdx) {
				// Children named G{row}x{col} are stored row-major, so G1x2 lands at index 5.
				uiGrid[idx*3 + jdx] = Any.GetChild<UIWidget>(transRange,"G"+idx+"x"+jdx);
			}
		}

	}

	public override void Start()
	{
		bool bValidInfo = true;

		UILabel lb = Any.GetChild<UILabel>(transform, "Desc");

		if(infoSkill != null) {

			lb.text = JData.GetSkillDesc(infoSkill);

			int[] cell;
			if(JData.GetSkillRange(infoSkill, out cell)) {
				transRange.gameObject.SetActive(true);
				for(int idx = 0; idx < 9; ++idx) {
					// A range cell of 0 is drawn faint red. A cell of 1 is yellow and any other
					// value green, both with an immediate alpha pulse.
					if(cell[idx] == 0) {
						uiGrid[idx].color = new Color(0.75f,0.25f,0.25f,0.5f);
					} else {
						uiGrid[idx].color = cell[idx]==1 ? Color.yellow : Color.green;
						uiGrid[idx].GetComponent<TweenAlpha>().enabled = true;
						uiGrid[idx].GetComponent<TweenAlpha>().delay = 0f;
					}
				}
			}

		} else if(infoItem != null) {

			JDictItemInfo item = JData.Item.GetItemInfo(infoItem.m_sItemID);
			if(item != null) {
				lb.text = "[ffffff]\""+item.m_strName+"\"\n[4499ff]" + JData.GetItemDesc(infoItem);
			} else {
				// An item id missing from the dictionary destroys the tooltip.
				bValidInfo = false;
			}

		} else if (desc != string.Empty) {

			lb.text = "[ffffff]"+desc+"[-]";

		}

		if(!bValidInfo) {
			Destroy(gameObject);
		} else {
			// Zero alpha tells Update to position and reveal the tooltip on its first frame.
			uiPanel.alpha = 0f;
		}
	}

	void Update () {
		if(uiPanel.alpha == 0f) {
			uiPanel.alpha = 1f;

			Vector3 tgtPos = Vector3.zero;
			// If the anchor lies right of world x 0, the tooltip extends left of it by its width
			// less 30. Otherwise it starts 20 to the right.
			if(transform.position.x + pos.x * transform.lossyScale.x > 0f) {
				tgtPos.x = pos.x - uiFrame.width + 30;
			} else {
				tgtPos.x = pos.x + 20;
			}

			if(transform.position.y > 0.8f) {
				tgtPos.y = pos.y - uiFrame.height;
			} else {
				tgtPos.y = pos.y;
			}

			transform.localPosition = tgtPos;
		}

		if(Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape)) {
			Destroy(gameObject);
		}

		// Fires once per timer set, since m_timer drops back to -1.
		if(timer > 0) {
			m_timer = -1f;
			GetComponent<TweenAlpha>().ResetToBeginning();
			GetComponent<TweenAlpha>().PlayForward();
		}
	}

	public void SelfDestroy() {
		Destroy(gameObject);
	}
}
