using UnityEngine;

// The HUD slot of a friendly unit in battle (objInfo is the unit): its face and HP gauge.
public class FrameCharSlot : Frame
{
	UnitSys.UnitBattle	m_unit;
	UITexture			m_uiFace;
	UISprite			m_uiHPGauge;

	void Awake()
	{
		m_uiFace	= Any.GetChild<UITexture>(transform, "face");
		m_uiHPGauge	= Any.GetChild<UISprite>(transform, "HPGauge");
	}

	public override void Refresh(GameObject obj)
	{
		if (obj == null)
			return;

		m_unit = obj.GetComponent<UnitSys.UnitBattle>();
		if (m_unit == null || m_unit.infoDicUnit == null)
			return;

		m_uiFace.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		m_uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(m_unit.infoDicUnit.m_strIcon);
		m_uiFace.material.mainTexture = m_uiFace.mainTexture;
	}

	void Update()
	{
		if (m_unit != null && m_uiHPGauge.gameObject.activeSelf)
			m_uiHPGauge.fillAmount = m_unit.GetHPRate();
	}

	public void HideHPGauge()
	{
		m_uiHPGauge.gameObject.SetActive(false);
	}
}
