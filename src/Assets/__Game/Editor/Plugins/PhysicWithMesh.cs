/*
 * Holds an editable copy of a skinned mesh. Init runs once and clones the shared mesh, so vertex
 * changes never reach the original asset; it keeps the original vertices next to a writable array.
 * Other code writes vertices and sets moved, and LateUpdate then uploads the array at most once
 * per frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhysicWithMesh : MonoBehaviour {
	[HideInInspector] public SkinnedMeshRenderer smr;
	[HideInInspector] public bool moved;

	[HideInInspector] public Mesh meshOrigin;
	[HideInInspector] public Mesh meshNew;
	[HideInInspector] public Quaternion qLocal2World;
	[HideInInspector] public Quaternion qWorld2Local;
	[HideInInspector] public Vector3[] vertices;
	[HideInInspector] public Vector3[] verticesOrigin;
	
	[HideInInspector]public List<PhysicBase> listPhysics = new List<PhysicBase>();

	bool initialized;

	public float density;

	public float last_density;

	public bool fadein;

	// Use this for initialization
	void Awake () {
		Init();
	}

	public void Init(){
		if (initialized){
			return;
		}
		initialized = true;

		smr = GetComponent<SkinnedMeshRenderer>();
		meshOrigin = smr.sharedMesh;
		verticesOrigin = meshOrigin.vertices;

		meshNew = Instantiate(meshOrigin) as Mesh;
		smr.sharedMesh = meshNew;

		// Multiplying a matrix by a Vector3 goes through a Vector4 with w = 0, so only the
		// direction is transformed; LookRotation then turns the forward/up pair into a rotation.
		Vector3 forward = smr.localToWorldMatrix * Vector3.forward;
		Vector3 up = smr.localToWorldMatrix * Vector3.up;
		qLocal2World = Quaternion.LookRotation(forward, up);

		forward = smr.worldToLocalMatrix * Vector3.forward;
		up = smr.worldToLocalMatrix * Vector3.up;
		qWorld2Local = Quaternion.LookRotation(forward, up);

		vertices = meshNew.vertices;
	}

	public int GetBoneIdx(Transform trBone){
		for (int i = 0; i < smr.bones.Length; i++){
			if (trBone == smr.bones[i]){
				return i;
			}
		}
		// Returns -1 when the transform is not among the renderer's bones.
		return -1;
	}

	// Update is called once per frame
	void LateUpdate () {
		if (!initialized){
			return;
		}
		if (fadein){
			// Density changes by 5 per second, so a full fade takes 0.2 s; it runs every frame,
			// whether or not any vertices moved.
			density = Mathf.Min(1f, density + Time.deltaTime * 5f);
		}else{
			density = Mathf.Max(0f, density - Time.deltaTime * 5f);
		}
		if (!moved){
			return;
		}
		moved = false;
		meshNew.vertices = vertices;
		last_density = density;
	}
}
