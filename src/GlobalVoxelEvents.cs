using UnityEngine;

// The game's voxel actions: weapon hits break blocks, building places them.
public static class GlobalVoxelEvents
{
	public static void KnifeHatchetKatana(VoxelInfo voxelInfo)
	{
		Remove(voxelInfo);
	}

	public static void OtherWeapoons(VoxelInfo voxelInfo)
	{
		Remove(voxelInfo);
	}

	public static void Shotguns(VoxelInfo voxelInfo)
	{
		Remove(voxelInfo);
	}

	public static void SniperDEShoot(VoxelInfo voxelInfo)
	{
		Remove(voxelInfo);
	}

	// Breaks the hit voxel and the ones around it.
	public static void Grenade(VoxelInfo voxelInfo)
	{
		Index i = voxelInfo.index;
		for (int x = -1; x <= 1; x++)
			for (int y = -1; y <= 1; y++)
				for (int z = -1; z <= 1; z++)
					voxelInfo.chunk.SetVoxel(new Index(i.x + x, i.y + y, i.z + z), 0);
	}

	// Places the selected block on the empty voxel next to the one looked at.
	public static void OnMouseDown(int mouseButton, VoxelInfo voxelInfo)
	{
		if (voxelInfo == null || mouseButton != 1) return;
		voxelInfo.chunk.SetVoxel(voxelInfo.adjacentIndex, BlockId());
	}

	// Fills the rectangle from start to end with the selected block, on the empty layer where OnMouseDown would
	// place start's block.
	public static void OnMouseUp(int mouseButton, VoxelInfo startVoxel, VoxelInfo endVoxel)
	{
		if (mouseButton != 1) return;
		Vector3 d = Engine.VoxelInfoToPosition(endVoxel) - Engine.VoxelInfoToPosition(startVoxel);
		int dx = (int)System.Math.Round(d.x), dz = (int)System.Math.Round(d.z);
		Index s = startVoxel.adjacentIndex;
		ushort id = BlockId();
		for (int x = System.Math.Min(0, dx); x <= System.Math.Max(0, dx); x++)
			for (int z = System.Math.Min(0, dz); z <= System.Math.Max(0, dz); z++)
				startVoxel.chunk.SetVoxel(new Index(s.x + x, s.y, s.z + z), id);
	}

	static ushort BlockId()
	{
		return SelectedBlockInst.Instance ? SelectedBlockInst.Instance.voxelId : (ushort)1;
	}

	static void Remove(VoxelInfo voxelInfo)
	{
		voxelInfo.chunk.SetVoxel(voxelInfo.index, 0);
	}
}
