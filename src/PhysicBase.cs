/*
 * Drives a soft-body bulge on a skinned mesh. Each component finds its bone and base transform,
 * registers with the PhysicWithMesh on the base's "mesh" child, and every frame writes simulated
 * positions into that mesh's vertex array. Update does nothing until Load has succeeded, then
 * calls the physics, vertex and line steps in that order. Subclasses supply the shape through
 * GetLocalPos for the preview line and GetLocalPosForVertex for mesh vertices. They extend Load
 * and Save by reading or writing their own fields after the base record, through the shared br
 * reader.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PhysicBase : MonoBehaviour {
    protected LineRenderer line = null;
    [HideInInspector]
    public Transform trLinkedBone = null;
    [HideInInspector]
    public Transform trBase = null;
    [HideInInspector]
    public PhysicWithMesh physic_mesh = null;
    private TextAsset taLoaded = null;
    /// <summary>
    /// Reader over the loaded resource bytes. It is left positioned just after the base fields, so
    /// an overriding Load can go on reading its own fields from it.
    /// </summary>
    protected BinaryReader br = null;
    /// <summary>
    /// Format number that Load reads first and Save writes back unchanged.
    /// </summary>
    protected int version = 0;

    private bool edit_mode = false;
    private bool load_complete = false;

    // property
    public float gravity = 0.005f;
    public string preset = string.Empty;
    public string save_tail = string.Empty;

    /// <summary>
    /// One mesh vertex driven by the shape. idx indexes physic_mesh.vertices, h and v are the
    /// horizontal and vertical rates passed to GetLocalPosForVertex, and local is an offset added
    /// to that result.
    /// </summary>
    public struct DynamicVertex {
        public int idx;
        public float h;
        public float v;
        public Vector3 local;
    }

    [HideInInspector]
    public int idxBone = -1;
    [HideInInspector]
    public List<DynamicVertex> listDynamicVertex = new List<DynamicVertex>();

    private void Start() {
        line = GetComponent<LineRenderer>();
        if (line) {
            line.SetWidth(0.003f, 0.003f);
            line.enabled = true;
        }
        // The component sits two levels below the bone it follows. The loop climbs from that bone
        // to the first ancestor named "core", and trBase becomes core's parent. If no ancestor is
        // named "core", the object destroys itself and Start stops.
        trLinkedBone = transform.parent.parent;
        Transform trBody = trLinkedBone;
        while (true) {
            if (trBody == null) {
                Destroy(gameObject);
                return;
            }
            if (trBody.name == "core") {
                break;
            }
            trBody = trBody.parent;
        }
        // trBase must be set before _save_recover runs, because subclasses record the offset from
        // trBase.position there.
        trBase = trBody.parent;

        // save / store initial value
        _save_recover();

        // common mesh
        trBody = trBase.FindChild("mesh");
        // Every component under the same base shares one PhysicWithMesh, which is added on first
        // use; Init is called by every component's Start. If the bone is not skinned, idxBone
        // stays -1.
        physic_mesh = trBody.GetComponent<PhysicWithMesh>();
        if (physic_mesh == null) {
            physic_mesh = trBody.gameObject.AddComponent<PhysicWithMesh>();
        }
        physic_mesh.Init();
        physic_mesh.listPhysics.Add(this);
        idxBone = physic_mesh.GetBoneIdx(trLinkedBone);
        if (idxBone == -1) { // not found skinning bone
            Debug.LogError("Can not found bone '" + trLinkedBone + "'");
        }

        // With no preset, a resource name is built and Load is not called, so Update keeps
        // skipping. The name is the lowercased base name with the first matching colour suffix cut
        // from its end, then save_tail, then this object's lowercased name. For example, base
        // "Girl_Red", tail "a" and object "Chest" give "girl" + "_a" + "_chest".
        if (preset.Length == 0) {
            physic_mesh.fadein = true;
            // make preset
            preset = trBase.name.ToLower();
            string[] color_name = { "_red", "_blue", "_green", "_white", "_black" };
            foreach (string cn in color_name) {
                if (preset.Contains(cn)) {
                    preset = preset.Substring(0, preset.Length - cn.Length);
                    break;
                }
            }
            preset += "_" + save_tail;

            string name_lower = gameObject.name.ToLower();
            int idxPhysic = name_lower.IndexOf("<physic>");
            if (idxPhysic == 0) {
                string after = name_lower.Substring(8, name_lower.Length - 8);
            }
            preset += "_" + name_lower;
        } else {
            Load();
        }
    }

    /// <summary>
    /// Order matters: _update_vertex reads the shape state that _update_physic has just computed
    /// for this frame.
    /// </summary>
    private void Update() {
        if (!physic_mesh.enabled) {
            return;
        }
        if (!load_complete && !edit_mode) {
            return;
        }
        _update_physic();
        _update_vertex();
        _update_line();
    }

    protected virtual void _update_physic() {
    }

    // update preview line
    protected virtual void _update_line() {
    }

    // save / store initial value
    protected virtual void _save_recover() {
    }

    // get calculated local position
    public virtual Vector3 GetLocalPos(float rateH, float rateV) {
        return Vector3.zero;
    }

    public virtual Vector3 GetLocalPosForVertex(float rateH, float rateV) {
        return Vector3.zero;
    }

    // update dynamic verticies
    private void _update_vertex() {
        // When both the current and the previous density are zero, the dynamic vertices are left
        // untouched. Otherwise the shared mesh is flagged as moved.
        if (physic_mesh.density == 0f && physic_mesh.last_density == 0f) {
            return;
        }
        
        // update vertices
        physic_mesh.moved = true;
        foreach (DynamicVertex dv in this.listDynamicVertex) {
            physic_mesh.vertices[dv.idx] = GetLocalPosForVertex(dv.h, dv.v) + dv.local;
        }
        // blend origin
        float rateOrigin = physic_mesh.density;
        // density is the blend weight of the simulated shape against verticesOrigin. At 0.25 a
        // vertex ends at 0.25 of the simulated position plus 0.75 of its original one; at 1 or
        // above the blend is skipped.
        if (rateOrigin < 1f) {
            float rateNow = 1f - rateOrigin;
            foreach (DynamicVertex dv in this.listDynamicVertex) {
                physic_mesh.vertices[dv.idx] = (physic_mesh.vertices[dv.idx] * rateOrigin) + (physic_mesh.verticesOrigin[dv.idx] * rateNow);
            }
        }

    }

    // load physic base setting
    public virtual bool Load() {
        this.enabled = true;

        Debug.Log("Load Physic '" + preset + "'");

        // preset is a Resources path to a TextAsset. A missing asset logs and returns false,
        // leaving load_complete false; the component is enabled either way.
        taLoaded = Resources.Load(preset) as TextAsset;
        if (taLoaded == null) {
            Debug.Log("Can not load to physic '" + preset + "'");
            return false;
        }
        Stream sReader = new MemoryStream(taLoaded.bytes);
        br = new BinaryReader(sReader);
        // Record layout: int version, float gravity, int vertex count, then for each vertex an int
        // idx and the floats h, v, local x, y and z. Subclass fields follow.
        version = br.ReadInt32();
        gravity = br.ReadSingle();
        int numVertex = br.ReadInt32();
        Debug.Log("Num of Dynamic Vertex = " + numVertex);
        this.listDynamicVertex.Clear();
        // idx_min and idx_max only feed the log line below; for an empty list they stay -1.
        int idx_min = -1;
        int idx_max = -1;
        for (int i = 0; i < numVertex; i++) {
            DynamicVertex dv = new DynamicVertex();
            dv.idx = br.ReadInt32();
            dv.h = br.ReadSingle();
            dv.v = br.ReadSingle();
            dv.local = new Vector3(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
            this.listDynamicVertex.Add(dv);
            if (i == 0) {
                idx_min = dv.idx;
                idx_max = dv.idx;
            }
            else {
                if (idx_min > dv.idx) idx_min = dv.idx;
                if (idx_max < dv.idx) idx_max = dv.idx;
            }
        }
        Debug.Log("Min Max Vertex Idx = " + idx_min + " / " + idx_max);

        // complete loaded
        load_complete = true;

        return true;
    }

    // save physic base setting, as Load reads it
    public virtual void Save(BinaryWriter bw) {
        // Writes fields in the same order Load reads them, so overrides must append their own
        // fields after this call.
        bw.Write(version);
        bw.Write(gravity);
        bw.Write(listDynamicVertex.Count);
        foreach (DynamicVertex dv in listDynamicVertex) {
            bw.Write(dv.idx);
            bw.Write(dv.h);
            bw.Write(dv.v);
            bw.Write(dv.local.x);
            bw.Write(dv.local.y);
            bw.Write(dv.local.z);
        }
    }
}
