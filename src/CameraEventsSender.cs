/*
 * Turns what the main camera points at into voxel events. Every frame, Update ray-casts along the
 * camera's forward direction. It stores the hit in raycast, falls back to an empty cell in front
 * of the player when nothing is hit, and moves the shared SelectedBlockInst highlight to match.
 * Weapon methods cast their own ray and forward hits to GlobalVoxelEvents. Build,
 * StartSelectionBuilder and EndSelectionBuilder act on the raycast or selection state left by the
 * latest Update. The selection methods must be called in order: StartSelectionBuilder, then
 * EndSelectionBuilder.
 */
using UnityEngine;

////////////////////////////////
// This class Sends some common VoxelEvents
// Check GlobalVoxelEvents for functions information
/////////
public class CameraEventsSender : MonoBehaviour {

	public float Range;
	public float TempHoldButton;
	public GameObject DustFromChunk;

    public GameObject SelectBlockPrefab;
    public GameObject DeleteBlockPrefab;
    private GameObject SelectBlock;

    public bool isBuildingBridge;

    public bool bLookingAtVoxel;

    public bool buildingLine;

    private VoxelInfo raycast;
    private VoxelInfo OldRaycast;

    private VoxelInfo StartRaycast;
    private VoxelInfo EndRaycast;

    Vector3 tempPos;

    public static CameraEventsSender Instance { get; private set; }

	// Use this for initialization
	void Awake () {
        // Last one wins: if several instances exist, Instance refers to whichever ran Awake most
        // recently.
        Instance = this;
		// A Range of zero or less from the inspector is replaced with 5, so voxel raycasts always
		// have a positive reach.
		if(Range <= 0)
			Range=5;
	}
	
	// Update is called once per frame
	void Update () {
        CameraLookEvents();
	}
	

	public void FireZombie(Ray ray){
		VoxelInfo vi = Engine.VoxelRaycast(ray,Range);
		if(vi!=null){
			// Each Fire method casts up to Range and does nothing on a miss. FireGrenade is the
			// only one that spawns no dust.
			DustFromHit(ray,vi);
			GlobalVoxelEvents.KnifeHatchetKatana(vi);
		}
	}

	public void FireOtherWeapoons(Ray ray){
		VoxelInfo vi = Engine.VoxelRaycast(ray,Range);
		if(vi!=null){
			DustFromHit(ray,vi);
			GlobalVoxelEvents.OtherWeapoons(vi);
		}
	}

	public void FireGrenade(Ray ray){
		VoxelInfo vi = Engine.VoxelRaycast(ray,Range);
		if(vi!=null){
			GlobalVoxelEvents.Grenade(vi);
		}
	}

	public void FireShotguns(Ray ray){
		VoxelInfo vi = Engine.VoxelRaycast(ray,Range);
		if(vi!=null){
			GlobalVoxelEvents.Shotguns(vi);
			DustFromHit(ray,vi);
		}
	}

	public void FireSniperDE(Ray ray){
		VoxelInfo vi = Engine.VoxelRaycast(ray,Range);
		if(vi!=null){
			DustFromHit(ray,vi);
			GlobalVoxelEvents.SniperDEShoot(vi);
		}
	}
	
	public void KnifeHatchetKatana(Ray ray){
		VoxelInfo vi = Engine.VoxelRaycast(ray,Range);
		if(vi!=null){
			DustFromHit(ray,vi);
			GlobalVoxelEvents.KnifeHatchetKatana(vi);
		}
	}

	// For Effect Only
	public void DustFromHit(Ray ray , VoxelInfo raycast){
		RaycastHit hitInfo;
		// This is a separate physics raycast. It is needed only to get the surface normal of the
		// face that was hit, which the voxel raycast does not supply here.
		if (Physics.Raycast(ray,out hitInfo,Range)){
			GameObject dust = Instantiate(DustFromChunk);
			// Adding the hit normal to the voxel's centre places the dust in the neighbouring cell
			// on the struck face. For example, hitting the top face of the voxel at (3,4,3) places
			// it at (3,5,3).
			dust.transform.position=raycast.chunk.VoxelIndexToPosition(raycast.index) + hitInfo.normal;
           dust.transform.rotation = Camera.main.transform.rotation;
			// The effect removes itself after half a second. No reference is kept.
			Destroy(dust,0.5f);
		}
	}

    public void Build()
    {
        if(raycast != null)
        {
            // The current hit is copied because Update replaces raycast every frame. The delayed
            // build then still targets the voxel that was aimed at when Build was called.
            OldRaycast = raycast;
            // The string must match the method name BuildItself exactly. After 0.3 seconds it
            // sends a button-1 mouse-down for the saved voxel.
            Invoke("BuildItself", 0.3f);
        }
    }

    public void BuildItself()
    {
       
            GlobalVoxelEvents.OnMouseDown(1, OldRaycast);
        
    }

    void MouseCursorEvents()
    {

        // Unlike CameraLookEvents, this casts from the mouse position with an effectively
        // unlimited range of 9999.9 rather than Range.
        VoxelInfo raycast = Engine.VoxelRaycast(
              Camera.main.ScreenPointToRay(Input.mousePosition),
              9999.9f
          );


        if (raycast != null)
        {

            // A temporary copy of the voxel's prefab is created so its VoxelEvents component can
            // handle look and button events for mouse buttons 0 to 2. It is destroyed at the end
            // of the same call.
            GameObject voxelObj = Instantiate(Engine.GetVoxelGameObject(raycast.GetVoxel()));
            if (voxelObj.GetComponent<VoxelEvents>() != null)
            {         // Calculate some basics by camera raycast
                voxelObj.GetComponent<VoxelEvents>().OnLook(raycast);
                for (int i = 0; i < 3; i++)
                {
                    if (Input.GetMouseButtonDown(i))
                    {                        // When pressing a button
                        voxelObj.GetComponent<VoxelEvents>().OnMouseDown(i, raycast);
                    }
                    if (Input.GetMouseButtonUp(i))
                    {                          // When realising a button
                        voxelObj.GetComponent<VoxelEvents>().OnMouseUp(i, raycast);
                    }
                    if (Input.GetMouseButton(i))
                    {                              // When holding  a button
                        voxelObj.GetComponent<VoxelEvents>().OnMouseHold(i, raycast);
                    }
                }
            }
            Destroy(voxelObj);
        }
        else
        {
            // When the mouse points at no voxel, the object tagged UBSelectedBlock is hidden
            // rather than moved.
            GameObject block = GameObject.FindWithTag("UBSelectedBlock");
            if (block != null)
            {
                block.GetComponent<Renderer>().enabled = false;
            }
        }

    }


    public void StartSelectionBuilder()
    {
        // This overwrites raycast with a fresh cast. A miss leaves no start point and spawns no
        // selection box.
        raycast = Engine.VoxelRaycast(
            Camera.main.transform.position,
                Camera.main.transform.forward,
                    Range
                );
        if (raycast != null)
        {
            StartRaycast = raycast;
            SelectBlock = Instantiate(SelectBlockPrefab);
        }
    }


    public void EndSelectionBuilder()
    {

        // A full rectangle is reported only when the drag reached a voxel at both ends. Otherwise
        // the action falls back to a single button-1 mouse-down on the current raycast.
        if (EndRaycast != null && StartRaycast != null)
        {
            GlobalVoxelEvents.OnMouseUp(1, StartRaycast, EndRaycast);
            StartRaycast = null;
            EndRaycast = null;
        }
        else
        {
            GlobalVoxelEvents.OnMouseDown(1, raycast);
            StartRaycast = null;
        }

        // The selection box is removed whichever branch ran.
        Destroy(SelectBlock);
    }

    void CameraLookEvents()
    {
        // While a selection is in progress, the end voxel follows the camera and the selection box
        // is stretched between the start and end voxels.
        if (StartRaycast != null)
        {
            EndRaycast = Engine.VoxelRaycast(Camera.main.transform.position,
                 Camera.main.transform.forward, Range);

            if (EndRaycast != null)
            {
                Vector3 StartRaycastPos = Engine.VoxelInfoToPosition(StartRaycast) + new Vector3(0f, 0.500f, 0f);
                Vector3 EndRaycastPos = Engine.VoxelInfoToPosition(EndRaycast) + new Vector3(0f, 0.500f, 0f);

                if (StartRaycastPos.y != EndRaycastPos.y)
                {
                    // The end height is forced to the start height, so the box stays flat on the
                    // level of the first voxel.
                    EndRaycastPos.y = StartRaycastPos.y;
                }

                // The box is centred halfway between the two cells.
                SelectBlock.transform.position = (StartRaycastPos + EndRaycastPos) / 2;
                // Only the x and z of these recomputed positions are used below, for the box size,
                // so the vertical offset does not affect the result.
                StartRaycastPos = Engine.VoxelInfoToPosition(StartRaycast) + new Vector3(0f, -1f, 0f);
                EndRaycastPos = Engine.VoxelInfoToPosition(EndRaycast) + new Vector3(0f, -1f, 0f);

                SelectBlock.transform.position = new Vector3(SelectBlock.transform.position.x, SelectBlock.transform.position.y - 0.5f, SelectBlock.transform.position.z);
                SelectBlock.transform.position = new Vector3(SelectBlock.transform.position.x, SelectBlock.transform.position.y + 0.5f, SelectBlock.transform.position.z);

                // The four branches cover every combination of signs. Together they give a width
                // of |dx|+1.01 and a depth of |dz|+1.01, so both end cells are fully covered, plus
                // a small margin. For example, start (2,5) and end (4,1) in x,z take the third
                // branch: x = 4-2+1.01 = 3.01 and z = 5-1+1.01 = 5.01.
                if (StartRaycastPos.x <= EndRaycastPos.x && StartRaycastPos.z <= EndRaycastPos.z)
                {
                    SelectBlock.transform.localScale = new Vector3(EndRaycastPos.x - StartRaycastPos.x + 1.01f, 1.01f, EndRaycastPos.z - StartRaycastPos.z + 1.01f);
                }
                else if (StartRaycastPos.x > EndRaycastPos.x && StartRaycastPos.z > EndRaycastPos.z)
                {
                    SelectBlock.transform.localScale = new Vector3(StartRaycastPos.x - EndRaycastPos.x + 1.01f, 1.01f, StartRaycastPos.z - EndRaycastPos.z + 1.01f);
                }
                else if (StartRaycastPos.x <= EndRaycastPos.x && StartRaycastPos.z > EndRaycastPos.z)
                {
                    SelectBlock.transform.localScale = new Vector3(EndRaycastPos.x - StartRaycastPos.x + 1.01f, 1.01f, StartRaycastPos.z - EndRaycastPos.z + 1.01f);
                }
                else if (StartRaycastPos.x > EndRaycastPos.x && StartRaycastPos.z <= EndRaycastPos.z)
                {
                    SelectBlock.transform.localScale = new Vector3(StartRaycastPos.x - EndRaycastPos.x + 1.01f, 1.01f, EndRaycastPos.z - StartRaycastPos.z + 1.01f);
                }
            }
        }

        // This is refreshed every frame. Build and EndSelectionBuilder read this value, so they
        // act on whatever the camera looked at in the most recent Update.
        raycast = Engine.VoxelRaycast(
           Camera.main.transform.position,
               Camera.main.transform.forward,
                   Range
               );

        if (Input.GetMouseButtonDown(0) && raycast != null)
        {
            tempPos = raycast.chunk.VoxelIndexToPosition(raycast.index);
        }

        // Both flags are cleared each frame and set again only when this frame finds a target.
        bLookingAtVoxel = false;
        isBuildingBridge = false;

        Vector3 blockPosition = Vector3.zero;

        if (raycast != null)
        {
            blockPosition = raycast.chunk.VoxelIndexToPosition(raycast.index);
            bLookingAtVoxel = true;
        }
        else
        {

            // With no voxel hit, this tests a point 3 units ahead of the camera and 0.5 units
            // below it. The point is clamped to at most 3.4 units below the camera. For example,
            // with the camera at y=10 looking straight down, the point starts at y=6.5 and is
            // lifted to y=6.6.
            Vector3 CornerOfBlock = Camera.main.transform.position - new Vector3(0f, 0.5f, 0f) + Camera.main.transform.forward * 3f;
            if ((Camera.main.transform.position.y - CornerOfBlock.y) > 3.4f)
            {
                CornerOfBlock = new Vector3(CornerOfBlock.x, Camera.main.transform.position.y - 3.4f, CornerOfBlock.z);
            }

            VoxelInfo vi = Engine.PositionToVoxelInfo(CornerOfBlock);

            Index NearestAdjIndex;
            // The point only counts as a bridge target if its cell is empty (voxel 0) and
            // FindAdjacent reports a neighbouring index.
            if (vi != null && vi.GetVoxel() == 0 && vi.FindAdjacent(out NearestAdjIndex))
            {
                bLookingAtVoxel = true;
                isBuildingBridge = true;
                blockPosition = Engine.VoxelInfoToPosition(vi);

                this.raycast = vi;
                // The adjacent index is set to the empty cell's own index, so any later event that
                // reads adjacentIndex acts on this cell.
                this.raycast.adjacentIndex = this.raycast.index;
            }
        }

        if (bLookingAtVoxel)
        {
            if (!isBuildingBridge)
            {
                Ray ray;

                float rayMax = 100.0f;

                ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2));

                RaycastHit hit;

                // The hit is limited to the Chunk layer. The highlight goes in the neighbouring
                // cell on the face the centre of the screen points at.
                if (Physics.Raycast(ray, out hit, rayMax, 1 << LayerMask.NameToLayer("Chunk")))
                {
                    SelectedBlockInst.Instance.gameObject.transform.position = raycast.chunk.VoxelIndexToPosition(raycast.index) + hit.normal;
                }
            }
            else
            {
                // For a bridge, the highlight sits on the empty cell itself.
                SelectedBlockInst.Instance.gameObject.transform.position = blockPosition + new Vector3(0f, 0f, 0f);
            }

            SelectedBlockInst.Instance.gameObject.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            SelectedBlockInst.Instance.gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
  
}
