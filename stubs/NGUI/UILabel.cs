// Stand-in for the NGUI library (Tasharen): UILabel, a widget showing text. Nothing is drawn; the text is
// measured with a plain metric (half the font size per narrow character, the full size per wide one).
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ResizeFreely,
	}

	[SerializeField] string mText = "";
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	public int fontSize = 16;
	public FontStyle fontStyle;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	public int spacingX = 0;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (mOverflow == Overflow.ResizeFreely)
				AssumeNaturalSize();
		}
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set
		{
			mOverflow = value;
			if (mOverflow == Overflow.ResizeFreely)
				AssumeNaturalSize();
		}
	}

	// Makes the widget as large as its text.
	public void AssumeNaturalSize()
	{
		string[] lines = StripMarkup(mText).Split('\n');
		int widest = 0;
		foreach (string line in lines)
			widest = Mathf.Max(widest, LineWidth(line));
		width = widest;
		height = lines.Length * fontSize;
	}

	// Breaks the text into lines no wider than the widget (at spaces where it can); false when a word alone is wider.
	public bool Wrap(string text, out string final)
	{
		StringBuilder sb = new StringBuilder();
		bool fits = true;
		foreach (string paragraph in (text ?? "").Split('\n'))
		{
			string line = "";
			foreach (string word in SplitWords(paragraph))
			{
				string candidate = line + word;
				if (line.Length > 0 && LineWidth(StripMarkup(candidate.TrimEnd())) > width)
				{
					sb.Append(line.TrimEnd()).Append('\n');
					line = word.TrimStart();
				}
				else
					line = candidate;
				if (LineWidth(StripMarkup(line.TrimEnd())) > width)
					fits = false;
			}
			sb.Append(line).Append('\n');
		}
		sb.Length--;
		final = sb.ToString();
		return fits;
	}

	// Words keep their trailing space; a wide (CJK) character is a word by itself.
	static System.Collections.Generic.List<string> SplitWords(string s)
	{
		var words = new System.Collections.Generic.List<string>();
		StringBuilder cur = new StringBuilder();
		foreach (char c in s)
		{
			if (IsWide(c))
			{
				if (cur.Length > 0) { words.Add(cur.ToString()); cur.Length = 0; }
				words.Add(c.ToString());
				continue;
			}
			cur.Append(c);
			if (c == ' ')
			{
				words.Add(cur.ToString());
				cur.Length = 0;
			}
		}
		if (cur.Length > 0)
			words.Add(cur.ToString());
		return words;
	}

	static bool IsWide(char c)
	{
		return c >= 0x1100;
	}

	int LineWidth(string line)
	{
		if (line.Length == 0)
			return 0;
		float w = 0f;
		foreach (char c in line)
			w += IsWide(c) ? fontSize : fontSize * 0.5f;
		return Mathf.CeilToInt(w) + spacingX * (line.Length - 1);
	}

	// Removes NGUI colour codes: [rrggbb], [rrggbbaa] and [-].
	static string StripMarkup(string s)
	{
		StringBuilder sb = new StringBuilder(s.Length);
		for (int i = 0; i < s.Length; i++)
		{
			if (s[i] == '[')
			{
				int end = s.IndexOf(']', i);
				if (end > i && IsColourCode(s.Substring(i + 1, end - i - 1)))
				{
					i = end;
					continue;
				}
			}
			sb.Append(s[i]);
		}
		return sb.ToString();
	}

	static bool IsColourCode(string code)
	{
		if (code == "-")
			return true;
		if (code.Length != 6 && code.Length != 8)
			return false;
		foreach (char c in code)
			if (!System.Uri.IsHexDigit(c))
				return false;
		return true;
	}
}
