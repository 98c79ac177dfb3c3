/*
 * Shows a help tip as a text label and a tip prefab placed inside the TipsPrefab panel, next to a
 * fixed guide picture. The page registers itself in Info.puHelpInfo so other code can set
 * tipPrefab and tipText.
 */
using UnityEngine;

public class PopupHelpInformation : GUIPage 
{
  UIPanel m_uiTipPrefab;
  UILabel m_uiTipText;

  UITexture m_uiFace;

  GameObject m_objPrefab = null;

  void Awake()
  {
    Info.puHelpInfo = this;

    m_uiTipPrefab = Any.GetChild<UIPanel>(transform, "TipsPrefab");
    m_uiTipText = Any.GetChild<UILabel>(transform, "TipsText");

    m_uiFace = Any.GetChild<UITexture>(transform, "TipsGuide");
    m_uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex("tutorialguide");
  }

  public string tipPrefab
  {
    set
    {
      // Only one tip prefab is kept at a time: the previous instance is destroyed before the new
      // one is created.
      if (m_objPrefab != null)
      {
        GameObject.Destroy(m_objPrefab);
      }

      m_objPrefab = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetTip(value));
      // If nothing is created for the given name, the field stays null and the panel holds no tip
      // object.
      if (m_objPrefab)
      {
        m_objPrefab.transform.parent = m_uiTipPrefab.transform;
        m_objPrefab.transform.localPosition = Vector3.zero;
        m_objPrefab.transform.localScale = Vector3.one;
      }
    }
  }

  public string tipText
  {
    set
    {
      m_uiTipText.text = value;
    }
  }
}
