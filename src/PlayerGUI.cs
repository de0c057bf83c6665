/*
 * Runs the local player's on-screen HUD for a networked Photon match. FixedUpdate counts down four
 * timers, and OnGUI reads them as fade alphas for a blood overlay, a kill-reward line, a free
 * message and a promotion banner. The gotKill RPC adds score, XP and cash to PlayerPrefs,
 * re-checks the rank through roomManager, and refreshes the ammo and repair touch buttons, whose
 * visibility depends on stored currency. A touch zone toggles a pause menu that lists room players
 * and gives the master client kick and bot-spawn controls. Start sets Instance, the touch zones
 * and the components; gotKill re-fetches the PhotonView and AudioSource if they are still missing.
 */
using UnityEngine;
using System;

public class PlayerGUI : MonoBehaviour
{
    /// <summary>
    /// gotKill compares this collider's name with the last collider passed to hitCol to decide
    /// whether a kill was a headshot.
    /// </summary>
    public Collider head;
	/// <summary>
	/// When true, the blood overlay is skipped and each kill also re-checks the car repair button.
	/// </summary>
	public bool isCar;
	bool rdSpawned;
    /// <summary>
    /// Seconds of blood overlay left. ShowBloodyScreen sets it to 0.3, and OnGUI divides by 0.3 so
    /// the alpha falls from 1 to 0.
    /// </summary>
    float bloodTime;
	/// <summary>
	/// Set to 3 on each kill and used directly as alpha, so the label stays fully opaque until its
	/// last second and then fades out.
	/// </summary>
	float fragTime;
	[HideInInspector]
	public float msgTime;
	public string msg = string.Empty;
    /// <summary>
    /// Set to 5 on promotion. The banner stays opaque for four seconds and fades over the last one.
    /// </summary>
    private float promoTime;
	public AudioClip promotion;
    public AudioClip gotHeadShotSFX;
    public AudioClip gotKillSound;
	public AudioClip[] killStreaksInOrder;
	
	/// <summary>
	/// Rewards of the latest kill, drawn in gotKill and shown in the frag label. Integer
	/// Random.Range excludes its upper bound, so the defaults give 5 to 14 XP and 20 to 49 cash.
	/// </summary>
	int xpReward = 1;              
	int cashReward = 1;
	public int cashRewardLow = 20;
	public int cashRewardHigh = 50;
	public int xpRewardLow = 5;
	public int xpRewardHigh = 15;
	
	private AudioSource aS;
	/// <summary>
	/// The texture picked by the latest ShowBloodyScreen call, drawn full screen while bloodTime is
	/// positive.
	/// </summary>
	Texture bloodyScreen;
    public Texture[] bloodyScreens;
    /// <summary>
    /// Scroll position of the pause menu's player list, kept between OnGUI calls so the list does
    /// not jump back.
    /// </summary>
    Vector2 scroll = Vector2.zero; 
	[HideInInspector]
    public rankItem curRank;
    string victim = string.Empty;
    public bool paused;
    private TouchZone zonePause;
    private TouchZone zoneRepairCarForCrystals;
    private TouchZone zoneRepairCarForCash;
    /// <summary>
    /// Counts kills credited to this component and picks the kill-streak clip in gotKill.
    /// </summary>
    private int kills;
    private PhotonView pv;
    /// <summary>
    /// The last collider reported through hitCol, read by gotKill for the headshot check.
    /// </summary>
    private Collider colHit;

    /// <summary>
    /// Points to the most recently started PlayerGUI and is set in Start.
    /// </summary>
    public static PlayerGUI Instance { get; private set; }

    void Start()
    {
        Instance = this;
        // checkPromo runs before aS is fetched below. A promotion detected here shows the banner,
        // but its sound is skipped by the aS check.
        checkPromo();
        // The pause zone and both repair zones are looked up once here so Update can poll them
        // every frame.
        zonePause = TouchController.Instance.GetZone(5);
        zoneRepairCarForCash = TouchController.Instance.GetZone(12);               
        zoneRepairCarForCrystals = TouchController.Instance.GetZone(13);
        pv = GetComponent<PhotonView>();
        Init();
		aS = GetComponent<AudioSource>();
    }

    void Update()
    {
        // JustUniPressed fires once per press, so each tap flips paused. The touch controller is
        // disabled while paused and re-enabled on resume, the same way Unpause does it.
        if (zonePause != null && zonePause.JustUniPressed(true))
        {
            if (paused == false)
            {
                paused = true;
                if (TouchController.Instance)
                {
                    TouchController.Instance.DisableController();
                }
            }
            else
            {
                paused = false;
                if (TouchController.Instance)
                {
                    TouchController.Instance.EnableController();
                }
            }
        }

        // The cash zone is checked first. The crystals zone is only polled when the cash zone
        // exists and was not pressed this frame.
        if (zoneRepairCarForCash != null)
        {
            if (zoneRepairCarForCash.JustUniPressed(true))
            {
                PFab.Instance.BuyAmmoOrRepairCar(null, roomManager.Instance.GetCar(), null);
            }
            else if (zoneRepairCarForCrystals.JustUniPressed(true))
            {
                PFab.Instance.BuyAmmoOrRepairCar(null, roomManager.Instance.GetCar(), null);
            }
        }
    }

    void FixedUpdate()
    {
        // The timers drop by the fixed step and may end slightly below zero. OnGUI only draws
        // while a timer is above zero.
        if (bloodTime > 0)
            bloodTime -= Time.fixedDeltaTime;

		if (fragTime > 0)
			fragTime -= Time.fixedDeltaTime;
		
		if (msgTime > 0)
			msgTime -= Time.fixedDeltaTime;
		
		if (promoTime > 0)
			promoTime -= Time.fixedDeltaTime;
    }

    void Init()
    {
		// With a characterControls component, these seven zones are shown. Otherwise the same
		// seven are hidden.
		if (GetComponent<characterControls>())
        {
            TouchController.Instance.GetZone(9).EnableGUI();
            TouchController.Instance.GetZone(2).EnableGUI();
            TouchController.Instance.GetZone(3).EnableGUI();
            TouchController.Instance.GetZone(1).EnableGUI();
            TouchController.Instance.GetZone(6).EnableGUI();
            TouchController.Instance.GetZone(7).EnableGUI();
            TouchController.Instance.GetZone(8).EnableGUI();
        }
        else
        {
            TouchController.Instance.GetZone(9).DisableGUI();
            TouchController.Instance.GetZone(2).DisableGUI();
            TouchController.Instance.GetZone(3).DisableGUI();
            TouchController.Instance.GetZone(1).DisableGUI();    
            TouchController.Instance.GetZone(6).DisableGUI();
            TouchController.Instance.GetZone(7).DisableGUI();
            TouchController.Instance.GetZone(8).DisableGUI();
        }
	}

    public void DisableAllAddons()
    {
        // Hides the two repair buttons and the ammo button. CheckRepairCarBtn and CheckAddAmmoBtn
        // show them again when they can be afforded.
        TouchController.Instance.GetZone(13).DisableGUI();
        TouchController.Instance.GetZone(12).DisableGUI();
        TouchController.Instance.GetZone(11).DisableGUI();
    }

    public void CheckAddAmmoBtn()
    {
        // Crystals count as the stored amount plus addcrystals. For example, 0 + 1 shows the ammo
        // button and 0 + 0 hides it.
        if (1 <= PlayerPrefs.GetInt("crystals") + PlayerPrefs.GetInt("addcrystals"))
        {
            TouchController.Instance.GetZone(11).EnableGUI();
        }
        else
        {
            TouchController.Instance.GetZone(11).DisableGUI();
        }
    }

    public void CheckRepairCarBtn(NetworkCar car)
    {
        // A Bucks repair is compared with cash plus addcash and toggles zone 12. Any other
        // currency is compared with crystals plus addcrystals and toggles zone 13. For example, a
        // cost of 100 against 60 + 50 = 110 shows the button. The zone for the other currency is
        // left as it was.
        if (car.RepairCurrency == Currency.Bucks)
        {
            if (car.RepairCost <= PlayerPrefs.GetInt("cash") + PlayerPrefs.GetInt("addcash"))
            {
                TouchController.Instance.GetZone(12).EnableGUI();
            }
            else
            {
                TouchController.Instance.GetZone(12).DisableGUI();
            }
        }
        else
        {
            if (car.RepairCost <= PlayerPrefs.GetInt("crystals") + PlayerPrefs.GetInt("addcrystals"))
            {
                TouchController.Instance.GetZone(13).EnableGUI();
            }
            else
            {
                TouchController.Instance.GetZone(13).DisableGUI();
            }
        }
        
        // The ammo button is refreshed through Instance, which can be a different PlayerGUI from
        // this one.
        if (PlayerGUI.Instance)
        {
            PlayerGUI.Instance.CheckAddAmmoBtn();
        }
    }

    void Unpause()
    {
        // Called by the pause menu's Resume button. It clears the pause the same way a second tap
        // on the pause zone does.
        paused = false;
        if (TouchController.Instance)
        {
            TouchController.Instance.EnableController();
        }
    }

    public void ShowBloodyScreen()
    {
        if(!isCar)
        {
            // Needs at least one texture in bloodyScreens. The exclusive upper bound of
            // Random.Range makes every index reachable.
            bloodyScreen = bloodyScreens[UnityEngine.Random.Range (0,bloodyScreens.Length)];
            bloodTime = 0.3f;
        }
    }

    [PunRPC]
	public void gotKill(string killer)
	{
        // As an RPC this can arrive before Start has run, so the PhotonView and AudioSource are
        // fetched on demand.
        if (!pv)
        {
            pv = GetComponent<PhotonView>();
        }
		if(!aS)
		{
			aS = GetComponent<AudioSource>();
		}
		// Every client's copy receives the RPC. Only the owning client acts, and only when the
		// killer string equals the local Photon player name.
		if(pv.isMine)
		{
			if(killer == PhotonNetwork.playerName)
			{
				PhotonNetwork.player.AddScore(1);
                fragTime = 3.0f;
				victim = killer;
				kills++;
				// checkPromo runs before the XP is added below, so a rank gained by this kill is
				// detected on the next checkPromo call.
				checkPromo();
				xpReward = UnityEngine.Random.Range(xpRewardLow, xpRewardHigh);
				cashReward = UnityEngine.Random.Range(cashRewardLow, cashRewardHigh);
				PlayerPrefs.SetInt("kills", PlayerPrefs.GetInt("kills") + 1); //кила - увеличим количество киллов в сессии
				PlayerPrefs.SetInt("xp",PlayerPrefs.GetInt("xp") + xpReward); //дадим нашему бойцу XP
				PlayerPrefs.SetInt("addcash",PlayerPrefs.GetInt("addcash") + cashReward); //дадим нашему бойцу кэша
				// A headshot adds the fixed bonus from gotHeadShot on top of the random rewards
				// above and plays its own clip before the kill sound.
				if (colHit != null && head && colHit.name == head.name) 
				{
					gotHeadShot();
					if(gotHeadShotSFX != null)
					{
						aS.PlayOneShot(gotHeadShotSFX);
					}
				}
            	if(gotKillSound != null)
				{
					aS.PlayOneShot(gotKillSound);
				}
            
            	// The second kill plays clip 0, the third plays clip 1, and so on. The bound kills
            	// <= Length - 1 keeps the index between 0 and Length - 3; with 5 clips, kills 2 to
            	// 4 play clips 0 to 2.
            	if (kills > 1 && kills <= (killStreaksInOrder.Length - 1) && killStreaksInOrder != null && killStreaksInOrder.Length >= kills-2 && killStreaksInOrder != null && killStreaksInOrder[kills-2] != null)
                {
                   	 	aS.PlayOneShot(killStreaksInOrder[kills-2]);
           		}
                // addcash has just grown, so the repair button (for car players) and the ammo
                // button are re-evaluated against the new totals.
                if (isCar)
                    CheckRepairCarBtn(roomManager.Instance.GetCar());
				
                CheckAddAmmoBtn();
			}
		}
	}
	
	[PunRPC]
	public void setName(string nm)
	{
        // Adds this object to AllPlayers at most once: directly when the list is empty, otherwise
        // only if Contains finds it missing. The GameObject is then renamed.
        if (roomManager.Instance.AllPlayers.Count <= 0)
        {
            roomManager.Instance.AllPlayers.Add(this.gameObject);
        }
        else
        {
            if (roomManager.Instance.AllPlayers.Contains(this.gameObject) == false)
            {
                roomManager.Instance.AllPlayers.Add(this.gameObject);
            }
        }
		gameObject.name = nm;
	}

    void OnGUI()
    {
        if (!isCar)
        {
            if (bloodTime > 0)
            {
                Color color = Color.white;
                // The alpha is the share of the 0.3-second overlay left. For example, 0.15 seconds
                // left gives 0.5.
                color.a = (bloodTime / 0.3f);
                GUI.color = color;
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), bloodyScreen);
            }
        }
        
        if (roomManager.Instance != null)
        {
            // The room's skin is applied before the styles below are built, so the Button and
            // Label styles come from it when a roomManager exists.
            GUI.skin = roomManager.Instance.skin;
        }

        GUIStyle curBtn = new GUIStyle("Button");
        // Button text scales with screen width, so 1050 pixels give size 30.
        curBtn.fontSize = Screen.width / 35;

        // Resets the tint after the blood overlay so the labels below do not inherit its alpha.
        GUI.color = Color.white;
        GUIStyle style = new GUIStyle("Label");
        style.alignment = TextAnchor.UpperCenter;
        style.fontSize = 24;

        if (fragTime > 0)
        {
            Color color = Color.white;
            color.a = fragTime;
			GUI.color = color;
			if (Lang.Selected == Language.RU)
			{
				// A 750-pixel label centred horizontally along the bottom 50 pixels of the screen.
				GUI.Label(new Rect(Screen.width / 2 - 375, Screen.height - 50, 750, 50), Lang.FraggedRU + "  +" + xpReward + " XP +$" + cashReward, style);
			}
			else
			{
				GUI.Label(new Rect(Screen.width / 2 - 375, Screen.height - 50, 750, 50), "Fragged" + "   +" + xpReward + " XP +$" + cashReward, style);
			}
        }

        if (msgTime > 0)
        {
            Color color = Color.white;
            color.a = msgTime;
            GUI.color = color;
            // Draws whatever text was last put in msg, for example the headshot bonus, one row
            // above the frag line.
            GUI.Label(new Rect(Screen.width / 2 - 250, Screen.height - 100, 500, 50), msg, style);
        }

        if (promoTime > 0)
        {
            Color color = Color.white;
            color.a = promoTime;
            GUI.color = color;
            if (Lang.Selected == Language.RU)
			{
				GUI.Label(new Rect(Screen.width / 2 - 100, 50, 200, 50), Lang.PromotedRU, style);
			}
			else
			{
				GUI.Label(new Rect(Screen.width / 2 - 100, 50, 200, 50), "Promoted!", style);                        
			}
			
			if (curRank != null)
			{
				// The rank icon sits just below the promotion text, inside a 150-pixel square.
				GUI.Label(new Rect(Screen.width / 2 - 75, 75, 150, 150), curRank.icon, style);
			}
        }

        if (paused)
        {
            // A box centred on screen, half the width and 80 percent of the height. Its left edge
            // is w/2 - w/4.
            GUILayout.BeginArea(new Rect(Screen.width / 2 - Screen.width * 0.25f, Screen.height / 2 - Screen.height * 0.40f, Screen.width * 0.50f, Screen.height * 0.80f));
            {
                GUILayout.BeginVertical("Box");
				if (Lang.Selected == Language.RU)
                {
                    GUILayout.Label(Lang.PauseRU);
                }
                else
                {
                    GUILayout.Label("Paused");
                }
                scroll = GUILayout.BeginScrollView(scroll);
                {
                    // One row per room player with name and score. Only the master client gets a
                    // Kick button, which calls CloseConnection for that player.
                    foreach (PhotonPlayer player in PhotonNetwork.playerList)
                    {
                        GUILayout.BeginHorizontal("Box");
                        {
                            GUILayout.Label(player.NickName);
                            GUILayout.Label(" | " + player.GetScore());
                            if (PhotonNetwork.isMasterClient)
                            {
                                if (Lang.Selected == Language.RU)
                                {
                                    if (GUILayout.Button(Lang.KickRU))
                                    {
                                        PhotonNetwork.CloseConnection(player);
                                    }
                                }
                                else
                                {
                                    if (GUILayout.Button("Kick"))
                                    {
                                        PhotonNetwork.CloseConnection(player);
                                    }
                                }
                            }
                        }
                        GUILayout.EndHorizontal();
                    }
                }
                GUILayout.EndScrollView();
                // The Russian and English branches have the same layout and differ only in strings
                // taken from Lang.
                if (Lang.Selected == Language.RU)
                {
                    GUILayout.BeginHorizontal();
                    // The master client shows the live count from roomManager's list. Other
                    // clients show the count stored under the zombies key in PlayerPrefs.
                    if (PhotonNetwork.isMasterClient)
                    {
                        GUILayout.Label(Lang.ZombieCountRU + roomManager.Instance.AllZombies.Count);
                    }
                    else
                    {
                        GUILayout.Label(Lang.ZombieCountRU + PlayerPrefs.GetInt("zombies"));
                    }
                    if (roomManager.Instance.botAi.Length > 0 && PhotonNetwork.isMasterClient)
                    {
                        // Spawning a zombie needs a mode other than PvP, a first botAi entry named
                        // Zombie, and fewer zombies than the last entry of maxZombieOptions.
                        // Otherwise the max label is shown.
                        if (GameMode.Instance.Mode != GameModes.PvP && roomManager.Instance.botAi[0].name == "Zombie" &&
                                roomManager.Instance.AllZombies.Count < roomManager.Instance.maxZombieOptions[roomManager.Instance.maxZombieOptions.Length - 1])
                        {
                            if (GUILayout.Button(Lang.SpawnRU, curBtn, GUILayout.Width(Screen.width * 0.2F)))
                            {
                                roomManager.Instance.spawnBot(roomManager.Instance.botAi[0].name);
                            }
                        }
                        else
                        {
                            GUILayout.Label(Lang.MaxRU);
                        }
                    }
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    if (PhotonNetwork.isMasterClient)
                    {
                        GUILayout.Label(Lang.BotsCountRU + roomManager.Instance.AllBots.Count);
                    }
                    else
                    {
                        GUILayout.Label(Lang.BotsCountRU + PlayerPrefs.GetInt("bots"));
                    }

                    if (roomManager.Instance.botAi.Length > 1 && PhotonNetwork.isMasterClient)
                    {
                        // The Bot button also excludes the Surrival and Masher modes. It needs a
                        // second botAi entry named Bot and fewer bots than the last entry of
                        // maxBotOptions.
                        if (GameMode.Instance.Mode != GameModes.PvP && GameMode.Instance.Mode != GameModes.Surrival && GameMode.Instance.Mode != GameModes.Masher &&
                            roomManager.Instance.botAi[1].name == "Bot" && roomManager.Instance.AllBots.Count < roomManager.Instance.maxBotOptions[roomManager.Instance.maxBotOptions.Length - 1])
                        {
                            if (GUILayout.Button(Lang.SpawnRU, curBtn, GUILayout.Width(Screen.width * 0.2F)))
                            {
                                roomManager.Instance.spawnBot(roomManager.Instance.botAi[1].name);
                            }
                        }
                        else
                        {
                            GUILayout.Label(Lang.MaxRU);
                        }
                    }
                    GUILayout.EndHorizontal();

                    if (GUILayout.Button(Lang.SuicideRU, curBtn, GUILayout.Height(Screen.height * 0.10f)))
                    {
                        // Sends ApplyDamage to every client with a very large damage value and
                        // World as the source, which ends this player's life.
                        GetComponent<PhotonView>().RPC("ApplyDamage", PhotonTargets.All, 99999, "World", "suicide");
                    }
                    if (GUILayout.Button(Lang.ResumeRU, curBtn, GUILayout.Height(Screen.height * 0.10f)))
                    {
                        Unpause();
                    }
                    if (GUILayout.Button(Lang.DisconnectRU, curBtn, GUILayout.Height(Screen.height * 0.10f)))
                    {
                        // Disconnecting kills the player and re-enables the follow camera. It then
                        // destroys every Player-tagged object through Photon, saves stats if a
                        // PFab exists, and sets NormalExit before leaving the room.
                        GetComponent<PhotonView>().RPC("ApplyDamage", PhotonTargets.All, 99999, "World", "suicide");
                        roomManager.Instance.camFollow.gameObject.SetActive(true);
                        GameObject[] myPs = GameObject.FindGameObjectsWithTag("Player");
                        foreach (var myP in myPs)
                        {
                            PhotonNetwork.Destroy(myP);
                        }
                        if (PFab.Instance)
                        {
                            PFab.Instance.SavePlayerStats();
                        }
                        roomManager.Instance.NormalExit = true;
                        PhotonNetwork.LeaveRoom();
                    }
                }
                else
                {
                    // English counterpart of the block above, with the same conditions and
                    // actions.
                    GUILayout.BeginHorizontal();
                    if (PhotonNetwork.isMasterClient)
                    {
                        GUILayout.Label("Zombies: " + roomManager.Instance.AllZombies.Count);
                    }
                    else
                    {
                        GUILayout.Label("Zombies: " + PlayerPrefs.GetInt("zombies"));
                    }
                    if (roomManager.Instance.botAi.Length > 0 && PhotonNetwork.isMasterClient)
                    {
                        if (GameMode.Instance.Mode != GameModes.PvP && roomManager.Instance.botAi[0].name == "Zombie" &&
                                roomManager.Instance.AllZombies.Count < roomManager.Instance.maxZombieOptions[roomManager.Instance.maxZombieOptions.Length - 1])
                        {
                            if (GUILayout.Button("Spawn", curBtn, GUILayout.Width(Screen.width * 0.2F)))
                            {
                                roomManager.Instance.spawnBot(roomManager.Instance.botAi[0].name);
                            }
                        }
                        else
                        {
                            GUILayout.Label("MAX");
                        }
                    }
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    if (PhotonNetwork.isMasterClient)
                    {
                        GUILayout.Label("Bots: " + roomManager.Instance.AllBots.Count);
                    }
                    else
                    {
                        GUILayout.Label("Bots: " + PlayerPrefs.GetInt("bots"));
                    }

                    if (roomManager.Instance.botAi.Length > 1 && PhotonNetwork.isMasterClient)
                    {
                        if (GameMode.Instance.Mode != GameModes.PvP && GameMode.Instance.Mode != GameModes.Surrival && GameMode.Instance.Mode != GameModes.Masher &&
                            roomManager.Instance.botAi[1].name == "Bot" && roomManager.Instance.AllBots.Count < roomManager.Instance.maxBotOptions[roomManager.Instance.maxBotOptions.Length - 1])
                        {
                            if (GUILayout.Button("Spawn", curBtn, GUILayout.Width(Screen.width * 0.2F)))
                            {
                                roomManager.Instance.spawnBot(roomManager.Instance.botAi[1].name);
                            }
                        }
                        else
                        {
                            GUILayout.Label("MAX");
                        }
                    }
                    GUILayout.EndHorizontal();

                    if (GUILayout.Button("Suicide", curBtn, GUILayout.Height(Screen.height * 0.10f)))
                    {
                        GetComponent<PhotonView>().RPC("ApplyDamage", PhotonTargets.All, 99999, "World", "suicide");
                    }
                    if (GUILayout.Button("Resume", curBtn, GUILayout.Height(Screen.height * 0.10f)))
                    {
                        Unpause();
                    }
                    if (GUILayout.Button("Disconnect", curBtn, GUILayout.Height(Screen.height * 0.10f)))
                    {
                        GetComponent<PhotonView>().RPC("ApplyDamage", PhotonTargets.All, 99999, "World", "suicide");
                        roomManager.Instance.camFollow.gameObject.SetActive(true);
                        GameObject[] myPs = GameObject.FindGameObjectsWithTag("Player");
                        foreach (var myP in myPs)
                        {
                            PhotonNetwork.Destroy(myP);
                        }
                        if (PFab.Instance)
                        {
                            PFab.Instance.SavePlayerStats();
                        }
                        roomManager.Instance.NormalExit = true;
                        PhotonNetwork.LeaveRoom();
                    }
                }
                GUILayout.EndVertical();
            }
            GUILayout.EndArea();
        }
    }

    public void checkPromo()
    {
        // Takes a snapshot of the rank, asks roomManager to recompute it, and compares references.
        // Any change counts as a promotion.
        roomManager rmm = roomManager.Instance;
        curRank = rmm.curRank;
        rmm.updateRank();
        if (curRank != rmm.curRank)
        {
            Debug.Log("Promoted!");
            curRank = rmm.curRank;
            // The name is re-sent as a buffered RPC, so clients joining later also run setName and
            // register this object.
            GetComponent<PhotonView>().RPC("setName", PhotonTargets.AllBuffered, PhotonNetwork.playerName);

            if (promotion != null && aS)
            {
                aS.PlayOneShot(promotion);
            }

            if (rmm.curRank != null && PhotonNetwork.inRoom)
            {
                // The promotion is announced through the kill feed only when there is a rank and
                // the client is in a room. The call is buffered for late joiners.
                killFeedChat.Instance.gameObject.GetComponent<PhotonView>().RPC("promo", PhotonTargets.AllBuffered, roomManager.Instance.playerName, rmm.curRank.rankName);
            }

            promoTime = 5;
        }
    }

    //Хедшот
    public void gotHeadShot()
    {
        // A fixed bonus of 10 XP and 5 cash plus one headshot. The message timer is set on
        // Instance rather than on this object.
        PlayerPrefs.SetInt("xp", PlayerPrefs.GetInt("xp") + 10); //дадим нашему бойцу XP
        PlayerPrefs.SetInt("addcash", PlayerPrefs.GetInt("addcash") + 5); //дадим нашему бойцу кэша
        PlayerPrefs.SetInt("headshots", PlayerPrefs.GetInt("headshots") + 1);
        if (Lang.Selected == Language.RU)
        {
            msg = Lang.HeadshotRU + " +10 XP +$5";
        }
        else
        {
            msg = "Headshot +10 XP +$5";
        }
        Instance.msgTime = 3.0f;
    }

    public void hitCol(Collider col)
    {
        // Must be called before the kill RPC arrives for the headshot check in gotKill to see this
        // collider.
        colHit = col;
    }
}
