/*
 * Runs an in-play editor for choosing which mesh vertices a PhysicBase on the same object drives
 * dynamically. Update calls its steps in a fixed order each frame: camera orbit, vertex collection
 * on Return, click and box selection with key commands, the box overlay, then the F12 export.
 * Vertices appear as cube markers named "Vertex_" plus a five-digit index, and every method finds
 * a marker again by that name. PhysicPoint on each marker reports clicks back through Selected.
 * The int lists are shared state: listValide holds markers that can be picked, listActivated the
 * vertices marked dynamic, listClip those inside the current box, and selectedVer the selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhysicEditor : MonoBehaviour {

	PhysicBase physic;
	Transform trCamera;
	float angleY;
	float angleX;
	GameObject objMulti;
	Vector3 multiStart;
	Vector3 multiEnd;

	/// <summary>
	/// listLinkedBone is filled from bone weights and keeps only vertices not claimed by another
	/// PhysicBase on the mesh; the claimed ones go to listInvalide.
	/// </summary>
	List<int> listLinkedBone = new List<int>();
	List<int> listInvalide = new List<int>();
	List<int> listValide = new List<int>();
	List<int> listActivated = new List<int>();
	List<int> listClip = new List<int>();

	// Use this for initialization
	void Start () {
		// With no PhysicBase there is nothing to edit, so the component removes itself; the return
		// also leaves trCamera unset.
		physic = GetComponent<PhysicBase>();
		if (physic == null){
			Destroy(this);
			return;
		}
		// Needs a scene object named exactly "Camera"; if Find returns null, reading .transform
		// throws.
		trCamera = GameObject.Find("Camera").transform;
	}

	Vector3 lastMouse = Vector3.zero;
	/// <summary>
	/// Orbit pivot the camera looks at; only its y changes, through middle-drag.
	/// </summary>
	Vector3 targetCam = new Vector3(0f, 0.7f, 0f);
	float distCam = 2f;

	// Update is called once per frame
	void Update () {
		_update_camera();
		_update_collect();
		_update_edit();
		_update_multiline();
		_update_finalize();
	}

	List<int> selectedVer = new List<int>();
	public void Selected(int idxVer, bool forceMulti){
		// Shift, Ctrl or forceMulti add to the selection instead of replacing it.
		bool multi = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.LeftControl) || forceMulti;
		// deselect all
		if (!multi){
			foreach(int idx in selectedVer){
				_set_point_color(false, idx);
			}
			selectedVer.Clear();
		}

		// toggle this one
		if (multi && selectedVer.Contains(idxVer)){
			selectedVer.Remove(idxVer);
			_set_point_color(false, idxVer);
		}else{
			selectedVer.Add(idxVer);
			_set_point_color(true, idxVer);
		}
	}

	/// <summary>
	/// Colors a marker by two flags: green if the vertex is in listActivated, red if not; full
	/// intensity when selected, half when not. Negative indices and missing markers are ignored.
	/// </summary>
	void _set_point_color(bool selected, int idxVer){
		if (idxVer < 0){
			return;
		}
		bool valide = listActivated.Contains(idxVer);
		// For example, 42 becomes "Vertex_00042", matching the names given in _update_collect.
		string name = "Vertex_" + idxVer.ToString("00000");
		GameObject objPt = GameObject.Find(name);

		if (objPt){
			if (valide){
				if (selected){
					objPt.renderer.material.SetColor("_SolidColor", new Color(0f, 1f, 0f));	
				}else{
					objPt.renderer.material.SetColor("_SolidColor", new Color(0f, 0.5f, 0f));	
				}
			}else{
				if (selected){
					objPt.renderer.material.SetColor("_SolidColor", new Color(1f, 0f, 0f));	
				}else{
					objPt.renderer.material.SetColor("_SolidColor", new Color(0.5f, 0f, 0f));	
				}
			}
		}
	}

	void _update_multiline(){
		if (objMulti == null){
			return;
		}
		multiEnd = Input.mousePosition;

		// Both corners are unprojected at depth 0.2 in front of the camera and brought into
		// camera-local space, where the camera-parented plane is centered between them and scaled
		// to their x/y span.
		multiStart.z = 0.2f;
		multiEnd.z = 0.2f;
		Vector3 posWorldStart = trCamera.camera.ScreenToWorldPoint(multiStart);
		Vector3 posWorldEnd = trCamera.camera.ScreenToWorldPoint(multiEnd);

		Vector3 localStart = trCamera.InverseTransformPoint(posWorldStart);
		Vector3 localEnd = trCamera.InverseTransformPoint(posWorldEnd);

		Vector3 sized = localStart-localEnd;

		objMulti.transform.localPosition = (localStart+localEnd) * 0.5f;
		objMulti.transform.localScale = new Vector3(Mathf.Abs(sized.x), Mathf.Abs(sized.y), 20f);

		// Markers lit by the previous frame's box lose the highlight unless they are really
		// selected, so shrinking the box unlights them.
		foreach(int id in listClip){
			if (selectedVer.Contains(id)){
				continue;
			}
			_set_point_color(false, id);
		}
		listClip.Clear();

		// The hit test runs in screen pixels against the mouse corners, not against the drawn
		// plane, and only markers in listValide are tested.
		float minX = Mathf.Min(multiStart.x, multiEnd.x);
		float maxX = Mathf.Max(multiStart.x, multiEnd.x);
		float minY = Mathf.Min(multiStart.y, multiEnd.y);
		float maxY = Mathf.Max(multiStart.y, multiEnd.y);

		foreach(int id in listValide){
			string name = "Vertex_" + id.ToString("00000");
			GameObject objPt = GameObject.Find(name);
			if (objPt == null){
				continue;
			}
			Vector3 posScreen = trCamera.camera.WorldToScreenPoint(objPt.transform.position);
			if (posScreen.x < minX || posScreen.x > maxX || posScreen.y < minY || posScreen.y > maxY){
				continue;
			}
			listClip.Add(id);
			_set_point_color(true, id);
		}
	}

	void _update_edit(){
		// start multi ?
		if (Input.GetMouseButtonDown(0)){
			multiStart = Input.mousePosition;
		}

		if (Input.GetMouseButton(0)){
			multiEnd = Input.mousePosition;
			if (objMulti == null){
				Vector2 diff = new Vector2(multiStart.x - multiEnd.x, multiStart.y - multiEnd.y);
				// A drag of more than 16 pixels starts box selection: start (100,100) with the
				// mouse at (110,115) gives about 18.0, so the box appears.
				if (diff.magnitude > 16f){
					objMulti = new GameObject();
					objMulti.name = "MultiSelect";
					// Parented to the camera with identity rotation so _update_multiline can place
					// it in camera-local coordinates.
					objMulti.transform.parent = trCamera;
					objMulti.transform.localRotation = Quaternion.identity;
					objMulti.transform.localScale = Vector3.one;

					MeshSys.Plane plane = objMulti.AddComponent<MeshSys.Plane>();
					plane.useXY = true;
					plane.name_color = string.Empty;
					objMulti.AddComponent<MeshFilter>();
					objMulti.AddComponent<MeshRenderer>();
					objMulti.renderer.material = new Material(Shader.Find("Particles/Alpha Blended"));
					objMulti.renderer.material.SetColor("_TintColor", new Color(0f, 0f, 0f, 0.1f));

					// Without Shift the box replaces the selection, so the old one is cleared as
					// soon as the box appears.
					if (!Input.GetKey(KeyCode.LeftShift)) {
						foreach(int idx in selectedVer){
							_set_point_color(false, idx);
						}
						selectedVer.Clear();
					}
				}
			}
		}

		// On release, the points left in listClip by the last _update_multiline join the
		// selection. Update calls this method before _update_multiline, so the box used here is
		// the one from the previous frame.
		if (Input.GetMouseButtonUp(0) && objMulti != null){
			if (!Input.GetKey(KeyCode.LeftShift)) {
				foreach(int idx in selectedVer){
					_set_point_color(false, idx);
				}
				selectedVer.Clear();
			}
			// Filtering into a copy first keeps already-selected indices from being added twice
			// when Shift extends the selection.
			List<int> copy = new List<int>();
			foreach(int idx in listClip){
				if (selectedVer.Contains(idx)){
					continue;
				}
				copy.Add(idx);
			}
			foreach(int idx in copy){
				selectedVer.Add(idx);
				_set_point_color(true, idx);
			}

			Destroy(objMulti);
			objMulti = null;
		}

		// toggle display mesh
		if (Input.GetKeyDown(KeyCode.Tab) == true){
			physic.physic_mesh.smr.enabled = !physic.physic_mesh.smr.enabled;
		}
		// load from file
		if (Input.GetKeyDown(KeyCode.F5) == true){
			physic.Load();
		}

		// The commands below act on the selection, so they need at least one selected vertex.
		if (selectedVer.Count == 0){
			return;
		}
		// toggle enable/disable
		if (Input.GetKeyDown(KeyCode.Space) == true){
			// check how many is enable
			float total_enable = 0;
			foreach(int idx in selectedVer){
				if (listActivated.Contains(idx)){
					total_enable++;
				}
			}
			// Majority rule: if fewer than half of the selection is active, all become active,
			// otherwise all become inactive. With 3 selected and 1 active, 1 < 1.5, so all 3 turn
			// on; with 2 active, 2 ≥ 1.5, so all turn off.
			bool add_new = (total_enable < selectedVer.Count * 0.5f);
			// remove / add
			foreach(int idx in selectedVer){
				if (add_new){
					if (!listActivated.Contains(idx)){
						listActivated.Add(idx);
						_set_point_color(true, idx);
					}
				}else{
					if (listActivated.Contains(idx)){
						listActivated.Remove(idx);
						// Both branches repaint as selected, because these vertices stay in the
						// selection.
						_set_point_color(true, idx);
					}
				}
			}
		}
		// delete
		if (Input.GetKeyDown(KeyCode.Delete) == true){
			// check if it's safe to delete , the selected vertex is not instanciated
			bool found = false;
			foreach(int idx in selectedVer){
				if (listActivated.Contains(idx)){
					found = true;
					break;
				}
			}
			// Delete runs only when no selected vertex is active, and it destroys only the marker
			// objects.
			if (!found){
				foreach(int idx in selectedVer){
					string name = "Vertex_" + idx.ToString("00000");
					GameObject objPt = GameObject.Find(name);
					if (objPt == null){
						continue;
					}
					Destroy(objPt);
				}
				selectedVer.Clear();
			}
		}
		// expand selection
		if (Input.GetKeyDown(KeyCode.KeypadPlus) == true){
			// find all triangle with selected vertex
			List<int> list = new List<int>();
			// Grows the selection by one ring: every vertex that shares a triangle with a selected
			// vertex is collected. Triangles are index triples, so the loop steps by 3.
			foreach(int idxOrigin in selectedVer){
				int count = physic.physic_mesh.meshOrigin.triangles.Length;
				for (int i = 0; i < count; i += 3){
					bool found = false;
					for (int j = 0; j < 3; j++){
						if (physic.physic_mesh.meshOrigin.triangles[i+j] == idxOrigin){
							found = true;
							break;
						}
					}
					if (!found){
						continue;
					}
					for (int j = 0; j < 3; j++){
						int idx = physic.physic_mesh.meshOrigin.triangles[i+j];
						// exclude selected / done
						if (selectedVer.Contains(idx)){
							continue;
						}
						if (list.Contains(idx)){
							continue;
						}
						list.Add(idx);
					}
				}
			}
			// forceMulti makes Selected append; these indices were excluded from selectedVer, so
			// none is toggled off.
			foreach(int idx in list){
				Selected(idx, true);
			}
		}
	}

	void _update_camera(){
		float wheel = Input.GetAxis("Mouse ScrollWheel");
		if (wheel != 0f){
			// Scrolling forward moves the camera closer; the distance stays in [0.5, 3].
			distCam = Mathf.Clamp(distCam - wheel * 2f, 0.5f, 3f);
		}

		if (Input.GetMouseButtonDown(1)) {
			lastMouse = Input.mousePosition;
		}
		if (Input.GetMouseButton(1)){
			Vector3 diff = Input.mousePosition - lastMouse;
			lastMouse = Input.mousePosition;
			angleY += diff.x;
			// Pitch stays within ±89 degrees, so the view never reaches straight up or down, where
			// LookAt with Vector3.up would flip.
			angleX = Mathf.Clamp(angleX - diff.y, -89f, 89f);
		}
		if (Input.GetMouseButtonDown(2)) {
			lastMouse = Input.mousePosition;
		}
		if (Input.GetMouseButton(2)){
			Vector3 diff = Input.mousePosition - lastMouse;
			lastMouse = Input.mousePosition;
			targetCam.y -= diff.y * 0.01f;
		}
		// Rotates Vector3.back by yaw, then pitch; with both angles 0 and distCam 2, the camera
		// sits at (0, 0.7, -2) looking at the pivot.
		Vector3 pos = Quaternion.AngleAxis(angleY, Vector3.up) * Quaternion.AngleAxis(angleX, Vector3.right) * Vector3.back;
		trCamera.localPosition = targetCam + pos.normalized * distCam;
		trCamera.LookAt(targetCam, Vector3.up);
	}

	void _update_collect(){
		if (Input.GetKeyDown(KeyCode.Return) == true){
			Debug.Log("Start search " + physic.physic_mesh.meshOrigin.vertexCount.ToString() + " of vertices");

			// Shift+Return takes vertices whose first or second bone is physic.idxBone at any
			// weight; plain Return needs the first bone to match with weight0 above 0.5.
			bool explode = Input.GetKey(KeyCode.LeftShift);

			// The bone scan runs only while the list is empty; later Return presses reuse it.
			if (listLinkedBone.Count == 0){
				for (int i = 0; i < physic.physic_mesh.meshOrigin.vertexCount; i++){
					if (explode){
						if (physic.physic_mesh.meshOrigin.boneWeights[i].boneIndex0 == physic.idxBone ||
						    physic.physic_mesh.meshOrigin.boneWeights[i].boneIndex1 == physic.idxBone){
							listLinkedBone.Add(i);
						}
					}else{
						if (physic.physic_mesh.meshOrigin.boneWeights[i].boneIndex0 == physic.idxBone &&
						    physic.physic_mesh.meshOrigin.boneWeights[i].weight0 > 0.5f){
							listLinkedBone.Add(i);
						}
					}
				}
				Debug.Log("Found " + listLinkedBone.Count.ToString() + " linked '" + physic.trLinkedBone.name + "' of vertices");
			}

			// Vertices already driven by another PhysicBase on the same mesh move to listInvalide,
			// so they are not offered here.
			foreach(PhysicBase other in physic.physic_mesh.listPhysics){
				if (other == physic){
					continue;
				}
				foreach(PhysicBase.DynamicVertex dv in other.listDynamicVertex){
					if (listLinkedBone.Contains(dv.idx)){
						listInvalide.Add(dv.idx);
						listLinkedBone.Remove(dv.idx);
					}
				}
			}

			listActivated.Clear();
			foreach(PhysicBase.DynamicVertex dv in physic.listDynamicVertex){
				listActivated.Add(dv.idx);
			}
			// With no stored dynamic vertices, every collected vertex starts active.
			bool all = listActivated.Count == 0;

			foreach(int idx in listLinkedBone){
				// Mesh-local vertex and normal are only rotated by qLocal2World; the 0.01 push
				// along the normal lifts the cube off the surface.
				Vector3 pos = physic.physic_mesh.qLocal2World * physic.physic_mesh.meshOrigin.vertices[idx];
				Vector3 normal = physic.physic_mesh.qLocal2World * physic.physic_mesh.meshOrigin.normals[idx];

				pos += normal * 0.01f;

				GameObject objPt = GameObject.CreatePrimitive(PrimitiveType.Cube);
				objPt.name = "Vertex_" + idx.ToString("00000");
				objPt.transform.position = pos;
				objPt.transform.localScale = new Vector3(0.01f, 0.01f, 0.02f);
				// Turns the cube's long z axis to point along the normal.
				objPt.transform.localRotation = Quaternion.FromToRotation(Vector3.forward, normal);

				objPt.renderer.material = new Material(Shader.Find("DRARALIO/Solid"));
				if (all || listActivated.Contains(idx)){
					objPt.renderer.material.SetColor("_SolidColor", new Color(0f, 0.5f, 0f));	
				}else{
					objPt.renderer.material.SetColor("_SolidColor", new Color(0.5f, 0f, 0f));	
				}

				PhysicPoint physicPoint = objPt.AddComponent<PhysicPoint>();
				physicPoint.vertex = idx;
				physicPoint.editor = this;

				listValide.Add(idx);
				if (all){
					listActivated.Add(idx);
				}
			}
			// Claimed vertices get purple markers with colliders off, so they cannot be clicked or
			// selected.
			foreach(int idx in listInvalide){
				Vector3 pos = physic.physic_mesh.qLocal2World * physic.physic_mesh.meshOrigin.vertices[idx];

				GameObject objPt = GameObject.CreatePrimitive(PrimitiveType.Cube);
				objPt.name = "Vertex_" + idx.ToString("00000");
				objPt.transform.position = pos;
				objPt.transform.localScale = Vector3.one * 0.01f;

				objPt.renderer.material = new Material(Shader.Find("DRARALIO/Solid"));
				objPt.renderer.material.SetColor("_SolidColor", new Color(0.5f, 0f, 0.5f));	
				objPt.collider.enabled = false;
			}

			Debug.Log("Found " + listValide.Count.ToString() + " inner");
		}
	}

	// F12: the points on the dynamic list become the physic's dynamic vertices, saved to its preset (as Load reads it).
	void _update_finalize(){
		if (!Input.GetKeyDown(KeyCode.F12)){
			return;
		}
		physic.listDynamicVertex.Clear();
		foreach(int idx in listActivated){
			_build_dynamic(idx);
		}
		string path = Application.dataPath + "/Resources/" + physic.preset + ".bytes";
		// Creates any missing folders of the preset path before writing the file.
		System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
		using (System.IO.BinaryWriter bw = new System.IO.BinaryWriter(System.IO.File.Create(path))){
			physic.Save(bw);
		}
		Debug.Log("Saved " + physic.listDynamicVertex.Count.ToString() + " dynamic vertices to '" + path + "'");
	}

	// h [-1 .. 1] v[-1 .. 1]
	void _build_dynamic(int idx){
		// Searches the PhysicBase surface for the (h, v) nearest this vertex: first h with v = 0,
		// then v with that h fixed. Each of 10 steps compares the points at one and three quarters
		// of the interval and keeps the half nearer the target. From [-1, 1], the first step tests
		// -0.5 and 0.5; if -0.5 is closer, it keeps [-1, 0]. After 10 halvings the interval is
		// 2/1024 wide, and its middle is used.
		Vector3 targetPos = physic.physic_mesh.meshOrigin.vertices[idx];

		float startH = -1f;
		float endH = 1f;
		for (int i = 0; i < 10; i++){
			float rangeH = endH - startH;
			float midH1 = startH + rangeH * 0.25f;
			float midH2 = startH + rangeH * 0.75f;
			float distFromMid1 = Vector3.Distance(physic.GetLocalPosForVertex(midH1, 0f), targetPos);
			float distFromMid2 = Vector3.Distance(physic.GetLocalPosForVertex(midH2, 0f), targetPos);
			if (distFromMid1 < distFromMid2){
				endH = startH + rangeH * 0.5f;
			}else{
				startH = startH + rangeH * 0.5f;
			}
		}
		float H = (startH + endH) * 0.5f;

		float startV = -1f;
		float endV = 1f;
		for (int i = 0; i < 10; i++){
			float rangeV = endV - startV;
			float midV1 = startV + rangeV * 0.25f;
			float midV2 = startV + rangeV * 0.75f;
			float distFromMid1 = Vector3.Distance(physic.GetLocalPosForVertex(H, midV1), targetPos);
			float distFromMid2 = Vector3.Distance(physic.GetLocalPosForVertex(H, midV2), targetPos);
			if (distFromMid1 < distFromMid2){
				endV = startV + rangeV * 0.5f;
			}else{
				startV = startV + rangeV * 0.5f;
			}
		}
		float V = (startV + endV) * 0.5f;

		Vector3 nearPos = physic.GetLocalPosForVertex(H, V);
		PhysicBase.DynamicVertex dv = new PhysicBase.DynamicVertex();
		dv.idx = idx;
		dv.h = H;
		dv.v = V;
		// Stores the remainder, so that nearPos + local gives back the original vertex position.
		dv.local = targetPos - nearPos;
		physic.listDynamicVertex.Add(dv);
	}
}
