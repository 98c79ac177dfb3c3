/*
 * Builds one FrameGuildRaidReward per entry in JData.Guild.m_dictGuildInfo when the popup wakes,
 * passing each a 1-based index. Entries 1 to 8 go down the left column and the rest go down the
 * right, spaced 90 units apart from y 310.
 */
using ContainerSys;
using JClass;
using UnityEngine;

public class PopupGuildRaidRewardInfo : GUIPage
{
  void Awake()
  {
    InitData();
  }

  void InitData()
  {
    float[] col = new float[] { -530.0f, 130.0f } ;
    float row = 310.0f;
    float yLoc = -90.0f;
    int nNum = 8;
    int nSize = JData.Guild.m_dictGuildInfo.Count;

    // e.g. i 1 lands at (-530, 310), i 8 at (-530, -320) and i 9 at (130, 310); the right column
    // has no limit, so i 17 continues down to y -410.
    for (int i = 1; i <= nSize; ++i)
    {
      GameObject objClone = GUIMgr.single.Create(GUIContainer.single.GetGUI("FrameGuildRaidReward"));
      objClone.name = "{index:" + i + "}";
      objClone.transform.parent = transform;

      Vector3 pos = Vector3.zero;
      if (i <= nNum)
      {
        pos.x = col[0];
        pos.y = row + (yLoc * (i - 1));
      }
      else
      {
        pos.x = col[1];
        pos.y = row + (yLoc * ((i - 1) - nNum));
      }

      objClone.transform.localPosition = pos;
      objClone.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

      FrameGuildRaidReward frmGuildRaidReward = objClone.GetComponent<FrameGuildRaidReward>();
      if (frmGuildRaidReward)
      {
        frmGuildRaidReward.SetData((byte)i);
      }
    }
  }
}
