using UnityEngine;

// The soldier's gun: ammo in the clip and in reserve.
public class gunScript : MonoBehaviour
{
	public int clipSize = 30;
	public int ammo = 30;
	public int maxReserve = 90;
	public int reserve = 90;

	public void AddAmmoForGold(wepItem wep)
	{
		ammo = clipSize;
		reserve = maxReserve;
		Debug.Log("Ammo refilled for " + wep.name);
	}
}
