/*
 * Turns physical contact into networked damage. On first contact the damage scales with this
 * body's speed, and while contact lasts a flat amount is sent every physics step. Damage goes out
 * as ApplyDamage RPCs on the other object's PhotonView. Hit effects and sounds are spawned at the
 * contact points.
 */
using UnityEngine;

public class NetDamage : MonoBehaviour
{
	public bool OwnDamage;
	public bool DynamicDamage;

	public GameObject bloodHit;
	public GameObject dirtHit;
	public AudioSource aS;
	public AudioClip[] CollisionBodySound;
	public AudioClip[] CollisionWallSound;

	private Rigidbody car;
	public int CollisionEnterDamage;
	public int CollisionStayDamage;
	
	void Start()
	{
		car = GetComponent<Rigidbody>();
		// The fallback lets the script sit on a child collider of a car.
		if (car == null)
			car = GetComponentInParent<Rigidbody>();

		NetworkCar Net = GetComponent<NetworkCar>();
		// On a car, NetworkCar.Damage replaces the inspector value as the impact factor.
		if (Net)
			CollisionEnterDamage = Net.Damage;
	}
	
	void OnCollisionEnter(Collision collision)
	{    
		if (CollisionEnterDamage > 0)
		{
			PhotonView pv = collision.gameObject.GetComponent<PhotonView>();
			// Skips objects that share this object's name.
			if (pv && car && collision.gameObject.name != gameObject.name)
			{
				// For example, with factor 10, a hit at 2.5 m/s gives 25 and is sent, while at 2
				// m/s the result is exactly 20 and nothing happens.
				if (CollisionEnterDamage * car.velocity.magnitude > 20f)
				{
					pv.RPC("ImpactTarget", PhotonTargets.All);
					pv.RPC("ApplyDamage", PhotonTargets.All, (int)(CollisionEnterDamage * car.velocity.magnitude), PhotonNetwork.playerName, "car");

					// on hit blood effect
					BloodHit(collision);
				}
			}
			else if (pv && !car)
			{
				// Without a rigidbody, the flat factor is sent regardless of speed.
				pv.RPC("ApplyDamage", PhotonTargets.All, CollisionEnterDamage, PhotonNetwork.playerName, "body");

				// on hit blood effect
				BloodHit(collision);
			}
			else if (dirtHit)
			{
				// Surfaces without a PhotonView get a dirt effect at every contact point and a
				// random wall sound.
				for (int i = 0; i <= collision.contacts.Length -1; i++) 
				{
					var obj = Instantiate(dirtHit, collision.contacts[i].point, Quaternion.identity);
					Destroy(obj, 2f);
				}

				// The integer Random.Range excludes its upper bound, so every clip index is valid.
				if (aS && CollisionWallSound.Length > 0) aS.PlayOneShot(CollisionWallSound[Random.Range(0, CollisionWallSound.Length)]);
			}
		}
	}

	void BloodHit(Collision collision)
	{
		// on hit blood effect
		if (bloodHit) for (int i = 0; i <= collision.contacts.Length -1; i++) 
		{
			var obj = Instantiate(bloodHit, collision.contacts[i].point, Quaternion.identity);
			Destroy(obj, 2f);
		}

		if (aS && CollisionBodySound.Length > 0) aS.PlayOneShot(CollisionBodySound[Random.Range(0, CollisionBodySound.Length)]);
	}
	
	void OnCollisionStay(Collision collision)
	{    
		// Damage is sent every step that contact lasts, so the total grows with contact time; the
		// same RPC goes out with or without a rigidbody.
		if (CollisionStayDamage > 0)
		{
			if (bloodHit)
			{
				// Only the first contact point gets a blood effect here.
				var obj = Instantiate(bloodHit, collision.contacts[0].point, Quaternion.identity);
				Destroy(obj, 2f);
			}

			PhotonView pv = collision.gameObject.GetComponent<PhotonView>();
			if (pv && car)
			{
				pv.RPC("ApplyDamage", PhotonTargets.All, CollisionStayDamage, PhotonNetwork.playerName, "body");
			}
			if (pv && !car)
			{
				pv.RPC("ApplyDamage", PhotonTargets.All, CollisionStayDamage, PhotonNetwork.playerName, "body");
			}
		}
	}
}
