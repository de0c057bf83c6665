// Level 1 "Assault" as its scene holds it: touch controls, the main camera (occlusion, voxel looks), the
// room manager with its spawn points, the kill feed, the voxel world, occluded cubes, a vertex-lit mesh
// and a soldier. The car is spawned by roomManager on entering the room.
using UnityEngine;

public static class AssaultScene
{
    public static void Build()
    {
        Scenes.Touch();
        GameObject cam = Scenes.Obj("MainCamera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 4, -10);
        cam.transform.rotation = Quaternion.Euler(30, 0, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<OCCamera>();
        CameraEventsSender looks = cam.AddComponent<CameraEventsSender>();
        looks.Range = 10;
        looks.DustFromChunk = BattleAssets.Dirt;
        looks.SelectBlockPrefab = looks.DeleteBlockPrefab = BattleAssets.Selection;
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
        rm.botSpawnPoints = new[] { Point("BotSpawn1", 0, 8), Point("BotSpawn2", 0, 14) };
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

        Object.Instantiate(Scenes.ClassPrefab, new Vector3(4, 0.6f, 0), Quaternion.identity).name = "Soldier";
    }

    static Transform Point(string name, float x, float z)
    {
        Transform t = Scenes.Obj(name).transform;
        t.position = new Vector3(x, 1.1f, z);
        return t;
    }
}
