using UnityEngine;

public class handsAnim : MonoBehaviour
{
    public Rigidbody rb;

    public Animator anim;

    Vector3 m_GroundNormal;

    Vector3 prevPos;

    characterControls cc;

    float sprintMult = 1f;

    public bool pauseWalkOnAim = true;

    void Awake() {
        if (!rb) {
            rb = gameObject.GetComponent<Rigidbody>();
        }
        if (!rb) {
            rb = gameObject.GetComponentInParent<Rigidbody>();
        }

        if (!cc) {
            cc = gameObject.GetComponent<characterControls>();
        }
        if (!cc) {
            cc = gameObject.GetComponentInParent<characterControls>();
        }

        // Only a characterControls on this object sets the multiplier; a parent one leaves it at
        // 1.
        if (GetComponent<characterControls>() != null) {
            sprintMult = GetComponent<characterControls>().sprintMultiplier;
        }

        // TouchController.Instance must exist before this Awake runs.
        zoneRun = TouchController.Instance.GetZone(9);
        zoneAim = TouchController.Instance.GetZone(4);

        Cam = GetComponent<Camera>();

    }

    TouchZone zoneRun;
    TouchZone zoneAim;

    Camera Cam;


    void Update() {
        // This style of showing the hand's splay when moving is accomplished by observing
        // the change in position between frames
        Vector3 velocity = (transform.position - prevPos) / Time.deltaTime;

        // Only show splay when grounded
        if (cc.grounded) {
            // Normalize velocity so maximum speed does not affect splay too much
            if (velocity.magnitude > 1f) {
                // Once normalized the splay length stays at most 1, so sprinting looks the same as
                // a fast walk.
                velocity.Normalize();
            }

            // Convert to local-space velocity in order to show the movement
            velocity = transform.InverseTransformDirection(velocity);

            // Glue the hand the surface
            velocity = Vector3.ProjectOnPlane(velocity, m_GroundNormal);
        } else {
            velocity = Vector3.zero;
        }

        // Send to animator:
        anim.SetFloat("InputMagnitude", velocity.magnitude);

        // Store this frame's position; the first frame measures against the origin and can spike.
        prevPos = transform.position;
    }


    private void CheckGroundStatus() {

        RaycastHit hitInfo;
        // Casts from half a unit up for 0.6 units, so only ground within 0.1 below the pivot
        // counts, on layer 0 (Default) only: the mask is 1.
        if (Physics.Raycast(transform.position + (Vector3.up * 0.5f), Vector3.down, out hitInfo, 0.6f, 1)) {
            m_GroundNormal = hitInfo.normal;
        } else {
            // No hit falls back to flat ground, so the projection only drops vertical motion.
            m_GroundNormal = Vector3.up;
        }
    }
}
