// Stand-in for Uniblocks' ChunkManager: spawns the 3 x 3 x 3 chunks around a chunk index, with a
// flat ground of voxel 1 at and below y = 0.
using UnityEngine;

public static class ChunkManager
{
    /// <summary>
    /// Here the chunks exist as soon as this returns, while Uniblocks spawns them within the
    /// engine's spawn distance over several frames.
    /// </summary>
    public static void SpawnChunks(int x, int y, int z)
    {
        for (int cx = x - 1; cx <= x + 1; cx++)
        {
            for (int cy = y - 1; cy <= y + 1; cy++)
            {
                for (int cz = z - 1; cz <= z + 1; cz++)
                {
                    SpawnChunk(new Index(cx, cy, cz));
                }
            }
        }
    }

    static void SpawnChunk(Index index)
    {
        Chunk chunk;
        if (Engine.Chunks.TryGetValue(index, out chunk) && chunk != null)
        {
            return;
        }
        GameObject g = new GameObject("Chunk " + index);
        g.layer = LayerMask.NameToLayer("Chunk");
        g.transform.position = new Vector3(index.x, index.y, index.z) * Engine.ChunkSize;
        chunk = g.AddComponent<Chunk>();
        chunk.ChunkIndex = index;
        for (int i = 0; i < chunk.VoxelData.Length; i++)
        {
            if (index.y * Engine.ChunkSize + i / Engine.ChunkSize % Engine.ChunkSize <= 0)
            {
                chunk.VoxelData[i] = 1;
            }
        }
        Engine.Chunks[index] = chunk;
        chunk.UpdateColliders();
    }
}
