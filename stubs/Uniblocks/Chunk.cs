// Stand-in for Uniblocks' Chunk: a 16-cube of voxels (0 = empty). Its object is on layer "Chunk";
// its box colliders cover its solid voxels so that physics raycasts hit the blocks.
using System.Collections.Generic;
using UnityEngine;

public class Chunk : MonoBehaviour
{
    const int S = Engine.ChunkSize;

    public Index ChunkIndex;
    public ushort[] VoxelData = new ushort[S * S * S];
    readonly List<BoxCollider> colliders = new List<BoxCollider>();

    public Vector3 VoxelIndexToPosition(Index index)
    {
        Index voxel = ToWorld(index);
        return new Vector3(voxel.x, voxel.y, voxel.z);
    }

    public ushort GetVoxel(Index index)
    {
        return Engine.GetVoxel(ToWorld(index));
    }

    public void SetVoxel(Index index, ushort data)
    {
        Index voxel = ToWorld(index);
        Chunk chunk = Engine.ChunkAt(voxel);
        if (chunk != null)
        {
            chunk.VoxelData[Flat(voxel.x, voxel.y, voxel.z)] = data;
            // The colliders are rebuilt at once here, whereas Uniblocks flags the chunk and
            // rebuilds its mesh and collider on a later frame.
            chunk.UpdateColliders();
        }
    }

    internal Index ToWorld(Index index)
    {
        return new Index(ChunkIndex.x * S + index.x, ChunkIndex.y * S + index.y, ChunkIndex.z * S + index.z);
    }

    internal Index ToLocal(Index voxel)
    {
        return new Index(voxel.x - ChunkIndex.x * S, voxel.y - ChunkIndex.y * S, voxel.z - ChunkIndex.z * S);
    }

    internal static int Flat(int x, int y, int z)
    {
        return ((x & (S - 1)) * S + (y & (S - 1))) * S + (z & (S - 1));
    }

    // One box per run of solid voxels along x; whole solid layers share one box.
    internal void UpdateColliders()
    {
        foreach (BoxCollider box in colliders)
        {
            DestroyImmediate(box);
        }
        colliders.Clear();
        for (int y = 0; y < S; y++)
        {
            int top = y;
            while (top < S && LayerFull(top))
            {
                top++;
            }
            if (top > y)
            {
                AddCollider(0, y, 0, S, top - y, S);
                y = top - 1;
                continue;
            }
            for (int z = 0; z < S; z++)
            {
                for (int x = 0; x < S; x++)
                {
                    int end = x;
                    while (end < S && VoxelData[Flat(end, y, z)] != 0)
                    {
                        end++;
                    }
                    if (end > x)
                    {
                        AddCollider(x, y, z, end - x, 1, 1);
                        x = end;
                    }
                }
            }
        }
    }

    bool LayerFull(int y)
    {
        for (int i = 0; i < S * S; i++)
        {
            if (VoxelData[Flat(i / S, y, i % S)] == 0)
            {
                return false;
            }
        }
        return true;
    }

    void AddCollider(int x, int y, int z, int sizeX, int sizeY, int sizeZ)
    {
        BoxCollider box = gameObject.AddComponent<BoxCollider>();
        box.center = new Vector3(x + (sizeX - 1) * 0.5f, y + (sizeY - 1) * 0.5f, z + (sizeZ - 1) * 0.5f);
        box.size = new Vector3(sizeX, sizeY, sizeZ);
        colliders.Add(box);
    }
}
