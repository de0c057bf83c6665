using UnityEngine;

// Third-person weapon effects: where tracers start.
public class tpEffect : MonoBehaviour
{
	public Transform muzzle;
}
