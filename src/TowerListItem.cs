/*
 * Fills one row of the tower floor list from its dungeon record, compared against
 * Info.m_sCurTowerFloor. Only the current floor gets the normal button sprite and an enabled start
 * button. Floors up to the current one show the boss face in full colour and higher floors show it
 * in black; floors below the current one show the clear label instead of the reward. Floor 100
 * shows a word instead of its number and hides its arrow.
 */
using UnityEngine;
using JDict;
using JDefine;
using ContainerSys;

public class TowerListItem : Frame
{
	UILabel m_uiFloor;
	UILabel m_uiFloorWord;
	UITexture m_uiBossFace;

	UIButtonMessage m_uiBtnStart;
	UILabel m_uiClear;
	DynamicProduct m_uiReward;
	UILabel m_uiRewardLabel;
	GameObject m_uiSelect;

	void Awake()
	{
		m_uiBtnStart = GetComponent<UIButtonMessage>();
		m_uiFloor = base.transform.GetChild<UILabel>("floor");
		m_uiFloorWord = base.transform.GetChild<UILabel>("staticFloor");
		m_uiBossFace = base.transform.GetChild<UITexture>("BossFace");

		m_uiClear = base.transform.GetChild<UILabel>("Clear");

		m_uiReward = base.transform.GetChild<DynamicProduct>("Reward");
		m_uiRewardLabel = base.transform.GetChild<UILabel>("RewardLabel");
	}

	public void SetData(JDictTowerDungeonInfo infoTower)
	{
		//floor & btnStart
		if (infoTower.m_sFloor == 100)
		{
			m_uiFloor.text = string.Empty;
			m_uiFloorWord.text = Strings.GetSTR("UI0736");
		}
		else
		{
			m_uiFloor.text = infoTower.m_sFloor.ToString();
			m_uiFloorWord.text = Strings.GetSTR("UI0722");
		}

		// Other floors only have the button disabled; their sprite is left unchanged.
		if (infoTower.m_sFloor == Info.m_sCurTowerFloor)
		{
			UISprite sprite = base.GetComponent<UISprite>();
			sprite.spriteName = "Button_normal";
			m_uiBtnStart.enabled = true;
		}
		else
		{
			m_uiBtnStart.enabled = false;
		}

		//boss face
		string strBossFace = "iconmondefault";
		// Falls back to the iconmondefault texture when the boss ID has no monster record.
		JDictMonsterInfo infoMonster = JData.GetMonster(infoTower.m_sBossID);
		if (infoMonster != null)
			strBossFace = infoMonster.m_strIcon;

		if (infoTower.m_sFloor <= Info.m_sCurTowerFloor)
		{
			m_uiBossFace.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			m_uiBossFace.color = new Color(0f, 0f, 0f, 1f);
		}

		m_uiBossFace.mainTexture = UITexContainer.single.GetTex(strBossFace);

		//100 floor don't show Arrow.
		if (infoTower.m_sFloor == 100)
		{
			Transform t_transArrow = base.transform.FindChild("Arrow");
			if (t_transArrow)
			{
				t_transArrow.gameObject.SetActive(false);
			}
		}

		//condition or cleared
		if (infoTower.m_sFloor < Info.m_sCurTowerFloor)
		{
			Transform t_transStaticCondition = transform.FindChild("staticCondition");
			if (t_transStaticCondition != null)
			{
				t_transStaticCondition.gameObject.SetActive(false);
			}

			m_uiClear.gameObject.SetActive(true);
			m_uiReward.gameObject.SetActive(false);
			m_uiRewardLabel.gameObject.SetActive(false);
		}
		else
		{
			m_uiClear.gameObject.SetActive(false);
			m_uiReward.show_frame = false;
			m_uiReward.show_effect = false;
			m_uiReward.show_desc = false;
			// Only the reward type is shown, with amount 0, at 70 percent scale, and with the
			// frame, effect and description turned off.
			m_uiReward.SetMaterial(infoTower.m_eRewardType, 0);
			m_uiReward.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 1);

			m_uiRewardLabel.text = Strings.GetSTR(infoTower.m_strRewardName);
		}
	}

	public void SetCurFloor()
	{
	}
}
