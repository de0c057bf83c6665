// World tests: voxel building from the car's view, occlusion culling, vertex light, the soldier's hands, the binary save.
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;
using Xunit;

public class WorldTests
{
    static ushort V(float x, float y, float z) => Engine.PositionToVoxelInfo(new Vector3(x, y, z)).GetVoxel();

    static void Battle()
    {
        Game.SignedUp();
        Game.Do("tap PlayButton", "wait 0.3");
    }

    // the marker on the looked-at voxel, Build after 0.3 s, weapon hit with dust, a rectangle on the ground as the view turns, grenade
    [Fact]
    public void VoxelWorldBuildsAndBreaksBlocks()
    {
        Battle();
        Assert.Equal(new Vector3(0, 1, 6), Game.Get<Transform>("SelectedBlock").position);
        Assert.True(Game.Get<MeshRenderer>("SelectedBlock").enabled);
        Game.Do("call CarCamera Build", "wait 0.2");
        Assert.Equal(0, V(0, 1, 6));
        Game.Do("wait 0.2");
        Assert.Equal(1, V(0, 1, 6));
        Game.Do("call CarCamera FireOtherWeapoons CarCamera");
        Assert.Equal(0, V(0, 1, 6));
        Assert.Equal(new Vector3(0, 1, 5), Commands.Find("DirtHit").transform.position);
        Game.Do("call CarCamera StartSelectionBuilder", "aim 5", "frames 1");
        Transform sel = Commands.Find("Selection").transform;
        Assert.Equal((new Vector3(-0.5f, 0.5f, 6), 2.01f), (sel.position, sel.localScale.x));
        Game.Do("call CarCamera EndSelectionBuilder");
        Assert.Equal((1, 1, 0), (V(0, 1, 6), V(-1, 1, 6), V(-2, 1, 6)));
        Assert.Throws<System.ArgumentException>(() => Commands.Find("Selection"));
        Game.Do("call CarCamera FireGrenade CarCamera");
        Assert.All(new[] { V(0, 1, 6), V(-1, 1, 6), V(0, 0, 5) }, v => Assert.Equal(0, v));
    }

    // the frustum follows the view as the turret turns; once the car and its view are gone every mesh shows
    [Fact]
    public void OcclusionShowsMeshesInsideTheView()
    {
        Battle();
        MeshRenderer front = Game.Get<MeshRenderer>("OCFront"), behind = Game.Get<MeshRenderer>("OCBehind");
        Assert.True(front.enabled);
        Assert.False(behind.enabled);
        Game.Do("aim 45", "aim 45", "frames 1");
        Assert.True(behind.enabled);
        Game.Do("aim 45", "aim 45", "frames 1");
        Assert.False(behind.enabled);
        Game.Do("tap 5", "click Suicide", "wait 3.5");
        Assert.True(front.enabled && behind.enabled);
    }

    // vertices shaded from the light get alpha 0.5, lit ones 1
    [Fact]
    public void VertexLightShadesBlockedVertices()
    {
        Battle();
        Assert.Equal(new[] { 0.5f, 1, 0.5f, 1 }, Game.Get<MeshFilter>("LitMesh").mesh.colors.Select(c => c.a));
    }

    // InputMagnitude follows the hands' movement while the soldier stands on the car, 0 when nothing holds it up
    [Fact]
    public void HandsAnimateWhileDriving()
    {
        Battle();
        Animator anim = Game.Get<Animator>("HandsCam");
        Assert.Equal(0, anim.GetFloat("InputMagnitude"));
        Game.Do("stick 0 1", "wait 0.5");
        Assert.True(Game.Get<characterControls>("Soldier").grounded);
        Assert.Equal(1, anim.GetFloat("InputMagnitude"), 3);
        Game.Do("tap 5", "click Suicide", "frames 2");
        Assert.False(Game.Get<characterControls>("Soldier").grounded);
        Assert.Equal(0, anim.GetFloat("InputMagnitude"));
    }

    // ObjectSaver keeps a primitive's type, colour, position and name through BinarySaver; a missing file loads null; a non-serializable object throws and logs
    [Fact]
    public void BinarySaverKeepsAPrimitive()
    {
        Game.Start();
        string file = Path.GetTempFileName();
        try
        {
            GameObject box = new GameObject("Box");
            box.transform.position = new Vector3(1, 2, 3);
            box.AddComponent<MeshRenderer>().material.color = new Color(1, 0.5f, 0, 1);
            foreach (PrimitiveType t in new[] { PrimitiveType.Cube, PrimitiveType.Capsule, PrimitiveType.Cylinder, PrimitiveType.Sphere })
            {
                BinarySaver.Save(new ObjectSaver(box, t), file);
                ObjectSaver saved = (ObjectSaver)BinarySaver.Load(file);
                Assert.Equal((t, "Box", "RGBA(1.000, 0.500, 0.000, 1.000)", "(1.00, 2.00, 3.00)"), (saved.GetObjectType(), saved.objectName, saved.GetColor().ToString(), saved.GetPosition().ToString()));
            }
            File.Delete(file);
            Assert.Null(BinarySaver.Load(file));
            Assert.Throws<SerializationException>(() => BinarySaver.Save(box, file));
            Assert.True(Game.Logged("Failed to serialize."));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
