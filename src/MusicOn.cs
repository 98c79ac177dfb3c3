/*
 * Plays the tweens on child "Music0" 0.1 seconds after enable and on "Music1" 0.5 seconds after
 * that, then stops. It uses unscaled time, so it still runs while Time.timeScale is reduced.
 */
using UnityEngine;

public class MusicOn : MonoBehaviour
{
	private int idxToPlay = 0;
	private float timeToPlay = 0f;

	void OnEnable()
	{
		idxToPlay = 0;
		timeToPlay = Time.unscaledTime;
	}

	void Update()
	{
		// 0 marks the sequence as finished until the next OnEnable.
		if (timeToPlay == 0)
			return;
		int i = 0;
		if (idxToPlay == 0)
		{
			if (Time.unscaledTime < timeToPlay + 0.1f)
				return;
			timeToPlay = Time.unscaledTime;
			idxToPlay = 1;
		}
		else if (idxToPlay == 1)
		{
			if (Time.unscaledTime < timeToPlay + 0.5f)
				return;
			i = 1;
			idxToPlay = 2;
		}
		else
		{
			timeToPlay = 0f;
			return;
		}

		// Each child must carry all four tween components; each is rewound and played forward with
		// no delay.
		Transform tf = transform.FindChild("Music" + i.ToString());

		TweenPosition tPos = tf.GetComponent<TweenPosition>();
		tPos.ResetToBeginning();
		tPos.delay = 0f;
		tPos.PlayForward();

		TweenRotation tRot = tf.GetComponent<TweenRotation>();
		tRot.ResetToBeginning();
		tRot.delay = 0f;
		tRot.PlayForward();

		TweenAlpha tAlpha = tf.GetComponent<TweenAlpha>();
		tAlpha.ResetToBeginning();
		tAlpha.delay = 0f;
		tAlpha.PlayForward();

		TweenScale tS = tf.GetComponent<TweenScale>();
		tS.delay = 0f;
		tS.ResetToBeginning();
		tS.PlayForward();
	}
}
