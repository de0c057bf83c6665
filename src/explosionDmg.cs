/*
 * When the local client owns this explosion, it damages and pushes whatever lies within rd of it,
 * once at start. Each collider in range gets a PhotonView from itself or a parent. Objects with
 * tpEffect, zombieAi or NetworkCar get ApplyDamage on all clients, and non-cars also get
 * ImpactTarget.
 */
using UnityEngine;

public class explosionDmg : MonoBehaviour {
 
 	public float dmg = 120f;
	public float rd = 10f;
	public float force = 100f;
	public string Owner = string.Empty;
	
	
	void Start () {
	
	if(GetComponent <PhotonView>().isMine)
	{
	
		AreaDamageEnemies(transform.position,rd,dmg); 
	
		return;
	
	}
	}
	
	void AreaDamageEnemies(Vector3 location, float radius, float damage)
	{
		Collider[] hitColliders = Physics.OverlapSphere(location, radius);
		foreach( Collider hc in hitColliders)
		{	
			if(GetComponent <PhotonView>().isMine && hc != null)
			{	
				if(hc.GetComponent < PhotonView >() != null)
				{	
					PhotonView getPhView = hc.GetComponent< PhotonView>();
					if(getPhView !=null)
					{
						if(hc.gameObject != null)
						{						
							// tpEffect is looked up on the PhotonView's object, the other two on
							// the collider's own object.
							if(getPhView.gameObject.GetComponent<tpEffect>() != null || hc.gameObject.GetComponent<zombieAi>() != null || hc.gameObject.GetComponent<NetworkCar>() != null)
							{							
								// The cast truncates, so 120.9 is sent as 120.
								getPhView.RPC("ApplyDamage",PhotonTargets.All,(int)damage,Owner,hc.name);
								if(hc.gameObject.GetComponent<NetworkCar>() == null){
									getPhView.RPC("ImpactTarget",PhotonTargets.All);
								}
							}
						}	
					}
				}
				else
				{
					PhotonView getPhView = hc.GetComponentInParent<PhotonView>();
					if(getPhView != null)
					{
						if(hc.gameObject != null)
						{
							if(getPhView.gameObject.GetComponent<tpEffect>() != null || hc.gameObject.GetComponent<zombieAi>() != null || hc.gameObject.GetComponent<NetworkCar>() != null)
							{
								getPhView.RPC("ApplyDamage",PhotonTargets.All,(int)damage,Owner,hc.name);
								if(hc.gameObject.GetComponent<NetworkCar>() == null){
									getPhView.RPC("ImpactTarget",PhotonTargets.All);
								}
							}
						}
					}	
				}	
			}			
			if(hc.GetComponent< Rigidbody >() != null)
			{
				float distance = Vector3.Distance(transform.position,hc.transform.position);
				// Integer Random.Range returns 1 or 2. The negative distance points the push down
				// and grows it with range: force 100, multiplier 2 and distance 4 give 800
				// downward.
				hc.GetComponent< Rigidbody >().AddForce(Vector3.up * force*Random.Range(1,3)* -distance);			
			}	
		}
	}
}
