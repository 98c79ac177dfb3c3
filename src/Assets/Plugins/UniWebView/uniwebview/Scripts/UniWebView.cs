/*
 * Holds two small data types: an inset record compared field by field, and a message parsed from a
 * URL-style string into a scheme, a path and query arguments.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;

[Serializable]
public class UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}

	/// <summary>
	/// Equal insets have equal sums, so they hash alike, as Equals requires; different insets may
	/// still share a sum, e.g. (1,0,0,0) and (0,1,0,0).
	/// </summary>
	public override int GetHashCode ()
	{
		return (top + left + bottom + right).GetHashCode();
	}

	public override bool Equals (object obj)
	{
		if(obj == null || GetType() != obj.GetType())
		{
			return false;
		}

		var inset = obj as UniWebViewEdgeInsets;
		return top == inset.top && left == inset.left && bottom == inset.bottom && right == inset.right;
	}

	public static bool operator ==(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		return inset1.Equals(inset2);
	}

	public static bool operator !=(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		return !inset1.Equals(inset2);
	}
}

public struct UniWebViewMessage
{
	public UniWebViewMessage(string rawMessage)
	{
		this.rawMessage = rawMessage;
		var components = rawMessage.Split(new [] {"://"}, StringSplitOptions.None);
		if (components.Length >= 2)
		{
			scheme = components[0];
			var text = string.Empty;
			for (int i = 1; i < components.Length; i++)
			{
				text += components[i];
			}
			components = text.Split('?');
			path = components[0];
			args = new Dictionary<string, string>();

			if (components.Length > 1)
			{
				var dics = components[1].Split('&');
				foreach (var item in dics)
				{
					// Only values are unescaped, not keys; a pair without '=' is skipped, and a
					// repeated key keeps its last value.
					var keyValue = item.Split('=');
					if (keyValue.Length > 1)
					{
						args[keyValue[0]] = WWW.UnEscapeURL(keyValue[1]);
					}
				}
			}
		}
		else
		{
			Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}

	public string rawMessage { get; private set; }
	public string scheme { get; private set; }
	public string path { get; private set; }
	public Dictionary<string, string> args { get; private set; }
}
