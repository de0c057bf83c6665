// Stand-in for Uniblocks' Index: the whole-number x, y, z of a voxel (or of a chunk).
public class Index
{
    public int x, y, z;

    public Index(int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public override bool Equals(object obj)
    {
        Index other = obj as Index;
        return other != null && other.x == x && other.y == y && other.z == z;
    }

    public override int GetHashCode()
    {
        return System.HashCode.Combine(x, y, z);
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ", " + z + ")";
    }
}
