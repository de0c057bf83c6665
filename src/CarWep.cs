/*
 * Turret weapon for a networked car: each frame it counts down a fire cooldown, reads two touch
 * zones, and on a fire press spends one round and either raycasts for a hit or spawns networked
 * projectiles. Start copies muzzle, sound, blood and turret references onto the NetworkCar found
 * through the parent PhotonView, fills the clip and looks up the touch zones. Firing needs an
 * expired cooldown, the "Idle" animator state and a controllable car, and shot effects go to all
 * players by RPC while OnGUI draws the ammo count.
 */
using UnityEngine;

public class CarWep : MonoBehaviour
{
	public float shootSpeed = 500f;
	public int clipSize = 6;
	public bool drawTracer = true;

	// Damage & Range Variables
	public int maxDamage = 50;
	/// <summary>
	/// Each raycast hit deals Random.Range(lowDamage, maxDamage) on ints, so the upper bound is
	/// excluded: with 30 and 50 a hit deals 30 to 49.
	/// </summary>
	public int lowDamage = 30;
	/// <summary>
	/// Seconds added to coolDown per shot, so 0.1 allows about ten shots a second while fire is
	/// held.
	/// </summary>
	public float rateOfFire = 0.1f;
	public float range = 1500f;
	public float accuracy = 0.3f;

	// GUI Variables
	public GameObject SpawnProjectile;
	public GameObject LaserSight;
	public GameObject Turret;
	public GameObject[] ProjectileSpawnPoints;
	public Material ForTrace;
	public Texture hitMarker;
	/// <summary>
	/// Copied into killCool whenever a raycast hits a player that has a PhotonView.
	/// </summary>
	private float hitMarkerTime = 1f;

	// Animation Variables
	public Animator anim;
	public Animator GunAnim;
	public characterControls cc;

	// Ammo Variables
	public int ammo;
	[HideInInspector]
	public int oldAmmo;
	/// <summary>
	/// Counts down in Update, and shots are allowed only at zero or below; since shots add
	/// rateOfFire rather than set it, any overshoot below zero shortens the next wait.
	/// </summary>
	float coolDown;


	public bool singleShot;
	public float StartDelay = 0.0f;

	
	public camRecoil recoilScript;
	public GameObject groundHit; 
	public GameObject bloodHit;
	public Transform muzzle;
	public GameObject muzzleFlash;
	public AudioClip StartDelaySFX; 
	public AudioClip shootSFX; 
	public AudioClip EndAmmoSFX;
	public AudioClip EndFireSFX;
	public AudioClip reloadSFX; 
	public PhotonView tpEff;
	NetworkCar MyCar;
	float killCool;
	TouchZone zoneFire;
	TouchZone zoneAddAmmo;

	void Start()
	{
		tpEff = GetComponentInParent<PhotonView>();
		// The NetworkCar must sit on the same object as the PhotonView found among the parents.
		MyCar = tpEff.gameObject.GetComponent<NetworkCar>();
		MyCar.muzzle = muzzle.gameObject;
		MyCar.ShootSFX = shootSFX;
		MyCar.drawTracer = drawTracer;
		MyCar.blood = bloodHit;
		MyCar.Turret = Turret;


		
		ammo = clipSize;

		zoneFire = TouchController.Instance.GetZone (ZoneType.Fire);
		zoneAddAmmo = TouchController.Instance.GetZone (ZoneType.Mini1);
	}
	


	void Update()
	{
		if(coolDown>0)
		{
			coolDown -= Time.deltaTime;
		}

		// singleShot fires once per press, while otherwise holding the zone retries every frame
		// and coolDown limits the rate.
		if (singleShot) {
			if (zoneFire != null && zoneFire.JustUniPressed (true, true)) {
				FireSingle ();
			}
		} else if (zoneFire != null && zoneFire.UniPressed (true, true)) {
			FireSingle ();
		}

		// The Mini1 zone hands this weapon and its car to PFab to buy ammo or repair.
		if ( zoneAddAmmo!=null && zoneAddAmmo.JustUniPressed (true, true)) {
			PFab.Instance.BuyAmmoOrRepairCar(null, MyCar,this);
		}
	}
	



	public void FireSingle() {
		if (coolDown <= 0) 
		{ 
			// Shots start only from "Idle" on layer 0, and IsShoot stays true for 0.05 s until
			// ClearFire, so the animator state can also hold back the next shot.
			if (anim.GetCurrentAnimatorStateInfo(0).IsName("Idle") && MyCar.m_CarInput.controlable)
			{
				if (ammo > 0) 
				{
					//Animation and Ammo 
					anim.SetBool("IsShoot", true);
					ammo -= 1;
					
					coolDown += rateOfFire;
					
					ShowMuzzle();
					// With no projectile prefab the weapon is hitscan.
					if(!SpawnProjectile)
					{
						RaycastHit hit;
						// The ray's length is bounded by range, and scaling the direction does not
						// extend it.
						if (Physics.Raycast (muzzle.position, muzzle.transform.forward * 100.0f, out hit, range)) {
							
							if (drawTracer) {
								GameObject g = new GameObject();
								g.transform.SetParent(roomManager.Instance.transform);
								g.name = "tracer";
								LineRenderer lr = g.AddComponent<LineRenderer>();
								lr.SetWidth(0.01f, 0.005f);
								lr.material = ForTrace;
								lr.material.color = Color.yellow;
								lr.SetPosition(0, muzzle.position);
								lr.SetPosition(1, hit.point);
								Destroy(g, 0.05f);
							}
							// Other clients receive the hit point for their effects, and a miss
							// sends Vector3.zero.
							tpEff.RPC("TurretShootEff",PhotonTargets.All, shootSFX.name,hit.point);

							//Hit Point Sprite Effect
							if (hit.transform.tag == "Player") {

								if (hit.transform.GetComponent<PhotonView>() != null)
                                {
									tpEff.gameObject.SendMessage("hitCol",hit.collider);
									// Each client applies the damage, receiving the shooter's name
									// and the collider name.
									hit.transform.GetComponent <PhotonView>().RPC("ApplyDamage", PhotonTargets.All, Random.Range(lowDamage, maxDamage), PhotonNetwork.playerName, hit.collider.name);
									killCool = hitMarkerTime;
								}

								GameObject blood = Instantiate(bloodHit, hit.point, Quaternion.identity);
								Destroy(blood, 2);
							}
							else
							{
								// Turns the impact effect so that its up axis follows the surface
								// normal.
								Quaternion rot = Quaternion.FromToRotation(Vector3.up, hit.normal);
								GameObject g = Instantiate(groundHit, hit.point,rot);
								Destroy(g, 2);
							}

						}
						else
						{
							tpEff.RPC("TurretShootEff",PhotonTargets.All, shootSFX.name,Vector3.zero);
						}
					}
					else
					{
						// Without spawn points one projectile leaves the muzzle; otherwise each
						// spawn point gets one, and moveFwd pushes it forward at shootSpeed.
						if(ProjectileSpawnPoints.Length==0)
						{
							ShowMuzzle();
							
							GameObject bulletSpawn =  PhotonNetwork.Instantiate(SpawnProjectile.name, muzzle.position, muzzle.transform.rotation, 0);
							bulletSpawn.GetComponent<PhotonView>().RPC("moveFwd", PhotonTargets.All,shootSpeed,PhotonNetwork.playerName);
							bulletSpawn.GetComponent<projectile>().Owner = PhotonNetwork.playerName;
							
							tpEff.RPC("TurretShootEff",PhotonTargets.All, shootSFX.name,Vector3.zero);
						}
						else
						{
							
							ShowMuzzle();
							
							foreach (GameObject spawnPoint in ProjectileSpawnPoints)
							{
								GameObject bulletSpawn =  PhotonNetwork.Instantiate(SpawnProjectile.name, spawnPoint.transform.position, spawnPoint.transform.rotation, 0);
								bulletSpawn.GetComponent<PhotonView>().RPC("moveFwd", PhotonTargets.All,shootSpeed,PhotonNetwork.playerName);
								bulletSpawn.GetComponent<projectile>().Owner = PhotonNetwork.playerName;
								
							}
							tpEff.RPC("TurretShootEff",PhotonTargets.All, shootSFX.name,Vector3.zero);
							
						}
						
						
						
						
					}
					
					
					
					Invoke("ClearFire", 0.05f);
				}
				else
				{
					// On an empty clip only the empty sound plays, once per rateOfFire, and ammo is not
					// refilled here.
					tpEff.gameObject.GetComponent<NetworkCar>().aS.PlayOneShot(EndAmmoSFX);
					coolDown += rateOfFire;
				}
			}
		}
	}

	void ClearFire()
	{
		anim.SetBool ("IsShoot",false);
	}
	
	void ShowMuzzle()
	{
		// The flash is parented to the weapon and removed after one second.
		if(muzzleFlash && muzzle != null)
		{
			GameObject obj = Instantiate(muzzleFlash, muzzle.position, muzzle.rotation);
			
			obj.transform.parent = transform;
			Destroy(obj, 1f);
		}
	}

	void OnGUI() {
		if (roomManager.Instance != null) {
			GUI.skin = roomManager.Instance.skin;
			GUIStyle fontStyle = new GUIStyle (GUI.skin.box);
			// Font sizes scale with screen width, so a width of 1920 gives 96 here and 57 below.
			fontStyle.fontSize = (int)(Screen.width * 0.05f);
			GUIStyle fontStyle2 = new GUIStyle (GUI.skin.box);
			fontStyle2.fontSize = (int)(Screen.width * 0.03f);
			fontStyle2.alignment = TextAnchor.MiddleLeft;
			// Near the bottom-left it shows rounds left over clip size, for example "4/6".
			GUI.Label (new Rect (Screen.width * 0.03f, Screen.height - Screen.height * 0.2f, Screen.width * 0.15f, Screen.height * 0.1f), ammo + "/" + clipSize, fontStyle);
		}
	}
}
