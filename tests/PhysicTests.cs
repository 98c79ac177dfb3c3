/*
 * Tests two cloth-physics components: PhysicCloak reading a preset from
 * DataPath/Resources/<preset>.bytes, and PhysicWithMesh moving a skinned mesh's vertices as a
 * cloak under the same unit is simulated. Each test writes its presets into its own temporary
 * directory and points Player.DataPath there before any component loads. Cape builds the hierarchy
 * the second test runs on.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PhysicTests
{
    [Fact]
    public void ClothPresetIsReadFromItsBinaryResource()
    {
        Player.Reset();
        // A fresh directory per test (Guid format N gives 32 hex digits with no hyphens), so
        // preset files of different runs never meet.
        string strDir = Path.Combine(Path.GetTempPath(), "physic-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(strDir, "Resources"));
        // BinaryWriter writes 4-byte little-endian ints and floats; the using block closes the
        // file before Load opens it.
        using (BinaryWriter bw = new BinaryWriter(File.Create(Path.Combine(strDir, "Resources", "cape_test.bytes"))))
        {
            bw.Write(1);        // version
            bw.Write(0.02f);    // gravity
            bw.Write(2);        // vertices
            // Each vertex record is an int index followed by five floats.
            bw.Write(9); bw.Write(0.5f); bw.Write(1f); bw.Write(0f); bw.Write(0.1f); bw.Write(0f);
            // The asserts below read the last three floats as the local offset: this record gives
            // idx 4 and local (0, 0, 0.2).
            bw.Write(4); bw.Write(-0.5f); bw.Write(0.25f); bw.Write(0f); bw.Write(0f); bw.Write(0.2f);
        }
        Player.DataPath = strDir;

        PhysicCloak cloak = new GameObject("cape").AddComponent<PhysicCloak>();
        cloak.preset = "cape_test";
        // Load finds the file from the preset name alone: cape_test resolves to
        // Resources/cape_test.bytes under DataPath.
        Assert.True(cloak.Load());

        Assert.Equal(0.02f, cloak.gravity);
        Assert.Equal(2, cloak.listDynamicVertex.Count);
        Assert.Equal(4, cloak.listDynamicVertex[1].idx);
        Assert.Equal(new Vector3(0f, 0f, 0.2f), cloak.listDynamicVertex[1].local);

        cloak.preset = "missing_preset";
        // A preset with no file makes Load return false rather than throw.
        Assert.False(cloak.Load());
    }

    // A cape on a unit's bone: its two dynamic vertices follow the simulated cloth, which gravity pulls down.
    [Fact]
    public void CloakVerticesSagUnderGravityOverFrames()
    {
        Player.Reset();
        string strDir = Path.Combine(Path.GetTempPath(), "physic-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(strDir, "Resources"));
        // Two presets that differ only in gravity; each file name is built from the float so it
        // matches the name passed to Cape below.
        foreach (float gravity in new float[] { 0f, 0.02f })
        {
            using (BinaryWriter bw = new BinaryWriter(File.Create(Path.Combine(strDir, "Resources", "cape_g" + gravity + ".bytes"))))
            {
                bw.Write(1); bw.Write(gravity); bw.Write(2);
                // Vertices 0 and 1 of the two-vertex mesh, both with a zero local offset.
                bw.Write(0); bw.Write(-1f); bw.Write(1f); bw.Write(0f); bw.Write(0f); bw.Write(0f);
                bw.Write(1); bw.Write(1f); bw.Write(1f); bw.Write(0f); bw.Write(0f); bw.Write(0f);
            }
        }
        Player.DataPath = strDir;

        // The zero-gravity cape is the baseline: both capes run the same frames, so only gravity
        // tells them apart.
        PhysicWithMesh still = Cape("cape_g0"), sagging = Cape("cape_g0.02");
        Vector3 start = sagging.vertices[0];
        Player.Run(90);

        Assert.NotEqual(start, sagging.vertices[0]);
        // The simulated position reaches the new mesh as well as the vertices array.
        Assert.Equal(sagging.vertices[0], sagging.meshNew.vertices[0]);
        // Sag is measured against the baseline, so any motion both capes share cancels out.
        Assert.True(sagging.vertices[0].y < still.vertices[0].y - 0.1f);
        Assert.True(sagging.vertices[1].y < still.vertices[1].y - 0.1f);
    }

    // The unit: base > core > bone > holder > cloak (PhysicCloak), and base > mesh skinned on the bone.
    static PhysicWithMesh Cape(string preset)
    {
        Transform trBase = new GameObject("cape").transform;
        Transform trCore = new GameObject("core").transform;
        trCore.parent = trBase;
        Transform trBone = new GameObject("bone").transform;
        trBone.parent = trCore;
        Transform trHolder = new GameObject("holder").transform;
        trHolder.parent = trBone;

        GameObject goMesh = new GameObject("mesh");
        goMesh.transform.parent = trBase;
        SkinnedMeshRenderer smr = goMesh.AddComponent<SkinnedMeshRenderer>();
        smr.sharedMesh = new Mesh { vertices = new Vector3[] { Vector3.zero, Vector3.zero } };
        // The mesh's only bone is the one the cloak hangs under, through holder.
        smr.bones = new Transform[] { trBone };
        PhysicWithMesh mesh = goMesh.AddComponent<PhysicWithMesh>();
        mesh.fadein = true;

        GameObject goCloak = new GameObject("cloak");
        goCloak.transform.parent = trHolder;
        goCloak.AddComponent<PhysicCloak>().preset = preset;
        return mesh;
    }
}
