using System;
using System.Collections.Generic;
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
        Game.Do("call Lobby quickPlay", "wait 1");
    }

    // J22: chunks spawned, marker on the looked-at voxel, Build after 0.3 s, weapon hit with dust, rectangle on the ground, grenade
    [Fact]
    public void VoxelWorldBuildsAndBreaksBlocks()
    {
        Battle();
        Assert.Equal(1, V(0, 0, 0));
        Assert.Equal(0, V(0, 1, 0));
        Assert.Equal(1, V(-16, -16, 31));
        Assert.Null(Engine.PositionToVoxelInfo(new Vector3(32, 0, 0)));
        Assert.Equal(new Vector3(0, 1, -4), Game.Get<Transform>("SelectedBlock").position);
        Assert.True(Game.Get<MeshRenderer>("SelectedBlock").enabled);
        Game.Do("call MainCamera Build", "wait 0.2");
        Assert.Equal(0, V(0, 1, -4));
        Game.Do("wait 0.2");
        Assert.Equal(1, V(0, 1, -4));
        Game.Do("call MainCamera FireOtherWeapoons MainCamera");
        Assert.Equal(0, V(0, 1, -4));
        Assert.Equal(new Vector3(0, 1, -5), Commands.Find("DirtHit").transform.position);
        Game.Do("call MainCamera SetParent Turret", "call MainCamera StartSelectionBuilder", "aim 5", "frames 1");
        Transform sel = Commands.Find("Selection").transform;
        Assert.Equal((new Vector3(0.5f, 0.5f, -4), 2.01f), (sel.position, sel.localScale.x));
        Game.Do("call MainCamera EndSelectionBuilder");
        Assert.Equal((1, 1), (V(0, 1, -4), V(1, 1, -4)));
        Assert.Throws<ArgumentException>(() => Commands.Find("Selection"));
        Game.Do("call MainCamera FireGrenade MainCamera");
        Assert.All(new[] { V(1, 1, -4), V(0, 0, -5), V(2, 2, -3), V(2, 0, -3) }, v => Assert.Equal(0, v));
        Assert.Equal((1, 1), (V(3, 0, -4), V(1, -1, -4)));
    }

    // J22 rules: a bridge block over empty ground next to a block; nothing to look at hides the marker
    [Fact]
    public void LookingPastTheVoxelsOffersABridgeOrNothing()
    {
        Battle();
        Transform cam = Camera.main.transform;
        cam.position = new Vector3(0, 1.5f, -10);
        cam.rotation = Quaternion.identity;
        Game.Do("frames 1");
        Assert.Equal(new Vector3(0, 1, -7), Game.Get<Transform>("SelectedBlock").position);
        Assert.True(Game.Get<MeshRenderer>("SelectedBlock").enabled);
        Assert.True(Game.Get<CameraEventsSender>("MainCamera").isBuildingBridge);
        Game.Do("call MainCamera Build", "wait 0.4");
        Assert.Equal(1, V(0, 1, -7));
        cam.rotation = Quaternion.Euler(-30, 0, 0);
        Game.Do("frames 1");
        Assert.False(Game.Get<MeshRenderer>("SelectedBlock").enabled);
        Assert.False(Game.Get<CameraEventsSender>("MainCamera").bLookingAtVoxel);
    }

    // J23: the frustum follows the main camera each frame; without an OCCamera every mesh shows
    [Fact]
    public void OcclusionShowsMeshesInsideTheCameraView()
    {
        Battle();
        MeshRenderer front = Game.Get<MeshRenderer>("OCFront"), behind = Game.Get<MeshRenderer>("OCBehind");
        Assert.True(front.enabled);
        Assert.False(behind.enabled);
        Game.Do("call MainCamera SetParent Turret", "aim 45", "aim 45");
        Assert.True(behind.enabled);
        Game.Do("aim 45", "aim 45");
        Assert.False(behind.enabled);
        UnityEngine.Object.Destroy(Game.Get<OCCamera>("MainCamera"));
        Game.Do("frames 1");
        Assert.True(front.enabled && behind.enabled);
    }

    // J24: shaded vertices get alpha 0.5, lit ones 1; 128 vertices a frame
    [Fact]
    public void VertexLightShadesBlockedVertices()
    {
        Battle();
        Assert.Equal(new[] { 0.5f, 1, 0.5f, 1 }, Game.Get<MeshFilter>("LitMesh").mesh.colors.Select(c => c.a));
        GameObject big = new GameObject("Big");
        big.transform.position = Vector3.up * 10;
        Mesh mesh = big.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new Vector3[200] };
        big.AddComponent<VertexLight>().light1 = Game.Get<Transform>("Light");
        Game.Do("frames 1");
        Assert.Equal((128, 72), (mesh.colors.Count(c => c.a == 1), mesh.colors.Count(c => c.a == 0)));
        Game.Do("frames 1");
        Assert.All(mesh.colors, c => Assert.Equal(1, c.a));
    }

    // J25: InputMagnitude follows the hands' movement while grounded, 0 in the air
    [Fact]
    public void HandsAnimateWhileWalkingOnTheGround()
    {
        Battle();
        Animator anim = Game.Get<Animator>("HandsCam");
        Assert.Equal(0, anim.GetFloat("InputMagnitude"));
        Game.Do("call Soldier SetParent Turret", "stick 0 1", "wait 0.5");
        Assert.Equal(1, anim.GetFloat("InputMagnitude"), 3);
        Game.Get<Transform>("Soldier").position += Vector3.up * 3;
        Game.Do("frames 2");
        Assert.False(Game.Get<characterControls>("Soldier").grounded);
        Assert.Equal(0, anim.GetFloat("InputMagnitude"));
    }

    // J26: the example's save/load keep a primitive's type, colour, position and name; a missing file loads null
    [Fact]
    public void SaveAndLoadAPrimitiveThroughTheBinarySaver()
    {
        Battle();
        string file = Path.GetTempFileName();
        try
        {
            Game.Get<MeshRenderer>("OCFront").material.color = new Color(1, 0.5f, 0, 1);
            Game.Do("save OCFront Cylinder " + file);
            Game.Get<Transform>("OCFront").position = Vector3.zero;
            Assert.Equal("  OCFront Cylinder RGBA(1.000, 0.500, 0.000, 1.000) (-5.00, 1.10, 5.00)\n", Game.Do("load " + file));
            File.Delete(file);
            Assert.Equal("  nothing saved in " + file + "\n", Game.Do("load " + file));
        }
        finally
        {
            File.Delete(file);
        }
    }

    // J26 rules: any serializable object round-trips, every primitive type is kept, a non-serializable one throws and logs
    [Fact]
    public void BinarySaverRoundTripsSerializableObjects()
    {
        Game.Start();
        string file = Path.GetTempFileName();
        try
        {
            BinarySaver.Save(new List<string> { "a", "b" }, file);
            Assert.Equal(new[] { "a", "b" }, (List<string>)BinarySaver.Load(file));
            GameObject cube = new GameObject("Box");
            cube.AddComponent<MeshRenderer>();
            foreach (PrimitiveType t in new[] { PrimitiveType.Cube, PrimitiveType.Capsule, PrimitiveType.Cylinder, PrimitiveType.Sphere })
            {
                BinarySaver.Save(new ObjectSaver(cube, t), file);
                Assert.Equal(t, ((ObjectSaver)BinarySaver.Load(file)).GetObjectType());
            }
            Assert.Throws<SerializationException>(() => BinarySaver.Save(cube, file));
            Assert.True(Game.Logged("Failed to serialize."));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
