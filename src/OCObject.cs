using UnityEngine;

public class OCObject : MonoBehaviour
{
    public MeshRenderer mr;
    public bool SetVisible = false;
    public bool Visible = false;
    public float startTime = 0;
    public float EndTime = 0;

    void Start()
    {
        mr = GetComponent<MeshRenderer>();
        // Hidden until its first Update runs the frustum test.
        mr.enabled = false;
    }

    void Update()
    {
        if (OCCamera.Instance)
        {
            if (GeometryUtility.TestPlanesAABB(OCCamera.Instance.FrustumPlanes, mr.bounds))
            {
                mr.enabled = true;
            }
            else
            {
                mr.enabled = false;
            }
        }
        else
        {
            // Without a camera instance there are no planes to test, so the mesh always shows.
            mr.enabled = true;
        }
    }

    public void Renew()
    {
        SetVisible = true;
        startTime = Time.time+3.5f;
    }
}
