/*
 * Drives one skill button in battle. SetSkillSlot binds it to a unit's StateSkill and loads the
 * icon, sound and button messages. Update then polls that state each frame to show cooldown fill,
 * charge count, selection glow and a grey or tinted icon. UnitDie freezes the button in its grey
 * state and disables the component. Until SetSkillSlot finds a skill, Update returns early.
 */
using UnityEngine;

using SceneSys;
using ContainerSys;
using UnitSys;
using JDict;
using JClass;
using EffectSys;


public class FrameSkill : Frame
{

	UILabel lbChargeLv;

	UITexture	txSkillIcon;
	TweenColor	twSkillBright;

	UISprite spChargeLv;
	UIPlane spCooldown;
	UISprite spGlow;
	UIButtonMessage uiBtn;
	UIPlaySound uiSound;
	EffGUICreator effClick;

	StateSkill ss;
	Texture texIcon;
	bool activated = false;
	bool unit_die = false;

	public int m_nCreateShowIdx;

	static int new_update_cool_tick = 0;
	int tickUpdateCool;

	void Awake()
	{
		uiBtn = GetComponent<UIButtonMessage>();

		spGlow = Any.GetChild<UISprite>(transform, "SpSelected");
		spChargeLv = Any.GetChild<UISprite>(transform, "SpChargeLv");
		spCooldown = Any.GetChild<UIPlane>(transform, "SpCoolDown");
		lbChargeLv = Any.GetChild<UILabel>(transform, "LabelChargeLv");
		effClick = Any.GetChild<EffGUICreator>(transform, "EffectClick");

		// The static counter is shared by all instances, so buttons alternate between phase 0 and
		// 1: the first gets 0, the second 1, the third 0 again.
		tickUpdateCool = new_update_cool_tick++;
		if(new_update_cool_tick>1) new_update_cool_tick = 0;
	}

	public override void Start()
	{
		base.Start();

		if (Info.pgBattle != null)
			Info.pgBattle.AddSkillBtn(transform);
	}

	void Update()
	{
		if(unit_die) return;
		if(ss==null) return;

		bool on = ss.charged > 0;

		// Each button refreshes its cooldown fill only on frames whose parity matches its phase,
		// which halves the work per button.
		if(tickUpdateCool==(Time.frameCount%2))
			spCooldown.SetFillAmount(1 - ss.GetCoolRate());

		// Glow and click effect follow whether the skill is started or reserved. When they turn
		// on, the bright pulse stops and the icon is dimmed to half grey.
		bool btn_active = ss.started || ss.reserved;
		if (spGlow.enabled != btn_active) {
			spGlow.enabled = btn_active;
			effClick.enabled = btn_active;
			if(btn_active) {
				twSkillBright.enabled = false;
				txSkillIcon.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			}
		}

		ChargeLvVisible (on);

		// Counts of five or more show "MAX". Single characters get the larger font, so "3" uses 36
		// and "MAX" uses 26.
		string msg = ss.charged < 5 ? ss.charged.ToString() : "MAX";
		if (lbChargeLv.text != msg) {
			lbChargeLv.text = msg;
			lbChargeLv.fontSize = msg.Length < 2 ? 36 : 26;
		}

		// activated holds the last charged state, so material, pulse and sound are swapped only on
		// transitions and not every frame.
		if (activated) {
			if(!on) {
				activated = false;

				txSkillIcon.material = new Material (UITexContainer.single.shaderGrey);
				txSkillIcon.material.mainTexture = texIcon;

				twSkillBright.enabled = false;
				txSkillIcon.color = new Color(1,1,1,1);

				uiSound.enabled = false;
			}
		} else {
			if(on) {
				activated = true;

				// material.mainTexture이 변하면서 무조건 material을 생성해 줘야 한다!!!
				txSkillIcon.material = new Material(Shader.Find("Unlit/Transparent Colored (Tint)"));
				txSkillIcon.material.mainTexture = texIcon;

				twSkillBright.enabled = true;

				uiSound.enabled = true;

				// The flag lives in Info, so the tutorial hook fires only the first time any
				// button becomes charged.
				if(Info.bFirstSkillCooldown) {
					Info.bFirstSkillCooldown = false;
					JTuto.obj.addTutoBtn = transform;
					JTuto.obj.Check(JDict.ETutoCheck.eSkillCool,string.Empty);
				}
			}

		}

	}

	void ChargeLvVisible(bool bOn) {

		if(spChargeLv.enabled != bOn)
			spChargeLv.enabled = bOn;

		if(lbChargeLv.enabled != bOn)
			lbChargeLv.enabled = bOn;

	}

	public void SetSkillSlot(int idx, UnitBattle unit)
	{
		if(unit==null) return;

		if(unit.stateSkill==null) return;
		ss = unit.stateSkill[idx];
		if(ss==null) return;
		JDictSkillInfo info = ss.info;

		txSkillIcon = Any.GetChild<UITexture>(transform, "TxSkillIcon");
		txSkillIcon.material = new Material (UITexContainer.single.shaderGrey);

		JDict.EUnitAttr eAttribute = EUnitAttr.eNONE;
		if(unit.infoDicUnit != null) {
			eAttribute = unit.infoDicUnit.m_eAttribute;
		}

		texIcon = UITexContainer.single.GetTex(info.GetStrIcon(eAttribute));

		txSkillIcon.material.mainTexture = texIcon;

		twSkillBright = txSkillIcon.GetComponent<TweenColor>();

		gameObject.name = "BtnSkill"+idx;

		// Opponent skills use the active sound. Other skills use the buff sound and also switch
		// the glow sprite and click effect.
		bool b_def = unit.stateSkill[idx].evt.opponent;

		uiSound = GetComponent<UIPlaySound>();
		uiSound.audioClip = SoundContainer.single.Get(b_def?"skillactive":"skillbuff");
		uiSound.enabled = false;

		if(!b_def) {
			spGlow.spriteName = "IconGlowBuff";
			effClick.eff_name = "clickbuff";
		}

		//Set Btn msg Key
		UIButtonMessageAdv txMsg = GetComponent<UIButtonMessageAdv>();
		if(txMsg == null)
		{
			Debug.LogError("Cannot Find UIButtonMessage!");
			return;
		}

		// A click sends the unit uid and slot index. The tooltip is placed at the button's
		// position in the parent's space, raised by 160.
		txMsg.SetEventKey("use_skill", new string[]{unit.uid.ToString(),idx.ToString()}, null);
		txMsg.SetEventKeyEx("show_skill_tooltip", new string[]{ss.info.m_strSkillID},new float[]{transform.parent.localPosition.x + transform.localPosition.x,transform.parent.localPosition.y + transform.localPosition.y + 160});
	}

	public void UnitDie() {

		// Repeat calls return at once.
		if(unit_die) return;
		unit_die = true;

		ChargeLvVisible (false);

		spGlow.enabled = false;
		spCooldown.gameObject.SetActive(false);

		twSkillBright.enabled = false;

		txSkillIcon.material = new Material (UITexContainer.single.shaderGrey);
		txSkillIcon.material.mainTexture = texIcon;
		txSkillIcon.color = new Color(1,1,1,1);	

		// Disabling the component stops Update, so nothing brings the tinted icon back afterward.
		enabled = false;

	}

}
