/*
 * Dialog box used by tutorial and story scripts. Each public SetInfo overload sets the click event
 * key and calls the private SetInfo, which acts on the effect string. Wait modes hide everything
 * and start a timer; when it runs out, Update resumes battle and steps the tutorial. Fade-in modes
 * hide the text and play the face tween until CompleteFadeIn. All other modes call StartTalk at
 * once. StartTalk shows the face, name and description that SetInfo stored and turns the frame on
 * if any text is shown.
 */
using UnityEngine;
using System;
using ContainerSys;
using SceneSys;

public class PopupSceneGUITalk : GUIPageBattleStop
{
	UITexture m_uiTexture;	
	UILabel m_uiDesc;
	UILabel m_uiName;
	UISprite m_uiNext;

	TypingChar m_typingDesc;
	UISprite m_uiFrame;
	
	private TweenAlpha 		m_uiFadeIn = null;
	private UIButtonMessage m_uiMessage;
	
	bool   m_bFadeIn = false;
	bool   m_bUseNick = false;

	/// <summary>
	/// A real-time deadline in seconds. -1 means no wait is pending.
	/// </summary>
	float m_timer = -1;
    int nFontSize          = 40;

    string                  m_strTalkerTexName = string.Empty;
    string                  m_strTalkerNameID  = string.Empty;
    string                  m_strTalkDescID    = string.Empty;

	Transform m_trScrEffFlash = null;
	Transform m_trScrEffSlash = null;

	public bool m_bStoryEff = false;

	void Awake()
	{
		Info.puGUITalk = this;
		m_bTutorialPopup = true;
		
		m_uiTexture = Any.GetChild<UITexture>(transform, "face");
		m_uiFadeIn = m_uiTexture.GetComponent<TweenAlpha>();
		
		Transform frame = transform.FindChild("frame");
		m_uiFrame = frame.GetComponent<UISprite>();
		m_uiDesc = Any.GetChild<UILabel>(frame, "desc");
		m_uiName = Any.GetChild<UILabel>(frame, "name");
		m_uiNext = Any.GetChild<UISprite>(frame, "next");
		
		m_typingDesc = m_uiDesc.GetComponent<TypingChar>();
		
		m_uiMessage = frame.GetComponent<UIButtonMessage>();	

		m_trScrEffFlash = transform.FindChild( "screenEffWhite" );
		m_trScrEffSlash = transform.FindChild( "screenEffSlash" );
	}	
	
	public override void OnFocus()
	{
		base.OnFocus();
        
        if ( SceneMgr.single.currentSceneName == "Home" )
        {
            WorldHome.single.ReLoad();
        }
	}

	public override void OnHide()
	{
		base.OnHide();
        if ( SceneMgr.single.currentSceneName == "Home" )
        {
            WorldHome.single.OnHide();
        }
	}
	
	public void SetInfo( JDict.JDictTutoTaskInfo jDictTuto )
	{
		SetInfo(jDictTuto.m_strTalkBoxEff, jDictTuto.m_strTalkerNameID,jDictTuto.m_strTalkerTexName,jDictTuto.m_strTalkDescID, jDictTuto.m_nFontSize, false);
		// The event key sets which message a click on the frame sends.
		m_uiMessage.SetEventKey("tutorial_click", null, null);
	}

	public void SetInfo( JDict.JDictStoryTalk jDictTalk )
	{
		SetInfo( jDictTalk.m_strTalkBoxEff, jDictTalk.m_strTalkerNameID, jDictTalk.m_strTalkerTexName, jDictTalk.m_strTalkDescID, jDictTalk.m_nFontSize, jDictTalk.m_bUseNick );

		m_uiMessage.SetEventKey("story_talk_click", null, null);
	}

	public void ScreenEffOver()
	{
		m_trScrEffFlash.gameObject.SetActive( false );
		m_trScrEffSlash.gameObject.SetActive( false );
		m_bStoryEff = false;
	}
	
	private void SetInfo(string strTalkBoxEff, string strTalkerNameID, string strTalkerTexName,
	                     string strTalkDescID, int nFontSize, bool bUseNick)
	{
		// Resets pending state so a wait or fade from the previous line of dialog cannot carry
		// over.
		m_timer       = -1;
		m_bFadeIn     = false; 
		m_bUseNick    = bUseNick;

		if( strTalkBoxEff == "Wait3Sec" || strTalkBoxEff == "Wait1Sec" )
		{
			// Wait3Sec waits 3.0 s and Wait1Sec waits 1.1 s. realtimeSinceStartup is not affected
			// by Time.timeScale, so the wait still runs while the game is paused.
			float fTime = ( strTalkBoxEff == "Wait3Sec" ) ? 3.0f : 1.1f;
			m_timer = Time.realtimeSinceStartup + fTime;
			m_uiTexture.gameObject.SetActive(false);
			m_uiName.gameObject.SetActive(false);
			m_uiDesc.gameObject.SetActive(false);
			m_uiFrame.gameObject.SetActive(false);
			StopBattle(false);
			return;
		}

		if( strTalkBoxEff == "FlashScreen" )
		{
			// The flash and slash overlays stay on until ScreenEffOver hides them.
			m_trScrEffFlash.gameObject.SetActive( true );
		}

		if( strTalkBoxEff == "SlashScreen" )
		{
			m_trScrEffSlash.gameObject.SetActive( true );
		}

		m_strTalkerNameID = strTalkerNameID;
		m_strTalkerTexName= strTalkerTexName;
		m_strTalkDescID   = strTalkDescID;

        // A font size of -1 selects the default of 40.
        this.nFontSize = ( nFontSize != -1 ) ? nFontSize : 40; 

		if (strTalkBoxEff == "FadeIn" || strTalkBoxEff == "SlowFadeIn")
		{
			m_uiName.gameObject.SetActive(false);
			m_uiDesc.gameObject.SetActive(false);
			m_uiFrame.gameObject.SetActive(false);
			
			m_bFadeIn = true;
			m_uiFadeIn.ResetToBeginning();
			
			if( strTalkBoxEff == "SlowFadeIn" )
			{
				// SlowFadeIn takes 1.5 s and FadeIn takes 0.6 s.
				m_uiFadeIn.duration = 1.5f;
			}
			else
			{
			    m_uiFadeIn.duration = 0.6f;
			}
			
			m_uiFadeIn.PlayForward();
			
			// 변경된 텍스쳐인지 확인
			Texture newTex = UITexContainer.single.GetTex(m_strTalkerTexName);
			if (m_uiTexture.mainTexture != newTex)
			{
				// A new material is made only when the talker's texture changes. On this path,
				// anchors are set only on that change, and only for the three listed textures;
				// other textures keep their current anchors.
				m_uiTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				m_uiTexture.mainTexture = newTex;
				m_uiTexture.material.mainTexture = m_uiTexture.mainTexture;
				if (m_strTalkerTexName.ToLower() == "shopguide")
				{
					m_uiTexture.leftAnchor.absolute = -100;
					m_uiTexture.rightAnchor.absolute = 700;
					m_uiTexture.bottomAnchor.absolute = -100;
					m_uiTexture.topAnchor.absolute = 900;
				}
				else if (m_strTalkerTexName.ToLower() == "livingarmor_talk")
				{
					m_uiTexture.leftAnchor.absolute = -200;
					m_uiTexture.rightAnchor.absolute = 900;
					m_uiTexture.bottomAnchor.absolute = 0;
					m_uiTexture.topAnchor.absolute = 1000;
				}
				else if (m_strTalkerTexName.ToLower() == "tutorialguide")
				{
					m_uiTexture.leftAnchor.absolute = 0;
					m_uiTexture.rightAnchor.absolute = 1000;
					m_uiTexture.bottomAnchor.absolute = 0;
					m_uiTexture.topAnchor.absolute = 800;
				}
			}
			
			m_uiTexture.gameObject.SetActive(true);
		}
		else
		{
			// Without a fade, the face is shown at full alpha and the tween is disabled so it
			// cannot override that.
			m_uiTexture.alpha = 1f;
			m_uiFadeIn.enabled = false;
			StartTalk();
		}
	}

	public bool CheckFadeIn()
	{
		return m_bFadeIn;
	}

	public void CompleteFadeIn()
	{
		// Turns off the tween and forces full alpha before the text is shown, whatever point the
		// tween had reached.
		m_bFadeIn = false;
		m_uiFadeIn.enabled = false;
		m_uiTexture.alpha = 1f;
		StartTalk();
	}

	public bool IsWaiting()
	{
		// True only while a wait deadline is set and has not yet passed.
		if (m_timer > 0 && Time.realtimeSinceStartup < m_timer)
		{
			return true;
		}
		return false;
	}

	public void Update()
	{
		// Checked every frame after the deadline passes, and acts only while m_timer stays set.
		if (m_timer > 0 && Time.realtimeSinceStartup > m_timer)
		{
			StopBattle( true );
			
			JTuto.obj.Next();
		}
	}

	public void StartTalk()
	{
		m_bFadeIn = false;
		
		// An empty or "-1" texture name leaves the face as it was.
		if (!string.IsNullOrEmpty(m_strTalkerTexName) && m_strTalkerTexName != "-1")
		{
			m_uiTexture.gameObject.SetActive(true);
			// 변경된 텍스쳐인지 확인
			Texture newTex = UITexContainer.single.GetTex(m_strTalkerTexName);
			if (m_uiTexture.mainTexture != newTex)
			{
				m_uiTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				m_uiTexture.mainTexture = newTex;
				m_uiTexture.material.mainTexture = m_uiTexture.mainTexture;
			}
			// Unlike the fade path, anchors here are set on every call, whether or not the texture
			// changed.
			if (m_strTalkerTexName.ToLower() == "shopguide")
			{
				m_uiTexture.leftAnchor.absolute = -100;
				m_uiTexture.rightAnchor.absolute = 700;
				m_uiTexture.bottomAnchor.absolute = -100;
				m_uiTexture.topAnchor.absolute = 900;
			}
			else if (m_strTalkerTexName.ToLower() == "livingarmor_talk")
			{
				m_uiTexture.leftAnchor.absolute = -200;
				m_uiTexture.rightAnchor.absolute = 900;
				m_uiTexture.bottomAnchor.absolute = 0;
				m_uiTexture.topAnchor.absolute = 1000;
			}
			else if (m_strTalkerTexName.ToLower() == "tutorialguide")
			{
				m_uiTexture.leftAnchor.absolute = 0;
				m_uiTexture.rightAnchor.absolute = 1000;
				m_uiTexture.bottomAnchor.absolute = 0;
				m_uiTexture.topAnchor.absolute = 800;
			}
		}
		
		// An empty or "-1" name ID hides the name label.
		if (!string.IsNullOrEmpty(m_strTalkerNameID) && m_strTalkerNameID != "-1" )
		{
			m_uiName.gameObject.SetActive(true);
            m_uiName.text = Strings.GetSTR( m_strTalkerNameID );

            // 주인공 이름 커맨드 제거
            if ( m_uiName.text == "-1" )
            {
                m_uiName.gameObject.SetActive( false );
            }
		}
		else
		{
			m_uiName.gameObject.SetActive(false);
		}
		
		if (!string.IsNullOrEmpty(m_strTalkDescID))
		{
            m_uiDesc.fontSize = nFontSize;
			m_uiDesc.gameObject.SetActive(true);
			if (m_bUseNick)
			{
				// The nick variant is used when the story entry's use-nick flag is set.
				m_typingDesc.SetTextWithUserNick( m_strTalkDescID );
			}
			else
			{
				m_typingDesc.SetText(m_strTalkDescID);
			}
		}
		else
		{
			m_uiDesc.gameObject.SetActive(false);
		}
		
		// 한줄이라도 있으면 프레임 표시
		if ( m_uiName.gameObject.activeSelf || m_uiDesc.gameObject.activeSelf )
		{
			m_uiFrame.gameObject.SetActive( true );
		}		
	}
}
