/*
 * Fills a unit stat panel. Refresh(JUnitInfo) handles an owned unit: it looks up the dictionary
 * entry and lets Refresh(JDictUnitInfo, lv) write class, level, attribute and skills. It then
 * computes experience progress and adds weapon and accessory bonuses to attack, speed, HP,
 * critical and avoid values. Called alone with lv below 1, the second overload shows the
 * dictionary's base stats. Values carry color tags, with base values and bonuses in different
 * colors.
 */
using UnityEngine;
using JDict;

using ContainerSys;
using SceneSys;


public class FrameUnitStat : Frame {


	private UILabel uiClass;
	private UITexture uiClassIcon;

	private UILabel uiLv;
	private UILabel uiExp;
	private UILabel uiUpg;
	private UILabel uiOver;

	private UILabel uiAtk;
	private UILabel uiSpd;
	private UILabel uiHP;
	private UILabel uiCProb;
	private UILabel uiCPw;
	private UILabel uiAvoid;
	private UILabel uiAttr;
	private UISprite uiIconAttr;
	private UISprite uiFrmExp;

	private FrameSkillInfo skill1;
	private FrameSkillInfo skill2;

	void Awake() {
		uiClass = Any.GetChild<UILabel>(transform, "ClassVal");
		uiClassIcon = Any.GetChild<UITexture>(transform, "ClassIcon");

		uiLv = Any.GetChild<UILabel>(transform, "LvVal");
		uiExp = Any.GetChild<UILabel>(transform, "ExpVal");
		uiUpg = Any.GetChild<UILabel>(transform, "UpgVal");
		uiOver = Any.GetChild<UILabel>(transform, "OverVal");

		uiAtk = Any.GetChild<UILabel>(transform, "AtkVal");
		uiSpd = Any.GetChild<UILabel>(transform, "SpdVal");
		uiHP = Any.GetChild<UILabel>(transform, "HPVal");
		uiCProb = Any.GetChild<UILabel>(transform, "CProbVal");
		uiCPw = Any.GetChild<UILabel>(transform, "CPwVal");
		uiAvoid = Any.GetChild<UILabel>(transform, "AvoidVal");
		uiAttr = Any.GetChild<UILabel>(transform, "Attr");
		uiIconAttr = Any.GetChild<UISprite>(transform, "IconAttr");

		// Skill buttons and the exp gauge are optional children; when they are absent the fields
		// stay null.
		Transform tmp = transform.FindChild("SkillInfo");
		if(tmp)	{
			skill1 = Any.GetChild<FrameSkillInfo>(tmp, "BtnSkill1");
			skill2 = Any.GetChild<FrameSkillInfo>(tmp, "BtnSkill2");
		}

		tmp = transform.FindChild("FrameExp");
		if(tmp) {
			uiFrmExp = Any.GetChild<UISprite>(tmp, "Gauge");
		}
	}

	public void Refresh(JClass.JUnitInfo infoUnit)
	{
		if(infoUnit == null) return;
		JDictUnitInfo info = JData.GetUnitInfo(infoUnit.m_sUnitID);

		if(info == null) return;

		if(uiClass != null) {
			uiClass.text = Strings.GetSTR(Stat.codeClassName[(int)info.m_eClass]);
		}

		if(uiClassIcon != null) {
			string init = Stat.classIntial[(int)info.m_eClass];
			uiClassIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex("IconClassTiny"+init);
		}

		// The overload call receives this level, writes it as "lv/max" and skips its base-stat
		// block when lv is at least 1.
		byte lv = (byte)(JData.UnitGetLevel(infoUnit));
		Refresh(info, lv);

		int expBegin = 0;
		int expEnd = 0;

		JDict.JDictUnitGradeInfo gradeInfo;
		JData.UnitGradeList.TryGetValue(info.m_byGrade,out gradeInfo);

		JDict.JDictUnitLevelInfo levelInfo;
		// Progress runs from the exp required at lv-1 to the exp required at lv. With 100 and 300
		// and a unit exp of 200, exp is 0.5 and the label shows 50%. A missing entry leaves its
		// bound at 0, and a gap of zero or less shows 0%.
		if(JData.Settings.m_dicUnitRequireLevel.TryGetValue(lv-1,out levelInfo)) {
			expBegin = levelInfo.m_nRequireExp;
		}
		if(JData.Settings.m_dicUnitRequireLevel.TryGetValue((int)(lv),out levelInfo)) {
			expEnd = levelInfo.m_nRequireExp;
		}

		float exp = 0f;
		int expGap = expEnd - expBegin;
		if(expGap > 0) {
			exp = (float)(infoUnit.m_nUnitExp-expBegin) / expGap;
		}
		uiFrmExp.fillAmount = exp;
		uiExp.text = "[ffcc77]"+((int)(exp*100f)).ToString()+"%";

		byte maxUpg = JData.Unit.GetMaxUpgrade(infoUnit.m_byOverLimit);

		uiUpg.text =  "[ffcc77]" + Strings.GetSTR("UI0271",infoUnit.m_byUpgLv.ToString()+"/"+maxUpg.ToString());
		uiOver.text = "[ffcc77]" + Strings.GetSTR("UI0271",infoUnit.m_byOverLimit.ToString()+"/"+gradeInfo.m_byOverLimitCount.ToString());

		long[] equip = new long[] {
			Info.ItemGetEquip(infoUnit.m_nUnitUID, EEquipType.eITEM_WEAPON),
			Info.ItemGetEquip(infoUnit.m_nUnitUID, EEquipType.eITEM_ACCESSORY)
		};

		// Bonus totals indexed by effect type. Each equipped item's two effects add into the slot
		// for their type, so the same type from both items stacks.
		float[] equipVal = new float[15];

		// 장비 정보를 가져와서 계산해 준다.
		foreach(long eq in equip) {

			JClass.JItemInfo item;
			// Empty or unknown equipment slots are skipped.
			if(!Info.ItemGetInfo(eq, out item)) continue;

			JDictItemInfo dictItem = JData.Item.GetItemInfo(item.m_sItemID);
			if(dictItem == null) continue;

			int[] aType = new int[2]
			{
				dictItem.m_jEffect1.m_nType,
				dictItem.m_jEffect2.m_nType
			};

			float[] aValue = new float[2]
			{
				JData.Item.CalcItemAbility(dictItem.m_jEffect1.m_nType,item.m_fValue1,dictItem.m_byGrade,item.m_byUpgLv),
				JData.Item.CalcItemAbility(dictItem.m_jEffect2.m_nType,item.m_fValue2,dictItem.m_byGrade,item.m_byUpgLv)
			};

			for(int idx = 0; idx < 2; ++idx) {
				equipVal[aType[idx]] += aValue[idx];
			}

		}

		int abilityAtk = JData.Unit.GetUnitAtkPow(infoUnit.m_sUnitID,infoUnit.m_byUpgLv,lv);
		// Slot 0 adds flat attack and slot 1 multiplies. Base 100 with +20 and 0.1 gives (120 ×
		// 1.1) − 100 = 32, shown as 100 plus 32. The bonus part appears only when it is positive.
		int ability = (int)((abilityAtk + equipVal[0]) * (1 + equipVal[1])) - abilityAtk;
		uiAtk.text = "[ffcc77]"+abilityAtk + (ability > 0 ? "[00ff00]+"+ability : string.Empty);

		float atkSpeed = (float)info.m_fAtkSpeed;
		// The speed bonus is the base speed times the summed UpSkillCharge value, and it is shown
		// only from 0.1 up.
		float speedEquip = atkSpeed * equipVal[(int)Stat.Type.UpSkillCharge];
		uiSpd.text = "[ffcc77]"+Strings.GetSTR("UI0271",atkSpeed.ToString("0.#")
								 + (speedEquip >= 0.1f ? "[00ff00]+"+speedEquip.ToString("0.#")+"[-]" : string.Empty));

		int hpAbility = JData.Unit.GetUnitHP(infoUnit.m_sUnitID,infoUnit.m_byUpgLv,lv);
		int hpEquip = (int)(equipVal[(int)Stat.Type.LifeUp]);
		uiHP.text = "[ffcc77]" + hpAbility + (hpEquip > 0 ? "[00ff00]+"+hpEquip : string.Empty);

		int prob = (int)((float)info.m_fCriRate*100f);
		// Rates are stored as fractions and shown as percent. Bonuses below one percent are
		// hidden.
		float probEquip = equipVal[(int)Stat.Type.CriticalHitChance] * 100f;
		uiCProb.text = "[ffcc77]" + prob + (probEquip>=1f ? "[00ff00]+"+probEquip.ToString("0.00") : string.Empty) + "%";

		int pw = (int)((float)info.m_fCriPower*100f);
		int pwEquip = (int)(equipVal[(int)Stat.Type.CriticalHitPower] * 100f);
		uiCPw.text = "[ffcc77]" + pw + (pwEquip>=1 ? "[00ff00]+"+pwEquip : string.Empty) + "%";
		float avoid = equipVal[(int)Stat.Type.AvoidChance] * 100f;
		// Avoid has no base value here, so only the equipment bonus is shown, in the bonus color
		// when it is positive.
		uiAvoid.text = avoid > 0f ?
								"[00ff00]"+avoid.ToString("0.00")+"%"
								: "[ffcc77]0%";
	}

	public void Refresh(JDict.JDictUnitInfo infoDictUnit, int lv) {
		if(uiClass != null) {
			uiClass.text = Strings.GetSTR(Stat.codeClassName[(int)infoDictUnit.m_eClass]);
		}

		if(uiClassIcon != null) {
			string init = Stat.classIntial[(int)infoDictUnit.m_eClass];
			uiClassIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex("IconClassTiny"+init);
		}


		// Without a level only the grade's max level is shown. With lv 12 the text is "12/"
		// followed by the max.
		uiLv.text = "[ffcc77]" + (lv>0 ? lv.ToString()+"/" : string.Empty)
			+ JData.Unit.GetMaxUnitLv(infoDictUnit.m_byGrade).ToString();

		// When reached through the owned-unit path, lv is at least 1, so this block fills base
		// stats only for direct calls with a level below 1.
		if(lv < 1) {
			JDict.JDictUnitGradeInfo gradeInfo;
			if(JData.Unit.m_dictUnitGrade.TryGetValue(infoDictUnit.m_byGrade,out gradeInfo)) {
				uiOver.text = Strings.GetSTR("UI0271",gradeInfo.m_byOverLimitCount.ToString());
			}
			uiAtk.text = infoDictUnit.m_nAtkPow.ToString();
			uiHP.text = infoDictUnit.m_nMaxHP.ToString();
			uiSpd.text = Strings.GetSTR("UI0271",infoDictUnit.m_fAtkSpeed.ToString("0.#"));
			uiCProb.text = ((int)((float)infoDictUnit.m_fCriRate*100f)).ToString()+"%";
			uiCPw.text = ((int)((float)infoDictUnit.m_fCriPower*100f)).ToString()+"%";
		}

		int attr = (int)infoDictUnit.m_eAttribute;
		string[] initial = new string[]{"RED","BLUE","GRN","WHT","BLK"};

		// The icon index is clamped, so attribute 7 shows the last icon. The label below is
		// blanked for values outside 0 to 4.
		uiIconAttr.spriteName = "ELM_"+initial[Mathf.Clamp(attr,0,4)];

		if(0 <= attr && attr < 5) {
			uiAttr.text = Strings.GetSTR(Stat.codeAttr[attr]);
		} else {
			uiAttr.text = string.Empty;
		}

		// Both skill buttons are refreshed with this unit's attribute, which selects the icon
		// variant.
		skill1.Refresh(JData.GetSkillInfo(infoDictUnit.m_strSkillID1), infoDictUnit);
		skill2.Refresh(JData.GetSkillInfo(infoDictUnit.m_strSkillID2), infoDictUnit);
	}

}
