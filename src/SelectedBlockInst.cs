using UnityEngine;

// The marker cube of the voxel the player looks at; holds the block to build.
public class SelectedBlockInst : MonoBehaviour
{
	public static SelectedBlockInst Instance { get; private set; }

	public ushort voxelId = 1;

	void Awake()
	{
		Instance = this;
	}
}
