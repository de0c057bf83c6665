using UnityEngine;

// The soldier's gun: ammo in the clip.
public class gunScript : MonoBehaviour
{
	public int clipSize = 30;
	public int ammo = 30;

	public void AddAmmoForGold(wepItem wep)
	{
		ammo = clipSize;
		Debug.Log("Ammo refilled for " + wep.name);
	}
}
