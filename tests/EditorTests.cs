using UnityEngine;
using Xunit;

// The studio's editing tools on objects built as a scene would hold them, driven by keys and clicks.
[Collection("Editors")]
public class EditorTests
{
    // PhysicEditor on a cape's cloak: Return shows the bone's vertices as points, a click selects one,
    // Space takes it off the dynamic list, Delete then removes it.
    [Fact]
    public void PhysicEditorCollectsSelectsAndDropsAPoint()
    {
        // Clears the one shared player, so no objects, time or keys carry over from another test.
        Player.Reset();
        Camera cam = new GameObject("Camera").AddComponent<Camera>();
        Transform trBase = new GameObject("cape").transform;
        Transform trBone = Child(Child(trBase, "core"), "bone");
        GameObject goCloak = Child(Child(trBone, "holder"), "cloak").gameObject;
        // Vertices 0 and 1 hang on bone index 0 (trBone) and vertex 2 on index 1 (trBase). Only
        // the first two get points, which is why there is no Vertex_00002.
        Sheet(trBase, new Transform[] { trBone, trBase }).sharedMesh.boneWeights = new BoneWeight[] { new BoneWeight { weight0 = 1f }, new BoneWeight { weight0 = 1f }, new BoneWeight { boneIndex0 = 1, weight0 = 1f } };
        goCloak.AddComponent<PhysicCloak>();
        goCloak.AddComponent<PhysicEditor>();
        // One frame so the components start before any key arrives.
        Player.Step();

        Press(KeyCode.Return);
        GameObject pt = GameObject.Find("Vertex_00001");
        Assert.NotNull(GameObject.Find("Vertex_00000"));
        Assert.Null(GameObject.Find("Vertex_00002"));
        // Dark green means the point is listed but not selected. Bright green means selected, and
        // red means taken off the dynamic list.
        Assert.Equal(new Color(0f, 0.5f, 0f), pt.renderer.material.GetColor("_SolidColor"));

        Click(cam, pt);
        Assert.Equal(new Color(0f, 1f, 0f), pt.renderer.material.GetColor("_SolidColor"));
        Press(KeyCode.Space);
        Assert.Equal(new Color(1f, 0f, 0f), pt.renderer.material.GetColor("_SolidColor"));
        Press(KeyCode.Delete);
        // Delete removes only the selected point; Vertex_00000 stays.
        Assert.Null(GameObject.Find("Vertex_00001"));
        Assert.NotNull(GameObject.Find("Vertex_00000"));
    }

    // JXMesh in edit mode: ']' focuses the first JXBase, Return shows the vertices above its plane, a click
    // and Space pick one, F12 skins it to the focused JXPoint by its height over the base.
    [Fact]
    public void JXMeshEditorWeightsAPickedVertexToAPoint()
    {
        Player.Reset();
        Camera cam = new GameObject("Camera").AddComponent<Camera>();
        Transform trUnit = new GameObject("unit").transform;
        Transform trBone = Child(trUnit, "bone");
        Transform trJXBase = Child(trBone, "jxbase");
        // Base at height 0.5, with its forward turned to up, so its plane is level at y 0.5.
        // Vertex 0 at y 0.4 lies below it and gets no point.
        trJXBase.position = new Vector3(0f, 0.5f, 0f);
        trJXBase.rotation = Quaternion.FromToRotation(Vector3.forward, Vector3.up);
        JXPoint point = Child(trJXBase, "point").gameObject.AddComponent<JXPoint>();
        point.rig_method = JXPoint.Rigging.Linear;
        point.lock_best_pos = true;
        // Linear rig: vertex 1 is 0.7 - 0.5 = 0.2 above the base, and 0.2 / 0.4 gives the 0.5
        // weight checked below.
        point.distBest = 0.4f;
        SkinnedMeshRenderer smr = Sheet(trUnit, new Transform[] { trBone });
        smr.sharedMesh.bindposes = new Matrix4x4[] { Matrix4x4.identity };
        // All three vertices start zeroed, on bone index 0.
        smr.sharedMesh.boneWeights = new BoneWeight[3];
        JXMesh jx = smr.gameObject.AddComponent<JXMesh>();
        jx.edit_mode = true;
        trJXBase.gameObject.AddComponent<JXBase>();
        Player.Step();

        Press(KeyCode.RightBracket);
        Assert.NotNull(point.transform.Find("EditLine(0)"));
        Press(KeyCode.Return);
        Assert.Null(GameObject.Find("Vertex_00000"));
        GameObject pt = GameObject.Find("Vertex_00001");
        Click(cam, pt);
        Press(KeyCode.Space);
        Assert.Equal(new Color(0f, 1f, 0f), pt.renderer.material.GetColor("_SolidColor"));

        Press(KeyCode.F12);
        BoneWeight bw = jx.meshNew.boneWeights[1];
        // F12 adds the point as a second bone, at index 1.
        Assert.Equal(2, jx.smr.bones.Length);
        Assert.Equal(1, bw.boneIndex1);
        Assert.Equal(0.5f, bw.weight1, 3);
        // Vertex 2 was not picked, so it gets no weight on the point.
        Assert.Equal(0f, jx.meshNew.boneWeights[2].weight1);
        Assert.Null(GameObject.Find("Vertex_00001"));
    }

    static Transform Child(Transform parent, string name)
    {
        Transform tr = new GameObject(name).transform;
        tr.parent = parent;
        return tr;
    }

    // base > mesh: three vertices facing the camera, skinned on the given bones.
    static SkinnedMeshRenderer Sheet(Transform trBase, Transform[] bones)
    {
        Mesh mesh = new Mesh();
        // Heights 0.4, 0.7 and 0.9 are what the JXBase plane test and the weight rest on.
        mesh.vertices = new Vector3[] { new Vector3(0.2f, 0.4f, 0f), new Vector3(-0.2f, 0.7f, 0f), new Vector3(0.2f, 0.9f, 0f) };
        mesh.normals = new Vector3[] { Vector3.back, Vector3.back, Vector3.back };
        mesh.triangles = new int[] { 0, 1, 2 };
        SkinnedMeshRenderer smr = Child(trBase, "mesh").gameObject.AddComponent<SkinnedMeshRenderer>();
        smr.sharedMesh = mesh;
        smr.bones = bones;
        return smr;
    }

    static void Press(KeyCode key)
    {
        Player.PressKey(key);
        // Two frames so the editor handles the key before the next check.
        Player.Run(2);
    }

    static void Click(Camera cam, GameObject obj)
    {
        // Puts the mouse over the point's screen position so the click hits it.
        Player.MousePosition = cam.WorldToScreenPoint(obj.transform.position);
        Player.PressMouse(0);
        Player.Run(2);
    }

    // PhysicEditor's F12: the points left on the dynamic list become the cloak's dynamic vertices, saved to its
    // preset, which F5 reads back, and Return then F12 on it saves it as it was.
    [Fact]
    public void PhysicEditorFinalizesTheDynamicListToItsPreset()
    {
        Player.Reset();
        // A fresh temporary folder, so the preset is written there and not left from an earlier
        // run.
        Player.DataPath = System.IO.Directory.CreateTempSubdirectory("physic").FullName;
        Camera cam = new GameObject("Camera").AddComponent<Camera>();
        Transform trBase = new GameObject("cape").transform;
        Transform trBone = Child(Child(trBase, "core"), "bone");
        GameObject goCloak = Child(Child(trBone, "holder"), "cloak").gameObject;
        Sheet(trBase, new Transform[] { trBone, trBase }).sharedMesh.boneWeights = new BoneWeight[] { new BoneWeight { weight0 = 1f }, new BoneWeight { weight0 = 1f }, new BoneWeight { boneIndex0 = 1, weight0 = 1f } };
        PhysicCloak cloak = goCloak.AddComponent<PhysicCloak>();
        goCloak.AddComponent<PhysicEditor>();
        Player.Step();

        Press(KeyCode.Return);
        Click(cam, GameObject.Find("Vertex_00001"));
        Press(KeyCode.Space);
        Press(KeyCode.F12);
        // Only vertex 0 stays dynamic: vertex 1 was taken off with Space, and vertex 2 never had a
        // point.
        Assert.Equal(new[] { 0 }, cloak.listDynamicVertex.ConvertAll(dv => dv.idx));
        PhysicBase.DynamicVertex saved = cloak.listDynamicVertex[0];
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Player.DataPath, "Resources", cloak.preset + ".bytes")));

        // Emptied so that F5 can only fill it from the saved file.
        cloak.listDynamicVertex.Clear();
        Press(KeyCode.F5);
        Assert.Equal(new[] { saved }, cloak.listDynamicVertex);
        Press(KeyCode.Return);
        Press(KeyCode.F12);
        Assert.Equal(new[] { 0 }, cloak.listDynamicVertex.ConvertAll(dv => dv.idx));
    }

    // PhysicEditor's F12 on a breast: the preset keeps the breast's own settings too, and F5 reads them back.
    [Fact]
    public void PhysicEditorSavesABreastPresetThatReadsBack()
    {
        Player.Reset();
        Player.DataPath = System.IO.Directory.CreateTempSubdirectory("physic").FullName;
        new GameObject("Camera").AddComponent<Camera>();
        Transform trBase = new GameObject("body").transform;
        Transform trBone = Child(Child(trBase, "core"), "bone");
        GameObject goBreast = Child(Child(trBone, "holder"), "breast").gameObject;
        Sheet(trBase, new Transform[] { trBone }).sharedMesh.boneWeights = new BoneWeight[3];
        PhysicBreast breast = goBreast.AddComponent<PhysicBreast>();
        breast.radiusMax = 0.3f;
        breast.spring = 0.5f;
        goBreast.AddComponent<PhysicEditor>();
        Player.Step();

        Press(KeyCode.F12);
        // Zeroed so that F5 can only restore them from the preset.
        breast.radiusMax = breast.spring = 0f;
        Press(KeyCode.F5);
        Assert.Equal(0.3f, breast.radiusMax);
        Assert.Equal(0.5f, breast.spring);
    }
}
