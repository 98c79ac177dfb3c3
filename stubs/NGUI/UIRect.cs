// Stand-in for the NGUI library (Tasharen): UIRect, the base of widgets and panels, with its anchor points.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	// One side's anchor: the offset in pixels from the anchor target (nothing is laid out against a target here).
	[System.Serializable]
	public class AnchorPoint
	{
		public int absolute = 0;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }
}
