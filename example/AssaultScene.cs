// Level 1 "Assault" as its scene holds it: touch controls, the selected-block marker, the voxel world, the
// room manager with its spawn points, the kill feed, occluded cubes and a vertex-lit mesh. The player's car,
// spawned by roomManager on entering the room, carries the main camera and the soldier.
using UnityEngine;

public static class AssaultScene
{
    public static void Build()
    {
        Scenes.Touch();
        GameObject selected = Scenes.Obj("SelectedBlock");
        selected.tag = "UBSelectedBlock";
        selected.AddComponent<MeshRenderer>();
        selected.AddComponent<SelectedBlockInst>();
        Scenes.Add<ChunkLoader>("World");

        GameObject follow = Scenes.Obj("CamFollow");
        follow.transform.position = new Vector3(0, 10, -15);
        follow.AddComponent<Camera>();
        roomManager rm = Scenes.Add<roomManager>("roomManager");
        rm.skin = Scenes.Skin;
        rm.ranks = Scenes.Ranks;
        rm.camFollow = follow;
        rm.spawnPoints = new[] { Point("SpawnPoint", 0, 0) };
        // In the car's line of fire, clear of its box.
        rm.botSpawnPoints = new[] { Point("BotSpawn", 0, 8) };
        rm.botAi = new[] { Scenes.Zombie, Scenes.Bot };
        rm.classPrefabs = new[] { Scenes.ClassPrefab };
        rm.guns = Scenes.Guns;
        rm.customSkinsAllWep = Scenes.CustomSkinsAllWep;
        rm.maxBotOptions = new[] { 2, 5, 10 };
        rm.maxZombieOptions = new[] { 2, 5, 10 };
        GameObject feed = Scenes.Obj("killFeedChat");
        feed.AddComponent<PhotonView>();
        feed.AddComponent<killFeedChat>();

        foreach (Transform oc in new[] { Point("OCFront", -5, 5), Point("OCBehind", 0, -20) })
        {
            oc.gameObject.AddComponent<MeshRenderer>();
            oc.gameObject.AddComponent<OCObject>();
        }
        GameObject lit = Scenes.Obj("LitMesh");
        lit.transform.position = new Vector3(-10, 1, -5);
        lit.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(-2, 0, 0), new Vector3(2, 0, 0), new Vector3(-2, 2, 0), new Vector3(2, 2, 0) } };
        Transform light = Scenes.Obj("Light", lit).transform;
        light.localPosition = new Vector3(0, 1, 6);
        // Shades the two left vertices from the light.
        Transform wall = Scenes.Obj("Wall", lit).transform;
        wall.localPosition = new Vector3(-1.25f, 1.25f, 3);
        wall.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.5f, 2.5f, 0.2f);
        lit.AddComponent<VertexLight>().light1 = light;
    }

    static Transform Point(string name, float x, float z)
    {
        Transform t = Scenes.Obj(name).transform;
        t.position = new Vector3(x, 1.1f, z);
        return t;
    }
}
