using UnityEngine;

// Base of the pages and of the list items and frames that GUIMgr.Create makes: objInfo is the object the frame shows.
public class Frame : MonoBehaviour
{
	public GameObject	objInfo		= null;
	public bool			useTopLayer	= false;

	public virtual void Start()
	{
		Refresh();
	}

	public void Refresh()
	{
		Refresh(objInfo);
	}

	public virtual void Refresh(GameObject obj)
	{
	}
}
