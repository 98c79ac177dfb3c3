/*
 * Types a label's text out over time. SetText or SetTextWithUserNick resets the position, wraps
 * the localised string into _str and clears the label. Update then appends one visible step every
 * 0.02 seconds with a typing sound, and shows the sibling next object once all of _str is out.
 */
using UnityEngine;

public class TypingChar : MonoBehaviour
{
	private string _str = "";
	private int _nCur;
	private UILabel _label;
	float timeLastTyping;
	float timeToPlaySound;

	GameObject objNext;

	void _set_next(bool on)
	{
		if (objNext == null)
		{
			objNext = base.transform.parent.FindChild("next").gameObject;
		}

		objNext.SetActive(on);
	}

	UILabel _get_label()
	{
		if (_label == null)
		{
			_label = GetComponent<UILabel>();
		}

		return _label;
	}

	public void SetText(string str)
	{
		_nCur = 0;
		timeLastTyping = Time.realtimeSinceStartup;
		_get_label().Wrap(Strings.GetSTR(str), out _str);
		_get_label().text = string.Empty;
		_set_next(false);
	}

	public void SetTextWithUserNick(string str)
	{
		_nCur = 0;
		timeLastTyping = Time.realtimeSinceStartup;
		_get_label().Wrap(Strings.GetSTR(str, Info.jAccountInfo.m_strNick), out _str);
		_get_label().text = string.Empty;
		_set_next(false);
	}

	private void _play_sound()
	{
		float fDiff = Time.realtimeSinceStartup - timeToPlaySound;
		if (fDiff < 0.05f)
			return;
		timeToPlaySound = Time.realtimeSinceStartup;
		ContainerSys.SoundContainer.single.Play("typing");
	}

	void Update()
	{
		if (_nCur >= _str.Length)
			return;
		_play_sound();
		if (Time.realtimeSinceStartup < timeLastTyping + 0.02f)
			return;
		timeLastTyping = Time.realtimeSinceStartup;

		bool bCommand = false;
		// Each step appends characters until one visible character lands: spaces and newlines are
		// carried along, and a bracketed markup run goes in whole. For "a [ff]b" the steps add
		// "a", then " [ff]", then "b".
		for (; _nCur < _str.Length; ++_nCur)
		{
			char cApp = _str[_nCur];
			_get_label().text += cApp.ToString();
			if (bCommand == true)
			{
				if (cApp != ']')
					continue;
			}
			else
			{
				if (cApp == '[')
				{
					bCommand = true;
					continue;
				}
				else if (cApp == '\n' || cApp == ' ')
				{
					continue;
				}
			}

			++_nCur;
			break;
		}

		if (_nCur == _str.Length)
		{
			_set_next(true);
		}
	}
}
