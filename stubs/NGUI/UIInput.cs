// Stand-in for the NGUI library (Tasharen): UIInput, a text field: its value and whether it has the keyboard focus.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	bool mSelected = false;

	string mValue = "";

	// The text; a label on the same object shows it.
	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			UILabel label = GetComponent<UILabel>();
			if (label)
				label.text = mValue;
		}
	}

	// Game's addition to NGUI: called when the field loses the focus without a submit.
	public EventDelegate.Callback onCanceled;

	// Called on Enter (set in the prefab).
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}

	public bool isSelected
	{
		get { return mSelected; }
		set
		{
			bool wasSelected = mSelected;
			mSelected = value;
			if (wasSelected && !value && onCanceled != null)
				onCanceled();
		}
	}
}
