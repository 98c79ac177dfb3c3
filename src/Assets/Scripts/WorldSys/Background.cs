using UnityEngine;

namespace WorldSys
{
	// Battle background: its layers (children) follow the camera along x, the farther the more (parallax)
	public class Background : MonoBehaviour
	{
		public float[] follow;

		public void UpdateCamera(float camX)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				float rate = (follow != null && i < follow.Length) ? follow[i] : 0f;
				Transform tr = transform.GetChild(i);
				Vector3 pos = tr.localPosition;
				pos.x = camX * rate;
				tr.localPosition = pos;
			}
		}
	}
}
