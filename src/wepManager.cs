using UnityEngine;

// The soldier's weapon holder.
public class wepManager : MonoBehaviour
{
	public int grenadeAmmo = 1;
}
