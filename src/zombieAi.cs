using UnityEngine;

// Zombie or bot: walks to the nearest player, hits it when close, dies when its health runs out.
public class zombieAi : MonoBehaviour
{
	public int health = 100;
	public float speed = 3f;
	public float attackRange = 2f;
	public int attackDamage = 10;
	public float attackRate = 1f;

	float attackCool;
	PhotonView pv;

	void Awake()
	{
		pv = GetComponent<PhotonView>();
	}

	void Update()
	{
		if (!pv.isMine || health <= 0 || !roomManager.Instance) return;

		GameObject target = null;
		float best = float.MaxValue;
		foreach (GameObject p in roomManager.Instance.AllPlayers)
		{
			if (!p) continue;
			float d = Vector3.Distance(transform.position, p.transform.position);
			if (d < best)
			{
				best = d;
				target = p;
			}
		}
		if (!target) return;

		Vector3 dir = target.transform.position - transform.position;
		dir.y = 0;
		dir.Normalize();
		if (dir != Vector3.zero) transform.forward = dir;

		if (attackCool > 0) attackCool -= Time.deltaTime;
		if (best > attackRange) transform.position = transform.position + dir * speed * Time.deltaTime;
		else if (attackCool <= 0)
		{
			attackCool = attackRate;
			target.GetComponent<PhotonView>().RPC("ApplyDamage", PhotonTargets.All, attackDamage, name, "body");
		}
	}

	[PunRPC]
	public void ApplyDamage(int dmg, string killer, string part)
	{
		if (health <= 0) return;
		health -= dmg;
		if (health > 0) return;

		Debug.Log(name + " killed by " + killer);
		roomManager rm = roomManager.Instance;
		rm.AllZombies.Remove(gameObject);
		rm.AllBots.Remove(gameObject);
		if (!pv.isMine) return;

		killFeedChat.Instance.GetComponent<PhotonView>().RPC("addFeed", PhotonTargets.All, killer, name);
		GameObject k = rm.FindKillerScene(killer);
		if (k && k.GetComponent<PlayerGUI>())
			k.GetComponent<PhotonView>().RPC("gotKill", PhotonTargets.All, killer);
		PhotonNetwork.Destroy(gameObject);
	}

	[PunRPC]
	public void ImpactTarget()
	{
		Debug.Log(name + " hit");
	}
}
