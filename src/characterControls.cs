/*
 * Each frame, a short downward ray sets grounded.
 */
using UnityEngine;

// The soldier's controller: the parts other scripts read.
public class characterControls : MonoBehaviour
{
	public static characterControls Instance { get; private set; }

	public GameObject fpsCam;
	public float sprintMultiplier = 1.5f;
	public float groundCheck = 0.2f;
	public bool grounded;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		RaycastHit hit;
		// The ray starts 0.1 above the pivot, so its length of 0.1 + groundCheck reaches
		// groundCheck (0.2 by default) below it.
		grounded = Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, out hit, 0.1f + groundCheck);
	}
}
