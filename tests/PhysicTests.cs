using System.IO;
using UnityEngine;
using Xunit;

public class PhysicTests
{
    [Fact]
    public void ClothPresetIsReadFromItsBinaryResource()
    {
        Player.Reset();
        string strDir = Path.Combine(Path.GetTempPath(), "physic-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(strDir, "Resources"));
        using (BinaryWriter bw = new BinaryWriter(File.Create(Path.Combine(strDir, "Resources", "cape_test.bytes"))))
        {
            bw.Write(1);        // version
            bw.Write(0.02f);    // gravity
            bw.Write(2);        // vertices
            bw.Write(9); bw.Write(0.5f); bw.Write(1f); bw.Write(0f); bw.Write(0.1f); bw.Write(0f);
            bw.Write(4); bw.Write(-0.5f); bw.Write(0.25f); bw.Write(0f); bw.Write(0f); bw.Write(0.2f);
        }
        Player.DataPath = strDir;

        PhysicCloak cloak = new GameObject("cape").AddComponent<PhysicCloak>();
        cloak.preset = "cape_test";
        Assert.True(cloak.Load());

        Assert.Equal(0.02f, cloak.gravity);
        Assert.Equal(2, cloak.listDynamicVertex.Count);
        Assert.Equal(4, cloak.listDynamicVertex[1].idx);
        Assert.Equal(new Vector3(0f, 0f, 0.2f), cloak.listDynamicVertex[1].local);

        cloak.preset = "missing_preset";
        Assert.False(cloak.Load());
    }
}
