/*
 * Animates a camera for a unit showcase: after Init it circles the origin while pulling out and
 * down, eases its spin speed, aims a tilted look, turns a gauge by spin speed and loops five
 * rising stones. Init must run before the first Update, because Update reads the owner's height
 * and bone type.
 */
using UnityEngine;

public class BuyUnitCamera : MonoBehaviour {
	//// outside variables
	public float spdAngleMax = 8;
	public float spdAngleMin = 1;
	public float heightFromUnitHeight;
	public float heightMin = 0.5f;
	public float distMax = 3;
	public float distStoneMin = 1.2f;
	public float distStoneMax = 2.5f;
	public float spdStoneMin = 0.3f;
	public float spdStoneMax = 1f;

	/// init variables
	private float dist = 1;
	private bool first = true;
	private Transform[] trStone = new Transform[5];
	private float[] spdStone = new float[5];
	private float spdAngle;
	private float timeToStart;
	private float angleY;
	private bool play_sound;
	private UnitSys.UnitBuilder owner;

	/// inside variables
	private Transform trRotEnergy;
	void Update() {
		if (first) {
			// should be done like Awake, but should check when "this" activated, so "Start" not awake yet.
			first = false;
			trRotEnergy = transform.FindChild("Rot");
			for (int i = 0; i < 5; i++) {
				trStone[i] = transform.parent.FindChild( "Stone" + i.ToString() );
			}
		}

		// The victory sound plays once per Init, waiting until the bone type is non-empty; the int
		// Random.Range gives 0, 1 or 2.
		if (play_sound && owner.bone_type.Length > 0) {
			play_sound = false;
			ContainerSys.SoundContainer.single.Play( owner.bone_type + "_victory" + UnityEngine.Random.Range(0, 3).ToString() );
		}
		float delayTime = Time.realtimeSinceStartup - timeToStart;
		angleY -= spdAngle * Time.deltaTime;
		// Frame-rate independent easing: at 60 fps scale is 0.94, so spin speed closes 6% of its
		// gap to spdAngleMin each frame; at 30 fps the factor is 0.94 squared.
		float scale = Mathf.Pow( 0.94f, Mathf.Max( 0.5f, Time.unscaledDeltaTime * 60f ) );
		float scale2 = 1f - scale;
		spdAngle += (spdAngleMin - spdAngle) * scale2;

		// Delay 0 gives t 0, so distance is 1 at full unit height; from 4/3 s on, t is 1, so
		// distance is 1+distMax (4 by default) and height drops to heightMin.
		float t = Mathf.Min( delayTime * 1.5f, 2 );
		t = Mathf.Sin( (t-1) * Mathf.PI * 0.5f ) * 0.5f + 0.5f;
		dist = 1 + t * distMax;
		float heightTarget = owner.height + heightFromUnitHeight;
		float height = heightTarget * ( 1f - t ) + heightMin;
		transform.localPosition = new Vector3( Mathf.Cos( angleY ) * dist, height, Mathf.Sin(angleY) * dist );
		// The look target rises from heightMin to heightMin+1 over the first second, then eases
		// back down until the third second.
		if (delayTime < 1) {
			t = 1 - delayTime;
			t = Mathf.Sin( t * Mathf.PI * 0.5f );
		} else {
			t = delayTime - 1;
			t = Mathf.Min( t, 2 );
			t = Mathf.Sin( (t-1) * Mathf.PI * 0.5f ) * 0.5f + 0.5f;
		}
		transform.LookAt( new Vector3( 0, heightMin + (1f-t), 0 ) );
		transform.localRotation = transform.localRotation * Quaternion.AngleAxis(20, Vector3.forward);

		// With defaults t2 runs from 8/7 at start down to 1/7, turning the gauge from about 87 to
		// about -33 degrees.
		float t2 = ( spdAngle / (spdAngleMax-spdAngleMin) );
		trRotEnergy.localRotation = Quaternion.AngleAxis(-50+t2*120, Vector3.forward);

		for (int i = 0; i < 5; i++) {
			// Stone i first appears once i*0.1 s have passed, then respawns low after rising past
			// 3.5.
			if ( !trStone[i].gameObject.activeInHierarchy ) {
				if ( i * 0.1f < delayTime ) {
					_init_stone(i);
					trStone[i].gameObject.SetActive( true );
				}
				continue;
			}

			Vector3 pos = trStone[i].localPosition;
			pos.y += spdStone[i] * Time.deltaTime;
			trStone[i].localPosition = pos;
			if ( pos.y > 3.5f ) {
				_init_stone(i);
			}
		}
	}

	public void Init( UnitSys.UnitBuilder ownerTo ) {
		dist = 1;
		spdAngle = spdAngleMax;
		timeToStart = Time.realtimeSinceStartup;
		angleY = 0;
		owner = ownerTo;
		play_sound = true;
	}

	private void _init_stone( int idx ) {
		// a spans a full circle in radians; the local dist hides the field of the same name.
		float a = Mathf.PI * UnityEngine.Random.Range( 0f, 2f );
		float dist = UnityEngine.Random.Range( distStoneMin, distStoneMax );
		trStone[idx].localRotation = Quaternion.AngleAxis( UnityEngine.Random.Range(0f,360f), Vector3.up ) * Quaternion.AngleAxis( -90, Vector3.right);
		trStone[idx].localPosition = new Vector3( Mathf.Cos( a ) * dist, -2.5f, Mathf.Sin( a ) * dist );
		spdStone[idx] = UnityEngine.Random.Range( spdStoneMin, spdStoneMax );
	}
}
