/*
 * ApplyDamage runs on every client: each client lowers health and, at death, removes the object
 * from roomManager's lists. Only the owner posts the kill feed, credits a killer that has a
 * PlayerGUI, and destroys the networked object. The owner also bites a car on every physics step
 * while they touch.
 */
using UnityEngine;

// Zombie or bot: takes damage and dies when its health runs out; hurts a car that touches it.
public class zombieAi : MonoBehaviour
{
	public int health = 100;
	public int biteDamage = 1;

	PhotonView pv;

	void Awake()
	{
		pv = GetComponent<PhotonView>();
	}

	[PunRPC]
	public void ApplyDamage(int dmg, string killer, string part)
	{
		// Hits after death are ignored, so the kill is handled once.
		if (health <= 0) return;
		health -= dmg;
		if (health > 0) return;

		Debug.Log(name + " killed by " + killer);
		roomManager rm = roomManager.Instance;
		rm.AllZombies.Remove(gameObject);
		rm.AllBots.Remove(gameObject);
		// Non-owners stop here, so the feed line and the kill credit are sent once.
		if (!pv.isMine) return;

		killFeedChat.Instance.GetComponent<PhotonView>().RPC("addFeed", PhotonTargets.All, killer, name);
		GameObject k = rm.FindKillerScene(killer);
		if (k && k.GetComponent<PlayerGUI>())
			k.GetComponent<PhotonView>().RPC("gotKill", PhotonTargets.All, killer);
		PhotonNetwork.Destroy(gameObject);
	}

	void OnCollisionStay(Collision collision)
	{
		if (pv.isMine && collision.gameObject.GetComponent<NetworkCar>())
			collision.gameObject.GetComponent<PhotonView>().RPC("ApplyDamage", PhotonTargets.All, biteDamage, name, "body");
	}

	[PunRPC]
	public void ImpactTarget()
	{
		Debug.Log(name + " hit");
	}
}
