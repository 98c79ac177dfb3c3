using UnityEngine;

namespace WorldSys
{
	// Battle slot of a character (GUIMgr.Create with the unit); its HP gauge (child "HPGauge") is hidden when the battle ends
	public class FrameCharSlot : Frame
	{
		public void HideHPGauge()
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform tr = transform.GetChild(i);
				if (tr.name == "HPGauge")
					tr.gameObject.SetActive(false);
			}
		}
	}
}
