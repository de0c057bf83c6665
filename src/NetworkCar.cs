/*
 * Keeps a car in sync over Photon and handles its health, death and saved upgrades. The owner
 * streams input, pose, velocity and turret rotation through OnPhotonSerializeView. Other clients
 * store these values, and FixedUpdate extrapolates and eases the car toward them. Damage arrives
 * as ApplyDamage RPCs that act only on the owner, which drains Shield before Life and broadcasts
 * Die once Life reaches zero. Die and Suicide report the death, play DeadAnim everywhere and
 * schedule network destruction three seconds later. The remaining methods read and write
 * PlayerPrefs keys built from prefabName to track purchases and attachments.
 */
using UnityEngine;
using System.Collections.Generic;
using Photon;
using UnityStandardAssets.Vehicles.Car;

[RequireComponent(typeof(CarInput))]
public class NetworkCar : Photon.PunBehaviour
{
	[HideInInspector] public CarInput m_CarInput;

	Rigidbody rb;
	public Vector3 correctPlayerPos = Vector3.zero; // We lerp towards this
	Quaternion correctPlayerRot = Quaternion.identity; // We lerp towards this
	Quaternion correctTurretRot = Quaternion.identity; // We lerp towards this
	[HideInInspector] public bool drawTracer = true;
	[HideInInspector] public Material ForTrace;
	private Vector3 currentVelocity;
	private float updateTime;
	
	public Texture icon;
	public string displayName;
	public string prefabName;
	public string description; // eng
	public string descriptionRU; // rus
	public List<attachCarItem> AllAttachments = new List<attachCarItem>(); // attaches that player equip on awtomat.
	public attachCarItem[] AllAwalAttachments; // attaches that can be equip on awtomat
	public int Life = 100;
	public int Damage = 10;
	public int Shield = 100;
	public int Cost = 100000;
	public int RepairCost = 500;

	public Currency CostCurrency;
	public Currency RepairCurrency;

	public AudioClip[] DamageSFX;
	public AudioClip ShootSFX;
	public GameObject ExplosionPrefab;
	public GameObject Turret;
	public GameObject muzzle;
	public GameObject muzzleFlash;
	[HideInInspector] public GameObject blood;
	public AudioSource aS;
	public GameObject FakeShadow;
	
	private PhotonView pv;
	private TouchZone zoneAim;

	void Awake()
	{
		m_CarInput = GetComponent<CarInput>();
		rb = GetComponent<Rigidbody>();

		aS = GetComponent<AudioSource>();
		pv = GetComponent<PhotonView>();

		// Needs TouchController.Instance to exist when Awake runs.
		zoneAim = TouchController.Instance.GetZone(4);
	}

	public void FixedUpdate()
	{
		// Runs only for copies owned by another player, and not in the scene at build index 0.
		if (!photonView.isMine && Application.loadedLevel != 0)
		{
			// We get 15 updates per sec sometimes less so we need to interpolate between the receival of network data.
			Vector3 lerpedPos = correctPlayerPos + currentVelocity * (Time.time - updateTime);

			// The target is the last received position advanced by the received velocity. For
			// example, at 10 m/s with 0.05 s since the packet, the target lies 0.5 m ahead. A
			// factor of deltaTime*4 closes about 8% of the gap per 0.02 s step.
			transform.position = Vector3.Lerp(transform.position, lerpedPos, Time.deltaTime * 4f);
			transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 4f);
			Turret.transform.rotation = Quaternion.Lerp(Turret.transform.rotation, correctTurretRot, Time.deltaTime * 4f);
		}
	}

	// Car's shoot effect
	[PunRPC]
	public void TurretShootEff(string gunShot, Vector3 HitPos)
	{
		aS.PlayOneShot(ShootSFX);

		// A zero hit position plays only the sound. A real hit exactly at the world origin is
		// treated the same way.
		if (HitPos != Vector3.zero)
		{
			// Remote copies show flash, tracer and blood; the owner shows only the muzzle flash.
			if (!GetComponent<PhotonView>().isMine)
			{
				if (muzzleFlash && muzzle != null)
				{
					GameObject flash = Instantiate(muzzleFlash, muzzle.transform.position, muzzle.transform.rotation);
					flash.transform.parent = transform;
					Destroy(flash, 1f);
				}
				
				if (drawTracer)
				{
					GameObject tracer = new GameObject();
					tracer.transform.SetParent(roomManager.Instance.transform);
					tracer.name = "tracer";
					LineRenderer lr = tracer.AddComponent<LineRenderer>();
					lr.SetWidth(0.01f, 0.005f);
					lr.material = ForTrace;
					lr.material.color = Color.yellow;

					tpEffect TpE = GetComponent<tpEffect>();
					// The tracer starts at the tpEffect muzzle when one exists, otherwise at the
					// car's origin, and it lives for 0.05 s.
					if (TpE == null) lr.SetPosition(0, transform.position);
					else lr.SetPosition(0, TpE.muzzle.position);

					lr.SetPosition(1, HitPos);
					Destroy(tracer, 0.05f);
				}
				
				if (blood != null)
				{
					var obj = Instantiate(blood, HitPos, Quaternion.identity);
					Destroy(obj, 3f);
				}
			}
			else if (muzzleFlash && muzzle != null)
			{
				GameObject flash = Instantiate(muzzleFlash, muzzle.transform.position, muzzle.transform.rotation);
				flash.transform.parent = transform;
				Destroy(flash, 1f);
			}
		}
	}

	[PunRPC]
	public void ApplyDamage(int dmg, string name, string col)
	{
		// Only the owning client changes values; other clients ignore the same RPC, and a dead car
		// ignores further hits.
		if (pv.isMine && Life > 0)
		{
			killer = name;

			// apply shield firstly
			if (Shield > 0)
			{
				// While the shield holds, damage above 9999 hits both life and shield. Otherwise
				// excess does not carry over: with shield 30 and dmg 50, shield becomes 0 and life
				// is unchanged.
				if (dmg > 9999) Life -= dmg; // IF car crush into something really, really strong
				Shield -= dmg;
				if (Shield < 0) Shield = 0;
			}
			else
			{
				Life -= dmg;
				// Life is reported to roomManager unless the damage source is "suicide".
				if (col != "suicide")
					roomManager.Instance.SetCarLife(roomManager.Instance.GetCar(), Life);
			}

			// Die is broadcast but acts only on the owner. A surviving car plays a random damage
			// clip instead.
			if (Life <= 0 && GetComponent<PhotonView>().isMine) GetComponent<PhotonView>().RPC("Die", PhotonTargets.All, name);
			else if (DamageSFX.Length > 0 && aS) aS.PlayOneShot(DamageSFX[Random.Range(0, DamageSFX.Length)]);
		}
	}

	/// <summary>
	/// Guards Die and Suicide so the death path runs once per car even if several RPCs arrive.
	/// </summary>
	bool rdSpawned;
	/// <summary>
	/// Set by ApplyDamage or Suicide. Die uses this field for the feed and the Died message, but
	/// its Killer parameter for gotKill.
	/// </summary>
	string killer;
	[PunRPC]
	public void Die(string Killer)
	{
		if (!rdSpawned && pv && pv.isMine)
		{
			rdSpawned = true;
			
			if (PlayerGUI.Instance)
				PlayerGUI.Instance.DisableAllAddons();
			
			PlayerPrefs.SetInt("deaths", PlayerPrefs.GetInt("deaths") + 1);
			roomManager.Instance.SendMessage("Died", killer);

			// The feed gets the killer first and this player's name second.
			killFeedChat.Instance.gameObject.GetComponent<PhotonView>().RPC("addFeed", PhotonTargets.All, killer, PhotonNetwork.playerName);
			
			GameObject k = roomManager.Instance.FindKillerScene(killer);
			
			pv.RPC("DeadAnim", PhotonTargets.All, null);
			
			// No kill credit is sent when the killer name is this player's own name.
			if (Killer != PhotonNetwork.playerName && k != null && k.GetComponent<PhotonView>() != null)
				k.GetComponent<PhotonView>().RPC("gotKill", PhotonTargets.Others, Killer);
			
			// Network destruction follows after 3 s, the same time as the explosion's lifetime.
			Invoke("DestroyPlayer", 3f);

			// destroy car
			CarCrash();
		}
	}

	[PunRPC]
	public void Suicide(string Killer)
	{
		if (!rdSpawned && pv && pv.isMine)
		{
			rdSpawned = true;
			// Suicide sets killer itself and sends no gotKill.
			killer = Killer;
			
			if (PlayerGUI.Instance)
				PlayerGUI.Instance.DisableAllAddons();
			
			PlayerPrefs.SetInt("deaths", PlayerPrefs.GetInt("deaths") + 1);
			roomManager.Instance.SendMessage("Died", killer);

			killFeedChat.Instance.gameObject.GetComponent<PhotonView>().RPC("addFeed", PhotonTargets.All, killer, PhotonNetwork.playerName);
			
			GameObject k = roomManager.Instance.FindKillerScene(killer);
			
			pv.RPC("DeadAnim", PhotonTargets.All, null);
			
			Invoke("DestroyPlayer", 3f);
			
			// destroy car
			CarCrash();
		}
	}

	void CarCrash()
	{
		// CarInput then stops reading touch input and zeroes turret rotation.
		GetComponent<CarInput>().controlable = false;
	}

	void DestroyPlayer()
	{
		if (!pv) pv = GetComponent<PhotonView>();

		// Only the owner may call PhotonNetwork.Destroy, so ownership is checked before
		// broadcasting.
		if (pv.isActiveAndEnabled && pv.isMine)
			pv.RPC("DestroyPl", PhotonTargets.All);
	}

	/// <summary>
	/// An empty receiver so that NetDamage's ImpactTarget RPC has a target.
	/// </summary>
	[PunRPC] void ImpactTarget() { }
	
	[PunRPC]
	public void DeadAnim()
	{
		GameObject explosion = Instantiate(ExplosionPrefab, transform.position, transform.rotation);
		Destroy(explosion, 3f);
		// This runs on every client, so each stamps its own local player name as the owner.
		explosion.GetComponent<explosionDmg>().Owner = PhotonNetwork.playerName;

		// disable collider
		Collider col = GetComponent<Collider>();
		// The collider is kept when characterControls is present.
		if (col && !GetComponent<characterControls>()) col.enabled = false;

		// delete wheel colliders
		WheelCollider[] wC = GetComponentsInChildren<WheelCollider>();
		// Wheel collider objects are destroyed so that the body no longer rides on wheels.
		foreach (var w in wC) Destroy(w.gameObject);
		
		// deactivate wheels mesh
		CarController carC = GetComponent<CarController>();
		foreach (var wM in carC.m_WheelMeshes)
		{
			if (wM.GetComponent<MeshRenderer>())
				wM.GetComponent<MeshRenderer>().enabled = false;
			else wM.GetComponentInChildren<MeshRenderer>().enabled = false;
		}
	}

	[PunRPC]
	public void DestroyPl()
	{
		if (pv.isActiveAndEnabled && pv.isMine)
			PhotonNetwork.Destroy(gameObject);
	}

	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{           
		// The writer sends seven values, and the reader must take them in the same order and with
		// the same types.
		if (stream.isWriting)
		{
			// Remote copies store the owner's input in CarInput, whose ApplyInput drives the
			// CarController alongside the position correction.
			stream.SendNext(m_CarInput.Steer);
			stream.SendNext(m_CarInput.Accell);
			stream.SendNext(m_CarInput.Handbrake);
			
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(rb.velocity);
			stream.SendNext(Turret.transform.rotation);
		}
		else
		{
			// Receive
			m_CarInput.Steer = (float)stream.ReceiveNext();
			m_CarInput.Accell = (float)stream.ReceiveNext();
			m_CarInput.Handbrake = (float)stream.ReceiveNext();

			// The received pose becomes the target. updateTime, stamped on receipt, drives the
			// extrapolation in FixedUpdate.
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
			currentVelocity = (Vector3)stream.ReceiveNext();
			correctTurretRot = (Quaternion)stream.ReceiveNext();

			// Lagg Compensation
			updateTime = Time.time;
		}
	}

	public void GetUpgrades()
	{
	}

	[PunRPC]
	public void SetCarAttach(string carName, string AttachName)
	{
		// Applies only when this object's name matches carName.
		if (gameObject.name == carName)
			gameObject.GetComponent<attachCarMan>().setAttach(AttachName);
	}

	public void ApplyUpgrades(NetworkCar selectedCar)
	{
		// Keys are prefabName joined with the attachment type. Scene 0 applies changes locally;
		// other scenes use a buffered RPC so that late joiners get it too, passing this object's
		// name.
		if (PlayerPrefs.HasKey(selectedCar.prefabName + CarAttachType.Weapoon))
		{
			if (Application.loadedLevel == 0)
				selectedCar.gameObject.GetComponent<attachCarMan>().setAttach(PlayerPrefs.GetString(selectedCar.prefabName + CarAttachType.Weapoon));
			else pv.RPC("SetCarAttach", PhotonTargets.AllBuffered, name, PlayerPrefs.GetString(selectedCar.prefabName + CarAttachType.Weapoon));
		}
		else
		{
			// With no saved weapon, the first available attachment is saved and applied, which
			// requires AllAwalAttachments to be non-empty.
			PlayerPrefs.SetString(selectedCar.prefabName + CarAttachType.Weapoon, selectedCar.AllAwalAttachments[0].prefabName);
			
			if (Application.loadedLevel == 0)
				selectedCar.gameObject.GetComponent<attachCarMan>().setAttach(selectedCar.AllAwalAttachments[0].prefabName);
			else pv.RPC("SetCarAttach", PhotonTargets.AllBuffered, name, selectedCar.AllAwalAttachments[0].prefabName);
		}
		// Engine, life and defence slots without a saved key are removed locally in every scene
		// rather than by RPC.
		if (PlayerPrefs.HasKey(selectedCar.prefabName + CarAttachType.Engine))
		{
			if (Application.loadedLevel == 0)
				selectedCar.gameObject.GetComponent<attachCarMan>().setAttach(PlayerPrefs.GetString(selectedCar.prefabName + CarAttachType.Engine));
			else pv.RPC("SetCarAttach", PhotonTargets.AllBuffered, name, PlayerPrefs.GetString(selectedCar.prefabName + CarAttachType.Engine));
		}
		else selectedCar.gameObject.GetComponent<attachCarMan>().deleteAttach(CarAttachType.Engine);
		if (PlayerPrefs.HasKey(selectedCar.prefabName + CarAttachType.Life))
		{
			if (Application.loadedLevel == 0)
				selectedCar.gameObject.GetComponent<attachCarMan>().setAttach(PlayerPrefs.GetString(selectedCar.prefabName + CarAttachType.Life));
			else pv.RPC("SetCarAttach", PhotonTargets.AllBuffered, name, PlayerPrefs.GetString(selectedCar.prefabName + CarAttachType.Life));
		}
		else selectedCar.gameObject.GetComponent<attachCarMan>().deleteAttach(CarAttachType.Life);
		if (PlayerPrefs.HasKey(selectedCar.prefabName + CarAttachType.Defence))
		{
			if (Application.loadedLevel == 0)
				selectedCar.gameObject.GetComponent<attachCarMan>().setAttach(PlayerPrefs.GetString(selectedCar.prefabName + CarAttachType.Defence));
			else pv.RPC("SetCarAttach", PhotonTargets.AllBuffered, name, PlayerPrefs.GetString(selectedCar.prefabName + CarAttachType.Defence));
		}
		else selectedCar.gameObject.GetComponent<attachCarMan>().deleteAttach(CarAttachType.Defence);
	}

	public bool CheckCarByed()
	{
		// A car counts as bought when its "owns" key exists, whatever its value.
		if (PlayerPrefs.HasKey(prefabName + "owns")) return true;
		else return false;
	}
	public bool CheckCarEqiped()
	{
		if (PlayerPrefs.GetString("Infantrycar") == prefabName) return true;
		else return false;
	}
	public bool CheckCarUpgradeByed(NetworkCar car, attachCarItem Upgrade)
	{
		// GrenadeLauncher always counts as bought.
		if (Upgrade.prefabName == "GrenadeLauncher") return true;

		if (PlayerPrefs.HasKey(car.prefabName + Upgrade.prefabName)) return true;
		else return false;
	}
	public bool CheckCarUpgradeEqiped(NetworkCar car, attachCarItem Upgrade)
	{
		// Compares the saved value for the type with Upgrade.name, while the purchase checks use
		// prefabName.
		if (PlayerPrefs.GetString(car.prefabName + Upgrade.type) == Upgrade.name) return true;
		else return false;
	}

	public attachCarItem CheckByedItemOnCar(NetworkCar selectedCar, string ItemTypeName)
	{
		// A saved empty string is treated as nothing equipped and returns null.
		if (PlayerPrefs.HasKey(selectedCar.prefabName + ItemTypeName) &&
		    PlayerPrefs.GetString(selectedCar.prefabName + ItemTypeName) != string.Empty)
		{
			return selectedCar.GetComponent<attachCarMan>().FindAttach(
				PlayerPrefs.GetString(selectedCar.prefabName + ItemTypeName), selectedCar).GetComponent<attachCarItem>();
		}
		else return null;
	}
}
