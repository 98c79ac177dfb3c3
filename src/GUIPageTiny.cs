/*
 * Plays a short wobble on a popup page each time it is enabled, over 0.4 seconds of real time,
 * then sets its scale back to exactly 1. Start also enlarges a child named block. SelfClose closes
 * the current page through the manager.
 */
using UnityEngine;
using SceneSys;

public class GUIPageTiny : GUIPage
{
	float timeToStart = 0f;
    public override void Start()
    {
        timeToStart = Time.realtimeSinceStartup;
        Transform block = transform.FindChild("block");
        if ((bool)block)
        {
            block.localScale = Vector3.one * 1.2f;
        }
    }
    void OnEnable()
    {
        timeToStart = Time.realtimeSinceStartup;
    }
    void Update()
    {
        if (timeToStart == 0f)return;
        float timeToChange = 0.4f;
        float timeDiff = Time.realtimeSinceStartup - timeToStart;
        if (timeDiff > timeToChange)
        {
            timeToStart = 0f;
            transform.localScale = Vector3.one;
            return;
        }
        float ratio = timeDiff / timeToChange;
        float degree = Mathf.PI * (1f-ratio) - Mathf.PI * (ratio) ;
        // The angle runs from PI to -PI while the amplitude fades from 0.1 to 0 along a cosine, so
        // x and y scale swing out of step.
        float scaleRatio = Mathf.Cos(Mathf.PI * ratio)*0.5f+0.5f;
        float bouncing = scaleRatio * 0.1f;
        transform.localScale = new Vector3(1f+Mathf.Cos(degree)*bouncing, 1f+Mathf.Sin(degree)*bouncing, 1f);
    }

    public void SelfClose()
    {
        JPage.obj.ClosePopup();
    }
}
