/*
 * Runs the option popup, which has three tab groups: option toggles that mirror Any.options, a
 * notice group with notice rows, banners and a detail view, and a group named GrpComm. Awake
 * caches child objects and sets each toggle from its stored option. Start then builds the notice
 * rows, downloads missing banner images one at a time, and builds the banner cells and login
 * label. ChangeTab shows one group at a time, and ViewDetail and ViewList switch the notice group
 * between its cells and the detail panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class PopupOption : GUIPage
{
	GameObject	m_objContent;
	GameObject	m_objContentTitle;
	GameObject	m_objReturn;
	GameObject	m_objDetailNotice;

	UILabel	m_uiTitle;
	UILabel	m_uiDetailNotice;
	UILabel	m_uiLoginInfo;
	UIScrollView m_uiScrollView;
	UIToggle[]			m_uiToggle;
	/// <summary>
	/// Indexed by (int)Any.OptName. ToggleOption and CheckOption reject indexes outside its length
	/// of 11, and a slot stays null when no matching "Opt" child exists.
	/// </summary>
	UIToggle[]			m_uiOptToggle = new UIToggle[11];

	Transform[]			m_transGroup;

	/// <summary>
	/// Holds every notice and banner cell made in Start, so ViewDetail and ViewList can hide or
	/// show the whole list together.
	/// </summary>
	List<UIButtonMessage>	m_listObj = new List<UIButtonMessage>();
	/// <summary>
	/// True while the notice group shows its list. ViewDetail clears it, and ActiveGroup uses it to
	/// go back to the list when the notice tab is chosen again.
	/// </summary>
	public bool showlist = true;

	GameObject m_objLogOut;
	GameObject m_objUnRegister;

	void Awake()
	{
		Info.puOption = this;

		m_transGroup = new Transform[(int)Info.EOptionTabType.eMax];
		m_transGroup[(int)Info.EOptionTabType.eOption] = transform.FindChild("GrpOption");
		m_transGroup[(int)Info.EOptionTabType.eNotice] = transform.FindChild("GrpNotice");
		// The detail-view objects are looked up only when the notice group exists, yet OnOpen,
		// ViewDetail and ViewList use them without checks.
		if (m_transGroup[(int)Info.EOptionTabType.eNotice])
		{
			m_objContent = m_transGroup[(int)Info.EOptionTabType.eNotice].FindChild("DraggablePanel").gameObject;
			m_objContentTitle = m_transGroup[(int)Info.EOptionTabType.eNotice].FindChild("ContentTitle").gameObject;
			m_objReturn = m_transGroup[(int)Info.EOptionTabType.eNotice].FindChild("BtnReturn").gameObject;

			m_uiTitle = Any.GetChild<UILabel>(m_objContentTitle.transform, "Text");
			m_uiScrollView = Any.GetChild<UIScrollView>(m_objContent.transform, "UIDraggablePanel");
			m_uiDetailNotice = Any.GetChild<UILabel>(m_uiScrollView.transform, "Text");

			m_objContent.SetActive(false);
			m_objReturn.SetActive(false);
		}
		m_transGroup[(int)Info.EOptionTabType.eComm] = transform.FindChild("GrpComm");

		m_uiToggle = new UIToggle[(int)Info.EOptionTabType.eMax];
		m_uiToggle[(int)Info.EOptionTabType.eOption] = Any.GetChild<UIToggle>(transform, "ModeOption");
		m_uiToggle[(int)Info.EOptionTabType.eNotice] = Any.GetChild<UIToggle>(transform, "ModeNotice");
		m_uiToggle[(int)Info.EOptionTabType.eComm] = Any.GetChild<UIToggle>(transform, "ModeComm");

		PlayerPrefs.SetInt("notice_hash", Info.GetNoticeHash());

		Transform sGrpNormal = m_transGroup[(int)Info.EOptionTabType.eOption].FindChild("GrpNormal");
		Transform sGrpLoginInfo = m_transGroup[(int)Info.EOptionTabType.eOption].FindChild("GrpLoginInfo");
		if(sGrpLoginInfo)
		{
			m_uiLoginInfo = Any.GetChild<UILabel>(sGrpLoginInfo, "Info");

			m_objLogOut = sGrpLoginInfo.FindChild("BtnLogOut").gameObject;
			m_objUnRegister = sGrpLoginInfo.FindChild("BtnUnRegister").gameObject;
		}

		// Each toggle is found by "Opt" plus the option's enum name and set to the stored state. A
		// missing child is only logged.
		foreach (Any.Option opt in Any.options)
        {
			Transform sCell = sGrpNormal.FindChild("Opt" + opt.name.ToString());
			if(sCell == null)
				Debug.Log("Can not found Option " + opt.name.ToString());
			else
			{
            	m_uiOptToggle[(int)opt.name] = sCell.GetComponent<UIToggle>();
            	m_uiOptToggle[(int)opt.name].value = opt.on;
			}
		}
	}

	IEnumerator Start()
	{
		InitNotice();

		// Only the first two banners are considered, and any that already hold a texture are
		// skipped. Each download is awaited before the next one starts, so InitBanner and
		// InitLoginInfo run after all of them. A failed download leaves img null.
		for(int idx = 0; idx < Info._listBanner.Count; idx++)
		{	
			if(idx >= 2)
				break;

			if(Info._listBanner[idx].img != null)
				continue;

			WWW www = new WWW(Info._listBanner[idx].addrImg);

			yield return www;

			if(string.IsNullOrEmpty(www.error) && www.isDone)
			{
				Info.Banner bnr = new Info.Banner();
				bnr = Info._listBanner[idx];
				bnr.img = www.texture;
				
				// The entry is written back at the same index, which keeps the order that
				// InitBanner uses for cell positions and event indexes.
				Info._listBanner.RemoveAt(idx);
				Info._listBanner.Insert(idx, bnr);

				continue;
			}
		}

		InitBanner();
		InitLoginInfo();
	}

	public override void OnOpen()
	{
		base.OnOpen();

		UIPanel parentPanel = transform.GetComponent<UIPanel>();
		// Sets the scroll view's panel one depth above this popup's panel so the detail text draws
		// over it.
		m_uiScrollView.gameObject.GetComponent<UIPanel>().depth = parentPanel.depth + 1;

		Info.EOptionTabType eTabType = Info.EOptionTabType.eOption;

		// While Info.bFirstOpenOption is false the popup opens on the notice tab, and the flag is
		// then set so later openings start on the option tab.
		if(!Info.bFirstOpenOption)
		{
			eTabType = Info.EOptionTabType.eNotice;
		}

		ChangeTab(eTabType);

		if(!Info.bFirstOpenOption)
		{
			Info.bFirstOpenOption = true;
		}
	}

	public override void OnClose()
	{
		base.OnClose();

		if(Info.pgHome != null) 
			Info.pgHome.ActiveNewIcon(PageHome.NewIconType.eNotice, false);
	}

	public void ChangeTab(Info.EOptionTabType eTabType)
	{
		Info.eCurOptionTabType = eTabType;

		ActiveGroup(eTabType);
	}

	void ActiveGroup(Info.EOptionTabType eTabType)
	{
		// Activates only the chosen group and checks only its toggle. This needs every
		// m_transGroup and m_uiToggle entry from eOption up to eMax to be set in Awake.
		for(Info.EOptionTabType eType = Info.EOptionTabType.eOption; eType < Info.EOptionTabType.eMax; eType++)
		{
			m_transGroup[(int)eType].gameObject.SetActive(eTabType == eType);
			m_uiToggle[(int)eType].value = (eTabType == eType); 
		}

		if(eTabType == Info.EOptionTabType.eNotice)
		{
			if(!showlist) 
			{
				ViewList();
			}
		}
	}

	void InitNotice()
	{
		// Reads at most four notices and stops at the first one that Info.ReadNotice cannot
		// supply. Rows step down by 80 from 280, giving 280, 200, 120 and 40. Each row sends
		// "view_detail_notice" with its index.
		float fStartY = 280;
		for(int idx=0; idx<4; ++idx)
		{
			Info.Notice kNotice;
			if(Info.ReadNotice(idx, out kNotice) == false) break;

			GameObject kCell = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameNotice"));
			kCell.name = "Notice." + idx.ToString();
			kCell.transform.parent = m_transGroup[(int)Info.EOptionTabType.eNotice];
			kCell.transform.localPosition = new Vector3(0f, fStartY, 0f);
			fStartY -= 80;

			UIButtonMessage kObj = kCell.GetComponent<UIButtonMessage>();
			kObj.SetEventKey("view_detail_notice", new string[] { idx.ToString() }, null);

			m_listObj.Add(kObj);

			UILabel kLable;

			kLable = Any.GetChild<UILabel>(kCell.transform, "Category");
			kLable.text = kNotice.category;
			
			kLable = Any.GetChild<UILabel>(kCell.transform, "Title");
			kLable.text = kNotice.title;

			kLable = Any.GetChild<UILabel>(kCell.transform, "Date");
			kLable.text = kNotice.date;
		}
	}

	void InitBanner()
	{
		// Reads banners until Info.ReadBanner fails, stepping up by 220 from -335 (-335, -115,
		// 105). Each cell gets its own material, and the texture can be null when no download
		// succeeded.
		float fStartY = -335;
		for(int idx=0; true; ++idx)
		{
			Info.Banner kBanner;
			if(Info.ReadBanner(idx, out kBanner) == false) break;

			GameObject kCell = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameBanner"));
			kCell.name = "Banner." + idx.ToString();
			kCell.transform.parent = m_transGroup[(int)Info.EOptionTabType.eNotice];
			kCell.transform.localPosition = new Vector3(0f, fStartY, 0f);
			fStartY += 220;

			UIButtonMessage kObj = kCell.GetComponent<UIButtonMessage>();
			kObj.SetEventKey("view_banner", new string[] { idx.ToString() }, null);

			m_listObj.Add(kObj);

			UITexture kTexture = kCell.GetComponent<UITexture>();

			kTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			kTexture.material.mainTexture = kBanner.img;
			kTexture.mainTexture = kBanner.img;
		}
	}

	void InitLoginInfo()
	{
		string sLoginType = WeldatoLoginSystem.Obj.GetLoginTypeName();
		string sMail = Info.jAccountInfo.m_strMail;

		m_uiLoginInfo.text = Strings.GetSTR("UI0700", sLoginType, sMail);

		// The logout and unregister buttons are shown only when m_nLastLoginType is 4 and the
		// Android login instance's IsValid returns true.
		if(WeldatoLoginSystem.Obj.m_nLastLoginType == 4 && AndroidNaver.GetInstance().IsValid())
		{
			if(m_objLogOut)
				m_objLogOut.SetActive(true);

			if(m_objUnRegister)
				m_objUnRegister.SetActive(true);
		}
	}

	public void ViewDetail(string title, string content)
	{
		showlist = false;

		// Resets the scroll view to its starting position so each detail opens at the top.
		m_uiScrollView.SetDragAmount(m_uiScrollView.relativePositionOnReset.x, m_uiScrollView.relativePositionOnReset.y, false);
		for(int idx = 0; idx < m_listObj.Count; ++idx)
		{
			m_listObj[idx].gameObject.SetActive(false);
		}
	
		m_objContent.SetActive(true);
		m_objContentTitle.SetActive(true);		
		m_objReturn.SetActive(true);

		m_uiTitle.text = title;
		m_uiDetailNotice.text = content;
	}

	public void ViewList()
	{
		showlist = true;

		for(int idx = 0; idx < m_listObj.Count; ++idx)
		{
			m_listObj[idx].gameObject.SetActive(true);
		}

		m_objContent.SetActive(false);
		m_objContentTitle.SetActive(false);
		m_objReturn.SetActive(false);
	}

	/// <summary>
	/// Changes only the displayed toggle. The stored option changes only through CheckOption.
	/// </summary>
	public void ToggleOption(int idx, bool on)
	{
		if(idx < 0 || idx > (m_uiOptToggle.Length - 1))
			return;

		m_uiOptToggle[idx].value = on;
	}

	/// <summary>
	/// Copies the toggle's value into Any.options at the same index, so that list must follow
	/// Any.OptName order. Music recovers or stops the music container, LowBattery sets 40 frames
	/// per second when on and 60 when off, and Alarm sends the state through ChangeUserOption_REQ.
	/// </summary>
	public void CheckOption(int idx)
	{
		if(idx < 0 || idx > (m_uiOptToggle.Length - 1))
			return;

		bool b = m_uiOptToggle[idx].value;
		Any.options[idx].SetState(b);

		switch ((Any.OptName)idx)
		{
			case Any.OptName.Music:
				if(b)
				{
					ContainerSys.MusicContainer.single.Recover();
				}
				else
				{
					ContainerSys.MusicContainer.single.Stop();
				}
				break;
			case Any.OptName.LowBattery:
				if(b)
				{
					Application.targetFrameRate = 40;
				}
				else
				{
					Application.targetFrameRate = 60;
				}
				break;
			case Any.OptName.Alarm:
                JNetSys.JNetClient.Obj.ChangeUserOption_REQ(b);
				break;
		}
	}
}
