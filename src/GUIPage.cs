/*
 * Provides the focus and hide behaviour that the page manager invokes on each popup page. OnHide
 * switches off every enabled child BoxCollider except the curtain collider and records it. OnFocus
 * switches the recorded colliders back on and asks each active child GUILocker to re-check its
 * lock. Colliders are therefore only restored for a page that was hidden before it is refocused.
 * GUIPageBattleStop adds a pause and resume of the battle world to those same two calls.
 */
using UnityEngine;
using System.Collections.Generic;
using SceneSys;

public class GUIPage : Frame
{
    public bool m_bTutorialPopup = false;        // tutorial에서 sceneGui 열 때 튜토리얼을 끝내지 않음
	/// <summary>
	/// Event key fired by OnEscapeKey; setting another value changes what the escape key triggers
	/// for this page.
	/// </summary>
	public string	keyEscape				= "popup_close";

    /// <summary>
    /// Colliders that this page disabled in OnHide. OnFocus re-enables and empties the list, so
    /// colliders that were already disabled before hiding stay disabled.
    /// </summary>
    protected List<BoxCollider> m_colliderState = new List<BoxCollider>();

    virtual public void OnOpen()
    {
    }

    virtual public void OnFocus()
    {
        if (m_colliderState != null && m_colliderState.Count > 0)
        {
            foreach (BoxCollider m_BC in m_colliderState)
            {
                if (m_BC != null)
                {
                    m_BC.enabled = true;
                }
            }
            m_colliderState.Clear();
        }

        GUILocker[] lockers = transform.GetComponentsInChildren<GUILocker>();
        for (int i = 0; i < lockers.Length; ++i)
        {
            if(lockers[i].gameObject.activeSelf)
                lockers[i].CheckUnlock();
        }
    }

    virtual public void OnHide()
    {
        BoxCollider[] lst = transform.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < lst.Length; i++)
        {
            // The curtain collider is forced on and not recorded, so it keeps blocking input while
            // the page is hidden and is left out of the restore list.
            if (Info.trCurtainObj != null && lst[i].transform == Info.trCurtainObj)
            {
                if (!lst[i].enabled)
                    lst[i].enabled = true;
            }
            else if (lst[i].enabled)
            {
                lst[i].enabled = false;
                m_colliderState.Add(lst[i]);
            }
        }
    }

    virtual public void OnClose()
    {
    }

    virtual public void OnEscapeKey()
    {
		new EventSys.EventKey()
		{
			key		= keyEscape
		}.Run(null);
    }

    public void SetPanelDepth(int nCurDepth)
    {
        UIPanel panel = GetComponent<UIPanel>();
        panel.depth = nCurDepth;

        UIPanel[] pnl = transform.GetComponentsInChildren<UIPanel>();
        // Starts at 1 because the results include this object's own UIPanel, which the loop takes
        // to be the root panel already set above. Every nested panel sits one above the root, so a
        // root depth of 20 gives its children 21.
        for (int i = 1; i < pnl.Length; i++)
        {
            pnl[i].depth = nCurDepth + 1;
            pnl[i].gameObject.layer = gameObject.layer;
        }
    }

    virtual public void OnFinishDirecting()
    {
    }
    
    protected void StopBattle(bool bStop)
    {
        // Outside the Battle scene this does nothing.
        if (SceneMgr.single.currentSceneName == "Battle")
        {
            WorldSys.World.single.bStopUpdate = bStop;
        }
    }
}

public class GUIPageBattleStop : GUIPage
{
    public override void OnFocus()
    {
        base.OnFocus();
        // Focus pauses the world and hide resumes it, so the battle stays stopped exactly while
        // this page is the top page.
        StopBattle(true);
    }

    public override void OnHide()
    {
        base.OnHide();
        StopBattle(false);
    }
}
