/*
 * Keeps a static reference to itself and recomputes the main camera's frustum planes every frame,
 * so that OCObject can test renderer bounds against them. It also holds a routine that casts rays
 * up to 500 units through randomized points on a screen grid and calls Renew on any OCObject that
 * is hit.
 */
using UnityEngine;

public class OCCamera : MonoBehaviour
{

    public Plane[] FrustumPlanes;

    Quaternion startingAngle = Quaternion.AngleAxis(-60, Vector3.up);
    Quaternion stepAngle = Quaternion.AngleAxis(15, Vector3.up);

    public static OCCamera Instance { get; private set; }

    void Start()
    {
        // Set in Start, so an OCObject whose Update runs before this sees a null Instance and
        // keeps its renderer on.
        Instance = this;
        FrustumPlanes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
    }

    void Update ()
    {
        // Refreshed every frame so the planes follow camera movement.
        FrustumPlanes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
    }

    void DetectThings()
    {
        {
            RaycastHit hit;

            for (float y = 1; y < Screen.height; y += Screen.height/128)
            {
                for (float x = 1; x <= Screen.width; x += Screen.width/64)
                {
                    var ray = Camera.main.ScreenPointToRay(new Vector3(Random.Range(-x, x), Random.Range(-y, y), 0));
                    if (Physics.Raycast(ray, out hit, 500.0f))
                    {

                        var occludee = hit.collider.GetComponent<OCObject>();
                        if (occludee)
                        {
                            occludee.Renew();
                        }
                        
                    }
                    UnityEngine.Debug.DrawRay(ray.origin, ray.direction * 500.0f);
                }
            }
        }
    }
}
