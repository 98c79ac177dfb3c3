/*
 * Each point is one link in a chain under a JXBase and sits under its parent point's transform.
 * Awake finds the child link, and SetOwnerChild hands owner and parent down the chain. Every
 * frame, UpdatePhysic moves a damped spring center toward a rest spot distBest ahead on local z.
 * It then places and scales the point from that center and recurses into the child. In edit mode
 * the point shows axis gizmos, and SetupWeights bakes preset vertex weights into a two-bone blend
 * on the owner's mesh.
 */
using UnityEngine;
using System.Collections.Generic;

using UnitSys;
using MeshSys;

public class JXPoint : MonoBehaviour
{
	public bool	edit_mode = false;
	public bool	lock_best_pos = false;
	
	[HideInInspector]
	public JXBase owner;
	[HideInInspector]
	public JXPoint jxChild;
	[HideInInspector]
	public JXPoint jxParent;
	
	//-----
	public enum Rigging
	{
		None		= -1,
		Deeper		= 0,
		Linear		= 1,
	}
	/// <summary>
	/// None makes F12 skip this point; Deeper and Linear choose the falloff JXMesh applies when
	/// baking.
	/// </summary>
	public Rigging rig_method = Rigging.None;
	public float scaleMin = 0.75f;
	public float scaleMax = 1.25f;
	public float distBest = 0.15f;
	public float stiffness = 0.03f;
	public float spring = 0.8f;
	[HideInInspector]
	public int idxBone = -1;

	private List<GameObject> listEditObj = new List<GameObject>();
	private float scaleNow = 1.0f;
	private Vector3 spdWorld = Vector3.zero;
	private Vector3 cenWorld = Vector3.zero;

	[HideInInspector]
	public List<PresetWeight> listPresetWeights = new List<PresetWeight>();
	/// <summary>
	/// One vertex index and the share, 0 to 1, that goes to this point's bone.
	/// </summary>
	public struct PresetWeight
	{
		public int idx;
		public float weight;
	}

	//------------------------------------------------------------------------
	void Awake()
	{
		// A child link is found only when there is exactly one child transform.
		if(transform.childCount == 1)
		{
			Transform tr = transform.GetChild(0);
			if(tr)
			{
				jxChild = tr.GetComponent<JXPoint>();
			}
		}
	}
	//------------------------------------------------------------------------
	public void SetOwnerChild(JXBase ownerTo, JXPoint parent)
	{
		owner = ownerTo;
		// A null parent leaves any existing jxParent unchanged.
		if(parent)
		{
			jxParent = parent;
		}
		if(jxChild)
		{
			jxChild.SetOwnerChild(owner, this);
		}
	}

	//------------------------------------------------------------------------
	public void StartEdit()
	{
		edit_mode = true;

		float fLineSize = 0.025f;
		float fLineDist = 0.3f;
		// Three end cubes and three thin bars, one per local axis, colored red, green and blue for
		// x, y and z.
		Vector3[] localPos = new Vector3[6]{
			new Vector3(fLineDist, 0, 0),
			new Vector3(0, fLineDist, 0),
			new Vector3(0, 0, fLineDist),
			new Vector3(fLineDist*0.5f, 0, 0),
			new Vector3(0, fLineDist*0.5f, 0),
			new Vector3(0, 0, fLineDist*0.5f),
		};
		Vector3[] localScale = new Vector3[6]{
			new Vector3(fLineSize, fLineSize, fLineSize),
			new Vector3(fLineSize, fLineSize, fLineSize),
			new Vector3(fLineSize, fLineSize, fLineSize),
			new Vector3(fLineDist, 0.004f, 0.004f),
			new Vector3(0.004f, fLineDist ,0.004f),
			new Vector3(0.004f, 0.004f, fLineDist),
		};
		Color[] localColor = new Color[6]{
			Color.red,
			Color.green,
			Color.blue,
			Color.red,
			Color.green,
			Color.blue,
		};

		for(int i=0; i<localPos.Length; ++i)
		{
			GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
			obj.name = "EditLine("+i.ToString("0")+")";
			obj.transform.parent = transform;
			obj.transform.localPosition = localPos[i];
			obj.transform.localScale = localScale[i];
			obj.transform.localRotation = Quaternion.identity;
			obj.renderer.material = new Material(Shader.Find("JCR/Solid"));
			obj.renderer.material.SetColor("_SolidColor", localColor[i]);
			listEditObj.Add(obj);
		}
	}
	public void EndEdit()
	{
		foreach(GameObject obj in listEditObj)
		{
			Destroy(obj);
		}
		listEditObj.Clear();

		edit_mode = false;
	}

	//------------------------------------------------------------------------
	public void SetupWeights()
	{
		// The bone is appended once and its index cached; a -1 result stops here.
		if(idxBone < 0) idxBone = owner.jxMesh.RegisterBone(transform);
		if(idxBone < 0) return;
		
		// The other bone in the blend is the parent point, or the base's parent transform for the
		// first point. Each vertex gets 1−w on that bone and w on this one, and slots 2 and 3 are
		// zeroed; e.g. w 0.3 gives 0.7 and 0.3.
		Transform trBone = (jxParent==null ? owner.transform.parent : jxParent.transform);
		int idxBone0 = owner.jxMesh.GetBoneIdx(trBone);
		
		BoneWeight[] weights = owner.jxMesh.meshNew.boneWeights;
		foreach(PresetWeight pw in listPresetWeights)
		{
			weights[pw.idx].boneIndex0 = idxBone0;
			weights[pw.idx].weight0 = 1.0f - pw.weight;

			weights[pw.idx].boneIndex1 = idxBone;
			weights[pw.idx].weight1 = pw.weight;

			weights[pw.idx].weight2 = 0;
			weights[pw.idx].weight3 = 0;
		}
		owner.jxMesh.meshNew.boneWeights = weights;
	}

	//------------------------------------------------------------------------
	public void UpdatePhysic()
	{
		Vector3 localCent = new Vector3(0,0,distBest);
		// Resetting first makes worldCen the rest spot of the pose the parent now drives, not last
		// frame's displaced one.
		transform.localPosition = Vector3.zero;
		Vector3 worldCen = transform.TransformPoint(localCent);

		if(lock_best_pos)
		{
			cenWorld = worldCen;
		}
		else
		{
			// Steps are counted in 60 fps frames, capped at 2. At 30 fps loopCnt is 2, so with
			// defaults the pull is 1−0.97² ≈ 0.059 and the damping factor is 0.8² = 0.64.
			float loopCnt = Mathf.Min(2, Time.deltaTime*60);
			float normalDef = 1-Mathf.Pow(1-stiffness, loopCnt);

			Vector3 dirCenter = (worldCen - cenWorld) * normalDef;

			dirCenter.y -= owner.gravity * loopCnt;
				
			spdWorld += dirCenter * (loopCnt);

			float damp = Mathf.Pow(spring, loopCnt);
			spdWorld *= damp;

			cenWorld += spdWorld*(loopCnt);
		}
		Vector3 fixCen = transform.InverseTransformPoint(cenWorld);

		float minDist = distBest * 0.5f;
		float maxDist = distBest * 1.5f;
		float scaleDist = maxDist - minDist;
		// Local z stays between half of distBest and distBest, and the whole offset is then capped
		// at 1.5·distBest.
		if(fixCen.z < minDist)
		{
			fixCen.z = minDist;
		}
		else if(fixCen.z > distBest)
		{
			fixCen.z = distBest;
		}

		float nowDist = fixCen.magnitude;
		if(nowDist > maxDist)
		{
			fixCen = fixCen.normalized * maxDist;
			nowDist = maxDist;
		}
		
		nowDist = Mathf.Max(minDist, nowDist);
		// Scale runs from scaleMax at minDist to scaleMin at maxDist, on x and y only. E.g.
		// distBest 0.15 and distance 0.15 give fRate 0.5 and scale 1.0 with the defaults.
		float fRate = Mathf.Clamp(nowDist - minDist, 0, scaleDist) / scaleDist;
		scaleNow = scaleMin * fRate + scaleMax * (1-fRate);

		transform.localPosition = fixCen;
		transform.localScale = new Vector3(scaleNow,scaleNow,1);

		// The child runs after this point is placed, so it starts from the updated pose.
		if(jxChild)
		{
			jxChild.UpdatePhysic();
		}
	}
}
