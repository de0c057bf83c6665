// Stand-in for Uniblocks' VoxelEvents: the handlers of a voxel type's prefab (see
// Engine.GetVoxelGameObject); they do nothing unless a subclass overrides them.
using UnityEngine;

public class VoxelEvents : MonoBehaviour
{
    public virtual void OnLook(VoxelInfo voxelInfo)
    {
    }

    public virtual void OnMouseDown(int mouseButton, VoxelInfo voxelInfo)
    {
    }

    public virtual void OnMouseUp(int mouseButton, VoxelInfo voxelInfo)
    {
    }

    public virtual void OnMouseHold(int mouseButton, VoxelInfo voxelInfo)
    {
    }
}
