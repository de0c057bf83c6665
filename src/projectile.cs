using UnityEngine;

// A fired shell: flies along its forward until it hits something; a NetDamage on the same prefab deals the damage.
public class projectile : MonoBehaviour
{
	public string Owner = string.Empty;
	public float lifeTime = 5f;

	void Start()
	{
		Invoke("Expire", lifeTime);
	}

	[PunRPC]
	public void moveFwd(float speed, string owner)
	{
		Owner = owner;
		GetComponent<Rigidbody>().velocity = transform.forward * speed;
	}

	void OnCollisionEnter(Collision collision)
	{
		Expire();
	}

	void Expire()
	{
		if (GetComponent<PhotonView>().isMine) PhotonNetwork.Destroy(gameObject);
	}
}
