// Stand-in for Uniblocks' Engine (this game's variant, global namespace): one voxel world in static
// state, cleared on EngineHost.Resetting. Voxel centres are on whole numbers: voxel (x, y, z) of
// chunk (cx, cy, cz) is at (16 cx + x, 16 cy + y, 16 cz + z).
using System.Collections.Generic;
using UnityEngine;

public static class Engine
{
    public const int ChunkSize = 16;

    public static bool EnableMultiplayer, MultiplayerTrackPosition;
    public static GameObject BlokyNetwork;

    internal static readonly Dictionary<Index, Chunk> Chunks = new Dictionary<Index, Chunk>();
    static readonly Dictionary<ushort, GameObject> voxelObjects = new Dictionary<ushort, GameObject>();

    static Engine()
    {
        EngineHost.Resetting += () =>
        {
            Chunks.Clear();
            voxelObjects.Clear();
        };
    }

    public static VoxelInfo VoxelRaycast(Ray ray, float range)
    {
        return VoxelRaycast(ray.origin, ray.direction, range);
    }

    // Steps through the grid voxel by voxel to the first solid voxel within range; adjacentIndex is
    // the voxel the ray passed just before it.
    public static VoxelInfo VoxelRaycast(Vector3 origin, Vector3 direction, float range)
    {
        direction.Normalize();
        float[] o = { origin.x + 0.5f, origin.y + 0.5f, origin.z + 0.5f }, d = { direction.x, direction.y, direction.z };
        int[] v = new int[3], step = new int[3];
        float[] next = new float[3], delta = new float[3];
        for (int a = 0; a < 3; a++)
        {
            v[a] = (int)System.Math.Floor(o[a]);
            step[a] = d[a] > 0 ? 1 : -1;
            delta[a] = System.Math.Abs(1f / d[a]);
            next[a] = d[a] == 0 ? float.PositiveInfinity : (d[a] > 0 ? v[a] + 1 - o[a] : o[a] - v[a]) * delta[a];
        }
        Index before = null;
        for (float t = 0f; t <= range;)
        {
            Index voxel = new Index(v[0], v[1], v[2]);
            if (GetVoxel(voxel) != 0)
            {
                Chunk chunk = ChunkAt(voxel);
                return new VoxelInfo(chunk.ToLocal(voxel), chunk.ToLocal(before ?? voxel), chunk);
            }
            before = voxel;
            int a = next[0] < next[1] ? (next[0] < next[2] ? 0 : 2) : (next[1] < next[2] ? 1 : 2);
            t = next[a];
            v[a] += step[a];
            next[a] += delta[a];
        }
        return null;
    }

    // The voxel whose cube holds the position; null outside the spawned chunks.
    public static VoxelInfo PositionToVoxelInfo(Vector3 position)
    {
        Index voxel = new Index(Round(position.x), Round(position.y), Round(position.z));
        Chunk chunk = ChunkAt(voxel);
        if (chunk == null)
        {
            return null;
        }
        Index index = chunk.ToLocal(voxel);
        return new VoxelInfo(index, index, chunk);
    }

    public static Vector3 VoxelInfoToPosition(VoxelInfo voxelInfo)
    {
        return voxelInfo.chunk.VoxelIndexToPosition(voxelInfo.index);
    }

    // A prefab per voxel type carrying its VoxelEvents.
    public static GameObject GetVoxelGameObject(ushort voxelId)
    {
        GameObject prefab;
        if (!voxelObjects.TryGetValue(voxelId, out prefab) || prefab == null)
        {
            prefab = voxelObjects[voxelId] = EngineHost.CreatePrefab("Voxel " + voxelId);
            prefab.AddComponent<VoxelEvents>();
        }
        return prefab;
    }

    internal static Chunk ChunkAt(Index voxel)
    {
        Chunk chunk;
        Chunks.TryGetValue(new Index(voxel.x >> 4, voxel.y >> 4, voxel.z >> 4), out chunk);
        return chunk == null ? null : chunk;
    }

    internal static ushort GetVoxel(Index voxel)
    {
        Chunk chunk = ChunkAt(voxel);
        return chunk == null ? (ushort)0 : chunk.VoxelData[Chunk.Flat(voxel.x, voxel.y, voxel.z)];
    }

    static int Round(float f)
    {
        return (int)System.Math.Floor(f + 0.5f);
    }
}
