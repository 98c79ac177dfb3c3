/*
 * Lays out a row of star sprites. The stars property finds the star children once. SetGrade shows
 * the first nGrade of them and SetSize resizes them. Both end in Arrange, which centres the
 * visible stars around x = 0.
 */
using UnityEngine;

// The grade of a unit or an item as a row of stars (children star1..star6), centred.
public class GUIGradeSprite : MonoBehaviour
{
	/// <summary>
	/// Filled on first use by stars; a missing child leaves a null entry.
	/// </summary>
	UISprite[] m_uiStars;
	int m_nGrade = 0;
	int m_nWidth = 40;
	int m_nHeight = 40;

	UISprite[] stars
	{
		get
		{
			if (m_uiStars == null)
			{
				m_uiStars = new UISprite[Info.nMaxGrade];
				for (int i = 0; i < m_uiStars.Length; ++i)
					m_uiStars[i] = Any.GetChild<UISprite>(transform, "star" + (i + 1));
			}
			return m_uiStars;
		}
	}

	public int depth_set
	{
		set
		{
			foreach (UISprite star in stars)
				star.depth = value;
		}
	}

	public void SetGrade(int nGrade)
	{
		SetGrade(nGrade, false);
	}

	public void SetGrade(int nGrade, bool bOverlimit)
	{
		// Grades above the star count (Info.nMaxGrade) are clamped, so a grade of 8 with six stars
		// shows six.
		m_nGrade = Mathf.Clamp(nGrade, 0, stars.Length);
		for (int i = 0; i < stars.Length; ++i)
		{
			stars[i].gameObject.SetActive(i < m_nGrade);
			stars[i].spriteName = bOverlimit ? "StarOverlimit" : "Star";
		}
		Arrange();
	}

	public void SetSize(int nWidth, int nHeight)
	{
		m_nWidth = nWidth;
		m_nHeight = nHeight;
		Arrange();
	}

	void Arrange()
	{
		for (int i = 0; i < stars.Length; ++i)
		{
			stars[i].width = m_nWidth;
			stars[i].height = m_nHeight;
			// Star i sits at (i - (grade - 1) / 2) * width. With grade 3 and width 40 the visible
			// stars go to -40, 0 and 40, and the hidden ones continue to the right.
			stars[i].transform.localPosition = new Vector3((i - (m_nGrade - 1) * 0.5f) * m_nWidth, 0f, 0f);
		}
	}
}
