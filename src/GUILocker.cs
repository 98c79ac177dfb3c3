using UnityEngine;

// Covers a button until the account reaches unlockLv; a tap on the cover tells the level needed (click_locked).
public class GUILocker : MonoBehaviour
{
	public int unlockLv = 1;

	public void CheckUnlock()
	{
		if (Info.accountLv >= unlockLv)
		{
			gameObject.SetActive(false);
			return;
		}

		GetComponent<UIButtonMessage>().SetEventKey("click_locked", null, new float[] { unlockLv });
	}
}
