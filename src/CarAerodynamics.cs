/*
 * Each physics step, pushes the Rigidbody against its velocity with a speed-dependent drag force.
 */
using UnityEngine;

public class CarAerodynamics : MonoBehaviour {

	private Rigidbody rb;
	public float coeficient = 0.3f;
	public float frontalArea = 2.0f;

	void Start () {
		rb = GetComponent<Rigidbody>();
	}

	void FixedUpdate () 
	{
		float speed = rb.velocity.magnitude;
		float drag = speed * coeficient * frontalArea * 1.1f *1.29f;
		// Force magnitude is the drag term times speed plus 15 times speed, so it grows with speed
		// squared.
		rb.AddForce(-rb.velocity * (drag + 15f)); 
		Debug.Log(speed);
	}
}
