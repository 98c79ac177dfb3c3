/*
 * Plays a chain of scale tweens in sequence. Awake adds one TweenScale per vecSetting entry, using
 * the vecStyle entry at the same index, so vecStyle needs at least as many entries. Each vector's
 * x is the duration, y the start factor and z the end factor, both applied to the localScale at
 * Awake, with z scale forced to 1. The tweens get groups 1..n, and each one calls NextTween when
 * it finishes.
 */
using UnityEngine;

public class AnimScale : MonoBehaviour 
{
    public Vector3[] vecSetting;
    public UITweener.Method[] vecStyle;    
    
    [SerializeField]
    public float twCreateDuration1 = 0.6f;
    
    [SerializeField]
    public float twCreateDuration2 = 0.2f;
    
    [SerializeField]
    public float twCreateDuration3 = 0.1f;

    private TweenScale twCreate1;

    private TweenScale twCreate2;
    
    private TweenScale twCreate3;

    public int nIdx = 0;
    //-------------------------------------------------------
    //--------------
    void Awake ()
    {
        int nStyleIdx = 0;
        foreach(Vector3 vec in vecSetting)
        {
            TweenScale port = gameObject.AddComponent<TweenScale>();
            port.method = vecStyle[nStyleIdx];
            port.style = UITweener.Style.Once;
            port.duration = vec.x;
            port.steeperCurves = true;
            port.tweenGroup = nStyleIdx + 1;
            port.eventReceiver = gameObject;
            port.callWhenFinished = "NextTween";

            // With localScale (2,2,1) and vec (0.6, 0, 1.2), the tween goes from (0,0,1) to
            // (2.4,2.4,1) over 0.6 s.
            port.from = transform.localScale * vec.y;
            port.from.z = 1.0f;
            port.to = transform.localScale * vec.z;
            port.to.z = 1.0f;
            
            port.enabled = false;

            nStyleIdx++;
        }
    }
    //--------------
    //-------------------------------------------------
    void Start()
    {
        NextTween();
    }
    //-------------------
    private void NextTween()
    {
        // Moves to the next group, starts its tween and stops the previous one. After the last
        // group finishes, nIdx passes n, so nothing starts and only the last tween is disabled.
        nIdx++;
        TweenScale[] arrValue = gameObject.GetComponents<TweenScale>();
        foreach(TweenScale value in arrValue)
        {
            if (value.tweenGroup == nIdx)
            {
                value.enabled = true;
                value.Play(true);
            }
            if (value.tweenGroup == nIdx-1)
            {
                value.Play(false);
                value.enabled = false;
            }
        }
    }
}
