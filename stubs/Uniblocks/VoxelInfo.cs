// Stand-in for Uniblocks' VoxelInfo: a voxel's index in its chunk, the index next to it (where a
// block would be placed) and the chunk. Indexes may reach past the chunk's edge into a neighbour.
public class VoxelInfo
{
    static readonly Index[] sides =
    {
        new Index(0, -1, 0), new Index(1, 0, 0), new Index(-1, 0, 0), new Index(0, 0, 1), new Index(0, 0, -1), new Index(0, 1, 0)
    };

    public Index index;
    public Index adjacentIndex;
    public Chunk chunk;

    public VoxelInfo(Index index, Index adjacentIndex, Chunk chunk)
    {
        this.index = index;
        this.adjacentIndex = adjacentIndex;
        this.chunk = chunk;
    }

    public ushort GetVoxel()
    {
        return chunk.GetVoxel(index);
    }

    // Finds a solid voxel touching this one (the one below first).
    public bool FindAdjacent(out Index adjacentIndex)
    {
        foreach (Index side in sides)
        {
            adjacentIndex = new Index(index.x + side.x, index.y + side.y, index.z + side.z);
            if (chunk.GetVoxel(adjacentIndex) != 0)
            {
                return true;
            }
        }
        adjacentIndex = null;
        return false;
    }
}
