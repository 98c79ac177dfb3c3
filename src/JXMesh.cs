/*
 * Turns a skinned mesh into a rig driven by spring physics that can also be edited in place. _init
 * clones the shared mesh, so bone and weight changes stay off the source asset. Each LateUpdate
 * steps every registered JXBase and, in edit mode, also runs an orbit camera, moves focus between
 * chain points, and handles click or box selection of vertex markers. Return spawns markers named
 * Vertex_NNNNN, Space marks selected ones as activated, and F12 bakes the activated set into
 * weights on the focused JXPoint. Markers are found by name, so every method rebuilds that
 * five-digit name.
 */
using UnityEngine;
using System.Collections.Generic;

public class JXMesh : MonoBehaviour
{
	/// <summary>
	/// When set, LateUpdate also runs the camera, selection and drag-rectangle steps; physics runs
	/// either way.
	/// </summary>
	public bool edit_mode = false;

	[HideInInspector]
	public SkinnedMeshRenderer smr;
	[HideInInspector]
	public Mesh meshOrigin;
	[HideInInspector]
	public Mesh meshNew;
	[HideInInspector]
	public Vector3[] verticesOrigin;
	[HideInInspector]
	public bool	activated = false;

	
	/// <summary>
	/// Guards _init so that Awake and Register, whichever runs first, set things up only once.
	/// </summary>
	private bool initialized = false;
	/// <summary>
	/// Chain roots in registration order; the bracket keys cycle through them by index.
	/// </summary>
	private List<JXBase> listBase = new List<JXBase>();
	private JXBase baseToEdit;
	private JXPoint pointToEdit;

	private Vector3 lastMouse = Vector3.zero;
	/// <summary>
	/// Point the edit camera orbits and looks at; FocusEdit moves it to the edited base.
	/// </summary>
	private Vector3 targetCam = new Vector3(0,0.7f,0);
	private Transform trCamera;
	private float distCam = 2;
	private float angleY = 0;
	private float angleX = 0;

	/// <summary>
	/// Mesh vertex indices that are currently selected; the int lists below also hold vertex
	/// indices.
	/// </summary>
	private List<int> selectedVer = new List<int>();
	private GameObject objMulti = null;
	private Vector3 multiStart;
	private Vector3 multiEnd;
	/// <summary>
	/// Vertices inside the current drag rectangle; it is rebuilt every frame and merged into
	/// selectedVer on mouse release.
	/// </summary>
	private List<int> listClip = new List<int>();
	/// <summary>
	/// Vertices that received a marker in collect_vertex; only these are tested by box selection.
	/// </summary>
	private List<int> listValide = new List<int>();
	private List<int> listInvalide = new List<int>();
	/// <summary>
	/// Vertices that F12 turns into weights; their markers are drawn green instead of red.
	/// </summary>
	private List<int> listActivated = new List<int>();
	private List<GameObject> listEditObj = new List<GameObject>();

	//------------------------------------------------------------------------
	void Awake()
	{
		_init();
	}
	void _init()
	{
		if(initialized) return;
		initialized = true;
		
		// Needs a SkinnedMeshRenderer with a shared mesh on this object; verticesOrigin is read
		// before the clone replaces it.
		smr = GetComponent<SkinnedMeshRenderer>();
		meshOrigin = smr.sharedMesh;
		verticesOrigin = meshOrigin.vertices;

		//-----
		meshNew = Instantiate(meshOrigin) as Mesh;
		// After this swap, writes through smr.sharedMesh land on meshNew.
		smr.sharedMesh = meshNew;

		//-----
		smr.quality = SkinQuality.Bone2;

		//-----
		if(transform.parent)
		{
			UnitSys.UnitBuilder unit = transform.parent.GetComponent<UnitSys.UnitBuilder>();
			if(unit)
			{
				unit.physic = this;
			}
		}
		
		//-----
		GameObject objCam = GameObject.Find("Camera");
		// The object named Camera becomes the transform driven by _update_camera and used for the
		// drag rectangle.
		if(objCam)
		{
			trCamera = objCam.transform;
		}
	}
	//------------------------------------------------------------------------
	public void Register(JXBase jxBase)
	{
		// Registration can come before this object's Awake, so setup is forced here first.
		_init();
		listBase.Add(jxBase);
	}
	/// <summary>
	/// Appends trBone as the new last bone, with a matching bind pose, and returns its index (the
	/// old bone count). Returns -1 if the bone and bind-pose arrays differ in length. The bind pose
	/// is trBone's world-to-local times this object's local-to-world. So at registration the new
	/// bone leaves vertices where they already are. E.g. with 20 bones the new one gets index 20
	/// and both arrays grow to 21.
	/// </summary>
	public int RegisterBone(Transform trBone)
	{
		Transform[] oldBones = smr.bones; 
		Matrix4x4[] oldBindPoses = smr.sharedMesh.bindposes;
		if(oldBones.Length != oldBindPoses.Length)
		{
			Debug.LogError("Bone size != Bind size");
			return -1;
		}

		//-----
		Transform[] newBones = new Transform[oldBones.Length + 1];
		for(int i=0; i<oldBones.Length; ++i)
		{
			newBones[i] = oldBones[i];
		}
		newBones[oldBones.Length] = trBone;
		smr.bones = newBones;
		Debug.Log("Bone size "+oldBones.Length+" -> "+smr.bones.Length);

		//-----
		Matrix4x4[] newBindPoses = new Matrix4x4[oldBindPoses.Length + 1];
		for(int i=0; i<oldBindPoses.Length; ++i)
		{
			newBindPoses[i] = oldBindPoses[i];
		}
		// oldBones.Length equals oldBindPoses.Length here, as checked above.
		newBindPoses[oldBones.Length] = trBone.worldToLocalMatrix * transform.localToWorldMatrix;
		smr.sharedMesh.bindposes = newBindPoses;
		Debug.Log("Bind size "+oldBindPoses.Length+" -> "+smr.sharedMesh.bindposes.Length);

		return oldBones.Length;
	}
	/// <summary>
	/// Reference search through the renderer's bones; returns -1 when trBone is not among them.
	/// </summary>
	public int GetBoneIdx(Transform trBone)
	{
		for(int i=0; i<smr.bones.Length; ++i)
		{
			if(trBone == smr.bones[i])
			{
				return i;
			}
		}
		return -1;
	}
	//------------------------------------------------------------------------
	void LateUpdate()
	{
		// Edit input runs before physics in the same frame; an early return inside _update_edit
		// does not skip _update_physic.
		if(!initialized) return;
		if(edit_mode)
		{
			_update_camera();
			_update_edit();
			_update_multiline();
		}
		_update_physic();
	}
	void _update_edit()
	{
		// Left bracket moves focus toward the root, to the parent point. From a point with no
		// parent it goes to the deepest point of the previous base, wrapping from index 0 to the
		// last. With nothing focused it starts at the first point of the first base.
		if(Input.GetKeyDown(KeyCode.LeftBracket))
		{
			if(baseToEdit == null)
			{
				FocusEdit(listBase[0], listBase[0].jxChild);
			}
			else if(pointToEdit.jxParent == null)
			{
				int idx = listBase.IndexOf(baseToEdit);
				idx--;
				if(idx < 0)
				{
					idx = listBase.Count-1;
				}
				JXBase jxNew = listBase[idx];
				JXPoint point = jxNew.jxChild;
				// Follows child links down to the chain tip.
				while(point.jxChild)
				{
					point = point.jxChild;
				}
				FocusEdit(jxNew, point);
			}
			else
			{
				FocusEdit(baseToEdit, pointToEdit.jxParent);
			}
		}
		// Right bracket mirrors this: it goes to the child point, or from a tip to the first point
		// of the next base, wrapping from the last back to index 0.
		if(Input.GetKeyDown(KeyCode.RightBracket))
		{
			if(baseToEdit == null)
			{
				FocusEdit(listBase[0], listBase[0].jxChild);
			}
			else if(pointToEdit.jxChild == null)
			{
				int idx = listBase.IndexOf(baseToEdit);
				idx++;
				if(idx > listBase.Count-1)
				{
					idx = 0;
				}
				JXBase jxNew = listBase[idx];
				JXPoint point = jxNew.jxChild;
				FocusEdit(jxNew, point);
			}
			else
			{
				FocusEdit(baseToEdit, pointToEdit.jxChild);
			}
		}
	
		//-----
		if(Input.GetKeyDown(KeyCode.Tab))
		{
			// Tab shows or hides the skinned mesh; the markers stay visible.
			smr.enabled = !smr.enabled;
		}

		//=====
		if(Input.GetKeyDown(KeyCode.F12))
		{
			// F12 bakes the activated vertices into the focused point's preset weights. A missing
			// point or Rigging.None ends all of this frame's edit input here.
			if(pointToEdit == null || pointToEdit.rig_method == JXPoint.Rigging.None)
			{
				return;
			}
			pointToEdit.listPresetWeights.Clear();

			// Weight is a vertex's height above the base plane divided by the point's local z. The
			// plane passes through the base position with the base's forward axis as normal. E.g.
			// with tall 0.2, a vertex 0.1 above it gets 0.5 for Linear, or sin(0.5·π/2) ≈ 0.707
			// for Deeper. Heights below 0 clamp to 0 and heights above tall clamp to 1.
			float tall = pointToEdit.transform.localPosition.z;
			Vector3 grndNormal = baseToEdit.transform.rotation * Vector3.forward;
			Vector3 grndOrigin = baseToEdit.transform.position;
			bool multi = Input.GetKey(KeyCode.LeftShift);

			foreach(int idxVer in listActivated)
			{
				JXPoint.PresetWeight obj;
				obj = new JXPoint.PresetWeight();
				Vector3 verPoint = verticesOrigin[idxVer];
				Vector3 vizPoint = transform.localToWorldMatrix.MultiplyPoint(verPoint);
				float verDist = Vector3.Dot(grndNormal, vizPoint - grndOrigin);

				float w = Mathf.Clamp(verDist / tall, 0,1);
				if(pointToEdit.rig_method == JXPoint.Rigging.Deeper)
				{
					w = Mathf.Sin(w * Mathf.PI * 0.5f);
				}

				obj.idx = idxVer;
				obj.weight = w;
				Debug.Log("Final Weight = "+w);

				// With LeftShift held, each marker is recolored on a red-to-green ramp by weight,
				// and below it the markers are kept rather than destroyed.
				if(multi)
				{
					string name = "Vertex_"+idxVer.ToString("00000");
					GameObject obj1 = GameObject.Find(name);
					if(obj1)
					{
						obj1.renderer.material.SetColor("_SolidColor", new Color(1,0,0)*(1-w) + new Color(0,1,0)*w);
					}
				}

				pointToEdit.listPresetWeights.Add(obj);
			}
			// Registers this point's bone on first use and writes the weights into meshNew.
			pointToEdit.SetupWeights();

			//-----
			if(!Input.GetKey(KeyCode.LeftShift))
			{
				foreach(GameObject obj in listEditObj)
				{
					Destroy(obj);
				}
				listEditObj.Clear();
			}
			// All vertex lists are emptied, so Return must spawn markers again before the next
			// selection.
			listValide.Clear();
			listInvalide.Clear();
			listActivated.Clear();
			listClip.Clear();
		}
		
		// Everything below needs a focused base, which the bracket keys provide.
		if(baseToEdit == null)
		{
			return;
		}
		
		//-----
		if(Input.GetKeyDown(KeyCode.Return))
		{
			// Spawns a marker for every vertex on or above the focused base's plane.
			collect_vertex();
		}

		//=====
		if(Input.GetMouseButtonDown(0))
		{
			// The drag start is stored on press. A rectangle appears only after the cursor moves
			// more than 16 pixels, so short clicks reach JXVertex instead.
			multiStart = Input.mousePosition;
		}
		if(Input.GetMouseButton(0))
		{
			multiEnd = Input.mousePosition;

			if(objMulti == null)
			{
				Vector2 dist = new Vector2(multiStart.x - multiEnd.x, multiStart.y - multiEnd.y);

				if(dist.magnitude > 16.0f)
				{
					// Translucent object parented to the camera; _update_multiline positions and
					// sizes it each frame while it exists.
					objMulti = new GameObject();
					objMulti.name = "MultiSelect";
					objMulti.transform.parent = trCamera;
					objMulti.transform.localRotation = Quaternion.identity;
					objMulti.transform.localScale = Vector3.one;
					
					MeshSys.Plane obj = objMulti.AddComponent<MeshSys.Plane>();
					obj.useXY = true;
					obj.name_color = string.Empty;
					objMulti.AddComponent<MeshFilter>();
					objMulti.AddComponent<MeshRenderer>();
					objMulti.renderer.material = new Material(Shader.Find("Particles/Alpha Blended"));
					objMulti.renderer.material.SetColor("_TintColor", new Color(0,0,0,0.1f));

					// Starting a drag without LeftShift drops the previous selection.
					if(!Input.GetKey(KeyCode.LeftShift))
					{
						foreach(int idxVer in selectedVer)
						{
							_set_point_color(false, idxVer);
						}
						selectedVer.Clear();
					}
				}
			}
		}
		// On release, the rectangle's vertices are added to the selection, skipping ones already
		// in it, and the rectangle is destroyed.
		if(Input.GetMouseButtonUp(0))
		{
			if(objMulti != null)
			{
				if(!Input.GetKey(KeyCode.LeftShift))
				{
					foreach(int idxVer in selectedVer)
					{
						_set_point_color(false, idxVer);
					}
					selectedVer.Clear();
				}
				List<int> tempSel = new List<int>();
				foreach(int idx in listClip)
				{
					if(selectedVer.Contains(idx))
					{
					}
					else
					{
						tempSel.Add(idx);
					}
				}
				foreach(int idx in tempSel)
				{
					selectedVer.Add(idx);
					_set_point_color(true, idx);
				}
				Destroy(objMulti);
				objMulti = null;
			}
		}
		
		// The keys below act only on a non-empty selection.
		if(selectedVer.Count == 0)
		{
			return;
		}
		

		// Space toggles by majority. If fewer than half of the selected vertices are activated,
		// all become activated; otherwise all are deactivated. E.g. 1 of 4 activated gives 1 < 2,
		// so the other 3 are added; 2 of 4 gives 2 < 2 false, so both are removed.
		if(Input.GetKeyDown(KeyCode.Space))
		{
			float cnt = 0;
			foreach(int idxVer in selectedVer)
			{
				if(listActivated.Contains(idxVer))
				{
					cnt++;
				}
			}

			bool bAdd = cnt < (float)selectedVer.Count * 0.5f;
			foreach(int idxVer in selectedVer)
			{
				if(bAdd)
				{
					if(!listActivated.Contains(idxVer))
					{
						listActivated.Add(idxVer);
						_set_point_color(true, idxVer);
					}
				}
				else
				{
					if(listActivated.Contains(idxVer))
					{
						listActivated.Remove(idxVer);
						_set_point_color(true, idxVer);
					}
				}
			}
		}
		// Delete removes the selected markers only when none of them is activated; markers that
		// can't be found by name are skipped.
		if(Input.GetKeyDown(KeyCode.Delete))
		{
			bool act = false;
			foreach(int idxVer in selectedVer)
			{
				if(listActivated.Contains(idxVer))
				{
					act = true;
					break;
				}
			}
			if(act == false)
			{
				foreach(int idxVer in selectedVer)
				{
					string name = "Vertex_"+idxVer.ToString("00000");
					GameObject objPoint = GameObject.Find(name);
					if(objPoint == null)
					{
						continue;
					}
					listEditObj.Remove(objPoint);
					Destroy(objPoint);
				}
				selectedVer.Clear();
			}
		}

		//-----
		if(Input.GetKeyDown(KeyCode.KeypadPlus))
		{
			// Keypad plus grows the selection by one ring. Each vertex that shares a triangle of
			// the source mesh with a selected vertex is added once, found by scanning every
			// triangle for each selected vertex.
			List<int> listVer = new List<int>();
			int[] indices = meshOrigin.triangles;
			foreach(int idxVer in selectedVer)
			{
				int triangleCount = indices.Length / 3;
				for(int i=0; i<triangleCount; ++i)
				{
					bool bFind = false;
					for(int j=0; j<3; ++j)
					{
						if(indices[i * 3 + j] == idxVer)
						{
							bFind = true;
							break;
						}
					}
					if(bFind)
					{
						for(int j=0; j<3; ++j)
						{
							int idx = indices[i * 3 + j];
							if(selectedVer.Contains(idx))
							{
								continue;
							}
							if(listVer.Contains(idx))
							{
								continue;
							}
							listVer.Add(idx);
						}
					}
				}
			}

			foreach(int idx in listVer)
			{
				// Each neighbour is never already selected, so with forceMulti Selected always
				// adds it and never toggles it off.
				Selected(idx, true);
			}
		}
	}

	//=====
	public void Selected(int idxVer, bool forceMulti)
	{
		// Without LeftShift, LeftControl or forceMulti, the selection is replaced by idxVer alone;
		// with any of them, a click toggles idxVer in or out.
		bool bMulti = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.LeftControl) || forceMulti;
		if(!bMulti)
		{
			foreach(int idx in selectedVer)
			{
				_set_point_color(false, idx);
			}
			selectedVer.Clear();
		}

		if(bMulti && selectedVer.Contains( idxVer ))
		{
			selectedVer.Remove(idxVer);
			_set_point_color(false, idxVer);
		}
		else
		{
			selectedVer.Add(idxVer);
			_set_point_color(true, idxVer);
		}
	}
	/// <summary>
	/// Green marks activated vertices and red the rest, at full brightness when selected and half
	/// brightness otherwise; negative indices and vertices with no marker are ignored.
	/// </summary>
	void _set_point_color(bool selected, int idxVer)
	{
		if(idxVer < 0) return;

		bool bActivated = listActivated.Contains(idxVer);
		string name = "Vertex_"+idxVer.ToString("00000");
		GameObject objPoint = GameObject.Find(name);
		if(objPoint)
		{
			if(bActivated)
			{
				if(selected)
				{
					objPoint.renderer.material.SetColor("_SolidColor", new Color(0,1,0));
				}
				else
				{
					objPoint.renderer.material.SetColor("_SolidColor", new Color(0,0.5f,0));
				}
			}
			else
			{
				if(selected)
				{
					objPoint.renderer.material.SetColor("_SolidColor", new Color(1,0,0));
				}
				else
				{
					objPoint.renderer.material.SetColor("_SolidColor", new Color(0.5f,0,0));
				}
			}
		}
	}

	void _update_multiline()
	{
		// Runs only while a drag rectangle exists.
		if(objMulti == null)
		{
			return;
		}
		multiEnd = Input.mousePosition;

		// Both corners are unprojected 0.2 units in front of the camera. The rectangle's center
		// and x/y size in camera space come from those two points, and its depth scale is fixed at
		// 20.
		multiStart.z = 0.2f;
		multiEnd.z = 0.2f;
		
		Vector3 wsStart = trCamera.camera.ScreenToWorldPoint(multiStart);
		Vector3 wsEnd = trCamera.camera.ScreenToWorldPoint(multiEnd);
		
		Vector3 lsStart = trCamera.InverseTransformPoint(wsStart);
		Vector3 lsEnd = trCamera.InverseTransformPoint(wsEnd);
		Vector3 lsSize = lsStart - lsEnd;
		
		objMulti.transform.localPosition = (lsStart + lsEnd) * 0.5f;
		objMulti.transform.localScale = new Vector3(Mathf.Abs(lsSize.x), Mathf.Abs(lsSize.y), 20);
		
		// Vertices highlighted by last frame's rectangle lose their highlight unless they are
		// selected, and then the test is redone.
		foreach(int idx in listClip)
		{
			if(selectedVer.Contains(idx))
			{
			}
			else
			{
				_set_point_color(false, idx);
			}
		}
		listClip.Clear();
		
		//-----
		float xMin = Mathf.Min(multiStart.x, multiEnd.x);
		float xMax = Mathf.Max(multiStart.x, multiEnd.x);
		float yMin = Mathf.Min(multiStart.y, multiEnd.y);
		float yMax = Mathf.Max(multiStart.y, multiEnd.y);
		
		foreach(int idx in listValide)
		{
			string name = "Vertex_"+idx.ToString("00000");
			GameObject objPoint = GameObject.Find(name);
			if(objPoint == null)
			{
				continue;
			}
			Vector3 sp = trCamera.camera.WorldToScreenPoint(objPoint.transform.position);
			// Each marker's center is tested in screen pixels against the box spanned by the two
			// mouse positions, edges included.
			if(sp.x < xMin || sp.x > xMax || sp.y < yMin || sp.y > yMax)
			{
				continue;
			}
			
			listClip.Add(idx);
			_set_point_color(true, idx);
		}
	}

	//=====
	void collect_vertex()
	{
		// Each vertex is pushed 0.01 along its normal and kept only if that point lies on or above
		// the base plane.
		Vector3 grndNormal = baseToEdit.transform.rotation * Vector3.forward;
		Vector3 grndOrigin = baseToEdit.transform.position;

		Vector3[] normals = meshOrigin.normals;
		for(int i=0; i<verticesOrigin.Length; ++i)
		{
			Vector3 verPoint = verticesOrigin[i];
			Vector3 verNormal = normals[i];
			verPoint += verNormal * 0.01f;

			Vector3 vizPoint = transform.localToWorldMatrix.MultiplyPoint(verPoint);
			float verDist = Vector3.Dot(grndNormal, vizPoint - grndOrigin);
			if(verDist < 0)
			{
				continue;
			}

			//-----
			GameObject objPoint = GameObject.CreatePrimitive(PrimitiveType.Cube);
			// Five-digit vertex index in the name; every marker lookup rebuilds this name to find
			// the cube.
			objPoint.name = "Vertex_"+i.ToString("00000");
			objPoint.transform.parent = transform;
			objPoint.transform.localPosition = verPoint;
			objPoint.transform.localScale = new Vector3(0.01f, 0.01f, 0.02f);
			objPoint.transform.localRotation = Quaternion.FromToRotation(Vector3.forward, verNormal);
			objPoint.renderer.material = new Material(Shader.Find("JCR/Solid"));
			objPoint.renderer.material.SetColor("_SolidColor", new Color(0.5f, 0,0));
			listEditObj.Add(objPoint);

			// JXVertex sends clicks on this cube back to Selected with the vertex index.
			JXVertex obj = objPoint.AddComponent<JXVertex>();
			obj.vertex = i;
			obj.editor = this;
			listValide.Add(i);
		}
	}

	//------------------------------------------------------------------------
	void _update_camera()
	{
		//-----
		float deltaDist = Input.GetAxis("Mouse ScrollWheel");
		// The scroll wheel changes orbit distance, clamped between 0.5 and 3.
		if(deltaDist != 0)
		{
			distCam = Mathf.Clamp(distCam - deltaDist*2, 0.5f, 3);
		}

		//-----
		if(Input.GetMouseButtonDown(1))
		{
			lastMouse = Input.mousePosition;
		}
		// Right drag orbits: one degree of yaw per horizontal pixel, and pitch clamped to ±89 so
		// LookAt never points straight up or down.
		if(Input.GetMouseButton(1))
		{
			Vector3 deltaMouse = Input.mousePosition - lastMouse;
			lastMouse = Input.mousePosition;
			angleY += deltaMouse.x;
			angleX = Mathf.Clamp(angleX - deltaMouse.y, -89, 89);
		}

		//-----
		if(Input.GetMouseButtonDown(2))
		{
			lastMouse = Input.mousePosition;
		}
		// Middle drag moves the target down or up by 0.01 units per pixel.
		if(Input.GetMouseButton(2))
		{
			Vector3 deltaMouse = Input.mousePosition - lastMouse;
			lastMouse = Input.mousePosition;
			targetCam.y -= deltaMouse.y * 0.01f;
		}

		//-----
		Quaternion qX = Quaternion.AngleAxis(angleY, Vector3.up);
		Quaternion qY = Quaternion.AngleAxis(angleX, Vector3.right);
		Quaternion qR = qX*qY;
		// The camera sits distCam away from the target along the rotated back vector; e.g. zero
		// angles and distCam 2 give targetCam + (0, 0, -2).
		Vector3 dirCam = qR*Vector3.back;
		trCamera.localPosition = targetCam + dirCam.normalized * distCam;
		trCamera.LookAt(targetCam, Vector3.up);
	}
	//------------------------------------------------------------------------
	void _update_physic()
	{
		//-----
		foreach(JXBase jxBase in listBase)
		{
			jxBase.UpdatePhysic();
		}
	}

	//------------------------------------------------------------------------
	void FocusEdit(JXBase baseTo, JXPoint pointTo)
	{
		// Edit gizmos move to the new base and point, removed from the old before being added to
		// the new. A new base also moves the camera target to it.
		if(baseToEdit != baseTo)
		{
			if(baseToEdit)
			{
				baseToEdit.EndEdit();
			}
			baseToEdit = baseTo;
			baseToEdit.StartEdit();
			targetCam = baseToEdit.transform.position;
		}
		if(pointToEdit != pointTo)
		{
			if(pointToEdit)
			{
				pointToEdit.EndEdit();
			}
			pointToEdit = pointTo;
			pointToEdit.StartEdit();
		}
	}
}
