/*
 * Connects the game to PlayFab: it logs in or registers the player, copies the player's locally
 * stored settings, stats and owned items to and from one JSON user-data entry named MainData, and
 * spends or grants the two virtual currencies, CR and US. Start publishes the singleton, checks
 * internet access and, when saved credentials exist, starts a login that waits until that check
 * reports a connection. Coroutines that set Busy before their request and clear it in both
 * callbacks send their requests one at a time. The balance checks and the currency additions only
 * wait for Busy and do not set it. A purchase follows a fixed path: a public Buy method shows the
 * busy panel, an AskBalance coroutine fetches both balances and checks the price, and a
 * By...Itself coroutine subtracts the currency, records ownership in PlayerPrefs and re-uploads
 * MainData and the KillsTotal statistic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI; //Needed for accessing UI
using System;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Result of the startup connectivity check. Initial lasts until checkInternetConnection reports
/// back. Every coroutine that waits for Connected keeps polling while the state is Initial or
/// Error, and nothing in this class sets the state again after Error.
/// </summary>
public enum InetConnectionState { Initial, Connected, Error};
/// <summary>
/// Kept alive across scene loads and reached through the static Instance property. The lobby, shop
/// and in-match panels call its public methods, and it calls back into those panels when server
/// replies arrive.
/// </summary>
public class PFab : MonoBehaviour
{

    /// <summary>
    /// Shared one-at-a-time gate for PlayFab requests. A coroutine loops on this flag, sets it,
    /// sends its request, and clears it in both the success and the error callback. If a callback
    /// that should clear it never runs, every coroutine that waits on it stays in its 0.3 second
    /// polling loop.
    /// </summary>
    public bool Busy = false;
    /// <summary>
    /// Set to true once the user-data download in GetPlayerStats succeeds, whether or not the
    /// account had saved data.
    /// </summary>
    public bool Loaded = false;

    
    /// <summary>
    /// Filled from the register or login result. It is sent with the user-data and combined-info
    /// requests, so those only target the right account after a successful login or registration.
    /// </summary>
    public string PlayFabId;
    /// <summary>
    /// Copied from PlayFabSettings in Start and sent with the register and login requests.
    /// </summary>
    public string TitleId;
    /// <summary>
    /// Written only by the checkInternetConnection callback in Start. Login and registration wait
    /// until it is Connected.
    /// </summary>
    public InetConnectionState ConnState;

  
    /// <summary>
    /// Credentials from a failed login or registration. UserEnter() reuses them in place of
    /// generated ones, and SaveUsernamePassw empties them once credentials are saved.
    /// </summary>
    public string TempUsername = string.Empty;
    /// <summary>
    /// Paired with TempUsername. Both are set together and cleared together.
    /// </summary>
    public string TempPassw = string.Empty;

    /// <summary>
    /// Assigned in Start. Callbacks use Instance.SetPfabStatisticData and Instance.SetPlayerStats,
    /// which resolve to this same object once Start has run.
    /// </summary>
    public static PFab Instance {get; private set;} //Ref to obj

    /// <summary>
    /// Instance must be set before anything else here, because UserEnter() and the callbacks read
    /// Instance.TempUsername and Instance.TempPassw. Lobby.Instance must already exist, since its
    /// loading window and credential fields are used right away.
    /// </summary>
    public void Start()
    {

        // Set before UserEnter() runs, because that method reads Instance.TempUsername and would
        // fail on a null Instance.
        Instance = this; //Ref to obj

        Lobby.Instance.ShowLoadingWindow();

        // Sets the title ID globally for PlayFab, then copies it into TitleId for the register and
        // login requests.
        PlayFabSettings.TitleId = "YOUR_TITLE_ID"; //set ID
        TitleId = PlayFabSettings.TitleId;
        // Keeps this object, and the coroutines running on it, alive when the scene changes from
        // lobby to match.
        DontDestroyOnLoad(this);
        
        // UserEnter() returns true only when a non-empty saved name exists, and it fills
        // Lobby.Instance.playerName and playerPassw first. The login coroutine starts at once but
        // does not send anything until the connectivity check below sets ConnState to Connected.
        if (UserEnter())
            StartCoroutine(UserEnter(Lobby.Instance.playerName, Lobby.Instance.playerPassw));

        // Runs at the same time as the login coroutine. The callback's result decides whether that
        // login ever proceeds: Connected releases it, while Error leaves it polling and shows an
        // error window in Russian or English depending on Lang.Selected.
        StartCoroutine(checkInternetConnection((isConnected) =>
            {
                if (isConnected)
                {
                    ConnState = InetConnectionState.Connected;
                }
                else
                {
                    ConnState = InetConnectionState.Error;

                    // Checks Lobby.Instance for null before showing the window, because the
                    // callback can arrive after the lobby is gone.
                    if (Lang.Selected == Language.RU && Lobby.Instance)
                    {
                        Lobby.Instance.ShowErrorWindow("Ошибка интернет соединения. Проверьте подключение!", 2, PlayFabErrorCode.Success);
                    }
                   else if(Lobby.Instance)
                    {
                        Lobby.Instance.ShowErrorWindow("Internet connection error! Please check connection!", 2, PlayFabErrorCode.Success);

                    }

                }
                Debug.Log("Internet Connection state: " + ConnState);
            }));
    
    }

    IEnumerator checkInternetConnection(Action<bool> action)
    {
        WWW www = new WWW("http://google.com");
        // Yielding a WWW suspends the coroutine until the download finishes or fails.
        yield return www;
        if (www.error != null)
        {
            action(false);
        }
        else {
            action(true);
        }
    }

    /// <summary>
    /// Creates a PlayFab account with a username and password and no email. It waits until no other
    /// request holds Busy and the connectivity check has reported Connected.
    /// </summary>
    public IEnumerator RegisterUser(string UserName, string Password)
    {


        // Checks both conditions on every 0.3 second poll. Because coroutines run on the main
        // thread, nothing can run between this check and setting Busy below, so two waiting
        // coroutines cannot both claim the gate.
        while (Busy || ConnState != InetConnectionState.Connected)
        {
            yield return new WaitForSeconds(.3f);
        }
        Busy = true;

        var request = new RegisterPlayFabUserRequest
        {
            RequireBothUsernameAndEmail = false,
            TitleId = TitleId,
            Username = UserName,
            Password = Password,
            DisplayName = UserName
        };

        // On success the new ID and the credentials are stored locally, collected awards are
        // cleared, and a fresh MainData entry plus the KillsTotal statistic are uploaded.
        // SetPlayerStats and SetPfabStatisticData then take turns through Busy.
        PlayFabClientAPI.RegisterPlayFabUser(request, (result) =>
        {
            Busy = false;

            PlayFabId = result.PlayFabId;
            // Saving here also clears TempUsername and TempPassw, so a later UserEnter() will not
            // fall back to credentials from an earlier failed attempt.
            SaveUsernamePassw();

            if (AwardsPanel.Instance)
            {
                AwardsPanel.Instance.ClearAwardsCollected();
            }

         // Uploads MainData built from the current PlayerPrefs with clrStats 0, which keeps the
         // local kill, death, headshot and round counts.
         StartCoroutine(SetPlayerStats(0));
          StartCoroutine(Instance.SetPfabStatisticData());
            Debug.Log("Got PlayFabID: " + PlayFabId);
            Debug.Log("(new account) " + result.Username);
            Lobby.Instance.HideLoadingWindow();
        }, (error) =>
        {
            Busy = false;

            // Replaces the remembered credentials only when a password is already remembered from
            // an earlier failure. After a failure with nothing remembered, the temp fields stay
            // empty.
            if (Instance.TempPassw != string.Empty)
            {
                TempUsername = UserName;
                TempPassw = Password;
            }

            // Reinitializes the login panel so the player can try again after the error window.
            LogIn.Instance.InitPanel();
            Debug.Log("Error logging in player with custom ID:");

            if (Lobby.Instance)
            {
                Lobby.Instance.ShowErrorWindow((error.ErrorMessage), 1, error.Error);
            }
          
        });
    }

    /// <summary>
    /// Enter playfab and set properties
    /// </summary>
    /// <param name="UserName"></param>
    /// <param name="Password"></param>
    public IEnumerator UserEnter(string UserName, string Password)
    {
        // Logs in with a username and password. It waits for the Busy gate and for a Connected
        // state, so when Start launches it, nothing is sent until the internet check succeeds.
        while (Busy || ConnState != InetConnectionState.Connected)
        {
            yield return new WaitForSeconds(.3f);
        }
        Busy = true;

        var request = new LoginWithPlayFabRequest
        {
            TitleId = TitleId,
            Username = UserName,
            Password = Password
        };

        // On success three follow-ups run: SetUserName pushes Lobby.Instance.playerName as the
        // display name, GetPlayerStats downloads MainData, and VersionControl checks the version.
        // The two coroutines queue on Busy in the order they were started.
        PlayFabClientAPI.LoginWithPlayFab(request, (result) =>
        {
            Busy = false;

         

                PlayFabId = result.PlayFabId;
                Debug.Log("Got PlayFabID: " + PlayFabId);
                Debug.Log("(Enter account)");

                // StartCoroutine runs SetUserName right away up to its first yield. Busy was
                // cleared just above, so SetUserName claims the gate first and GetPlayerStats
                // waits behind it.
                StartCoroutine(SetUserName(Lobby.Instance.playerName));
                StartCoroutine(GetPlayerStats());


                VersionControl.Instance.CheckVersionInfo();

            
            
        }, (error) =>
        {
            Busy = false;
            // Remembers the attempted credentials. On the next UserEnter() without a saved name,
            // they are used in place of generated ones.
            TempUsername = UserName;
            TempPassw = Password;

            LogIn.Instance.InitPanel();
            Debug.Log("Error logging in player with custom ID:");


            if (Lobby.Instance)
            {
                Lobby.Instance.ShowErrorWindow((error.ErrorMessage), 1, error.Error);
            }
         
        });
    }

    /// <summary>
    /// Change display name
    /// </summary>
    /// <param name="plName"></param>
    public IEnumerator SetUserName(string plName)
    {

        // Sets the title display name. It waits only for Busy and not for the connection state,
        // because it runs from the login success callback.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }
        Busy = true;
        var request = new UpdateUserTitleDisplayNameRequest
        {
            DisplayName = plName
        };

        PlayFabClientAPI.UpdateUserTitleDisplayName(request, (result) =>
        {
            Busy = false;

            // A non-null DisplayName in the result is logged as success and a null one as failure.
            // Both messages use LogError, and neither changes any state.
            if (result.DisplayName != null)
            {

                Debug.LogError("Sucess change username");
            }
            else
            {
                Debug.LogError("ERROR change username");
            }
        }, (error) =>
        {
            Busy = false;
            Debug.Log("Got error change username");
            Debug.Log(error.ErrorMessage);
        });
    }

    /// <summary>
    /// Set and update player Stats to PlayFab
    /// </summary>
    public IEnumerator SetPfabStatisticData()
    {

        // Pushes the single KillsTotal statistic, taking its value from the local "kills"
        // PlayerPref. A missing key uploads 0.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }
        Busy = true;

        UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest
        {
            Statistics = new System.Collections.Generic.List<StatisticUpdate>
    {
        new StatisticUpdate
        {
            //The name of the statistic
            StatisticName ="KillsTotal",
            Value = PlayerPrefs.GetInt("kills")
        }
    }
        };

        PlayFabClientAPI.UpdatePlayerStatistics(request,
            (result) =>
            {
                Debug.Log("Successfully updated user data");
                Busy = false;
            },
            (error) =>
            {
                Busy = false;
                Debug.Log(error.ErrorMessage);
            });
    }

    /// <summary>
    /// Get Client Statistics
    /// </summary>
    public IEnumerator GetPfabStatisticData()
    {

        // Reads the player's PlayFab statistics. An account with no statistics gets zeroed
        // MainData and a KillsTotal upload.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }
        Busy = true;

        GetPlayerStatisticsRequest request = new GetPlayerStatisticsRequest();

        PlayFabClientAPI.GetPlayerStatistics(request,
            (result) =>
            {

                Debug.Log("Got user data:");

                // Busy is cleared before the uploads are started. Otherwise both new coroutines
                // would wait for a flag that nothing else clears.
                if (result.Statistics.Count == 0)
                {

                    Busy = false;
                    Debug.Log("No user data available");
                    StartCoroutine(SetPlayerStats(0));
                    StartCoroutine(Instance.SetPfabStatisticData());
                }
                else
                {
                    Busy = false;

                    // Looks up KillsTotal by name. The value is only held in a local variable and
                    // is not stored anywhere.
                    int onlineKills = result.Statistics.Find(x => x.StatisticName == "KillsTotal").Value;

                }

            },
            (error) =>
            {
                Busy = false;
                Debug.Log("Got error retrieving user data:");
                Debug.Log(error.ErrorMessage);
            });
    }


    /// <summary>
    /// Get playerStats from PlayFab
    /// </summary>
    public IEnumerator GetPlayerStats()
    {

        // Downloads the account's user data after login and turns MainData back into local
        // PlayerPrefs. It waits only for Busy.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }
        Busy = true;

        // A null Keys list asks PlayFab for every user-data key, not a chosen subset.
        var request = new GetUserDataRequest()
        {
            PlayFabId = PlayFabId,
            Keys = null
        };
        PlayFabClientAPI.GetUserData(request, (result) =>
        {
            Debug.Log("Got user data:");
            Busy = false;
            Loaded = true;

            // Treats a missing or empty data set as a new account and seeds the server from the
            // current local prefs.
            if (result.Data == null || result.Data.Count == 0)
            {
              
               
                Debug.Log("No user data available");
                // SetPfabStatisticData is started first, so it claims Busy and SetPlayerStats
                // waits behind it. The order on the server is statistics first, then MainData.
                StartCoroutine(SetPfabStatisticData());
                StartCoroutine(SetPlayerStats(0));
               
            }
            else
            {
                

                // Indexes MainData directly, so any account that has some user data is expected to
                // have that key.
                GetAllPlayerPrefs(result.Data["MainData"].Value);

                //get balance and items

                StartCoroutine(AskBalanceAndByItem());

            }



        }, (error) =>
        {
            Busy = false;
            Debug.Log("Got error retrieving user data:");
            if (Lobby.Instance)
            {
                Lobby.Instance.ShowErrorWindow((error.ErrorMessage), 1);
            }
        });
    }



    /// <summary>
    /// Save playerStats to PlayFab
    /// </summary>
    public void SavePlayerStats()
    {

        // Retries any currency credit that is still pending in "addcash" before uploading. AddBucs
        // resets the counter, and the add's error callback restores it if the server rejects the
        // request.
        AddBucs(PlayerPrefs.GetInt("addcash"));

        StartCoroutine(SetPlayerStats(0));
        StartCoroutine(Instance.SetPfabStatisticData());
    }


    /// <summary>
    /// Save playerStats to PlayFab
    /// </summary>
    public IEnumerator SetPlayerStats(int clrStats = 0)
    {
        // Serializes the local prefs into MainData and writes it to PlayFab. With clrStats equal
        // to 1, kills, deaths, headshots and rounds are zeroed both in the upload and locally, and
        // the loading window is hidden on success.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }
        Busy = true;
        // SetAllPlayerPrefs runs here, after the Busy wait, so the JSON reflects PlayerPrefs as
        // they are when the request is sent, not when the coroutine was started.
        var request = new UpdateUserDataRequest()
        {
            Data = new System.Collections.Generic.Dictionary<string, string>() {
            {"MainData", SetAllPlayerPrefs(clrStats)}
        }
        };
        PlayFabClientAPI.UpdateUserData(request, (result) =>
        {
            Debug.Log("Successfully updated user data");
            Busy = false;

            // Only a clearing upload hides the loading window. Normal saves leave it as it is.
            if (clrStats == 1)
            {
                Lobby.Instance.HideLoadingWindow();

            }

            // Refreshes the stats and awards panels when they exist, so the shown numbers match
            // what was just saved.
            if (PlayerStats.Instance)
            {
                PlayerStats.Instance.UpdateInfo();
            }

            if (AwardsPanel.Instance)
            {
                AwardsPanel.Instance.UpdateInfo();
            }

        }, (error) =>
        {
            Busy = false;
            Debug.Log("Got error setting user data");
           
            if (Lobby.Instance)
            {
                Lobby.Instance.ShowErrorWindow((error.ErrorMessage), 1);
            }
        });
    }

    /// <summary>
    /// Load saved name and password, or prepare new ones on first run
    /// </summary>
    /// <returns></returns>

    public bool UserEnter()
    {   
        //1
        if (PlayerPrefs.HasKey("name") && PlayerPrefs.GetString("name") != string.Empty)
        {
            // Decides which credentials the lobby starts with. With a non-empty saved name it
            // loads the name and password and returns true, so Start logs in. Otherwise it returns
            // false and fills the lobby fields from the remembered failed attempt or from newly
            // generated random values, then opens the login panel.
            Debug.Log("Not First run" + PlayerPrefs.GetString("name"));


            Lobby.Instance.playerName = PlayerPrefs.GetString("name");
            Lobby.Instance.playerPassw = PlayerPrefs.GetString("passw");

            return true;
        }
        else //2
        {

            Debug.Log("First run");

            // A failed login or registration fills the temp fields. That takes priority over
            // generating a new identity.
            if (Instance.TempUsername != string.Empty)
            {
                Lobby.Instance.playerName = TempUsername;
                Lobby.Instance.playerPassw = TempPassw;

                LogIn.Instance.InitPanel();
            }
            else
            {

                // Generated credentials exist only in the lobby fields until SaveUsernamePassw
                // writes them to PlayerPrefs.
                GenerateRandomNamePassw();
                LogIn.Instance.InitPanel();

              

            }
        }

        return false;
    }

    /// <summary>
    /// Current BALANCE Подкачат Монетки
    /// </summary>
    private IEnumerator AskBalanceAndByCar(NetworkCar car = null, attachCarItem Upgrade = null)
    {

        // Fetches both virtual-currency balances, writes them to the "cash" and "crystals" prefs,
        // and then either buys the car or an upgrade for it. It waits for Busy but does not set
        // it.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }



        GetPlayerCombinedInfoRequest requestStat = new GetPlayerCombinedInfoRequest
        {
            PlayFabId = PlayFabId,

            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
            {
                GetUserVirtualCurrency = true
            }
        };

        // GetUserVirtualCurrency limits the combined-info reply to the balances map. The balances
        // checked here are the server's, not the local prefs.
        PlayFabClientAPI.GetPlayerCombinedInfo(requestStat, (result) =>
        {

            Debug.Log("Got user data:");


            // With no currency map, neither the purchase coroutine runs nor the busy panel is
            // hidden.
            if (result.InfoResultPayload.UserVirtualCurrency == null)
            {
                Debug.Log("No Virtual Currency data available");


            }
            else
            {


                // TryGetValue sets its out value to 0 when the key is absent, so a currency the
                // account has never held counts as zero.
                int CR = 0;
                int US = 0;

                result.InfoResultPayload.UserVirtualCurrency.TryGetValue("CR", out CR);
                result.InfoResultPayload.UserVirtualCurrency.TryGetValue("US", out US);

                PlayerPrefs.SetInt("cash", US);
                PlayerPrefs.SetInt("crystals", CR);

                if (PlayerStats.Instance)
                {
                    PlayerStats.Instance.UpdateInfo();
                }


                // покупаем за доллары или за кристаллы
                if (car && !Upgrade)
                {
                    // A car is bought only when its price is positive, affordable and in the
                    // matching currency. For example, Cost 500 in Bucks with US 450 fails, and
                    // only the busy panel is hidden, without any message. The 0 passed as the
                    // amount is replaced inside the purchase coroutine by car.Cost.
                    if (car.Cost > 0 && car.Cost <= US && car.CostCurrency == Currency.Bucks)
                    {
                        StartCoroutine(ByCarInBucksItself(0, car));
                    }
                    else if (car.Cost > 0 && car.Cost <= CR && car.CostCurrency == Currency.Crystals)
                    {
                        StartCoroutine(ByCarInCrystalsItself(0, car));
                    }
                    else if (Lobby.Instance)
                    {
                        Lobby.Instance.BusyPanel.SetActive(false);
                    }
                }
                else
                {
                    // This branch runs whenever Upgrade is set, or when car is not set. The
                    // upgrade's own cost and currency decide the purchase, and car is passed along
                    // so the ownership keys can be prefixed with car.prefabName.
                    if (Upgrade.cost > 0 && Upgrade.cost <= US && Upgrade.cur == Currency.Bucks)
                    {
                        StartCoroutine(ByCarInBucksItself(0, car, Upgrade));
                    }
                    else if (Upgrade.cost > 0 && Upgrade.cost <= CR && Upgrade.cur == Currency.Crystals)
                    {
                        StartCoroutine(ByCarInCrystalsItself(0, car, Upgrade));
                    }
                    else if (Lobby.Instance)
                    {
                        Lobby.Instance.BusyPanel.SetActive(false);
                    }
                }

            }

        }, (error) =>
        {
            Debug.Log("Got error setting user data Ancestor to Arthur");
            Debug.Log(error.ErrorDetails);

            Lobby.Instance.ShowErrorWindow((error.ErrorMessage), 1);

        });
    }

    /// <summary>
    /// Current BALANCE Кейсы
    /// </summary>
    private IEnumerator AskBalanceAndByCase(int crystals)
    {

        // Fetches balances and buys a case whose price in crystals is given by the argument.
        // Unlike the other purchase checks, this test has no lower bound, so a price of 0 still
        // starts the purchase.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }



        GetPlayerCombinedInfoRequest requestStat = new GetPlayerCombinedInfoRequest
        {
            PlayFabId = PlayFabId,

            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
            {
                GetUserVirtualCurrency = true
            }
        };

        PlayFabClientAPI.GetPlayerCombinedInfo(requestStat, (result) =>
        {

            Debug.Log("Got user data:");


            if (result.InfoResultPayload.UserVirtualCurrency == null)
            {
                Debug.Log("No Virtual Currency data available");


            }
            else
            {


                int CR = 0;
                int US = 0;

                result.InfoResultPayload.UserVirtualCurrency.TryGetValue("CR", out CR);
                result.InfoResultPayload.UserVirtualCurrency.TryGetValue("US", out US);

                PlayerPrefs.SetInt("cash", US);
                PlayerPrefs.SetInt("crystals", CR);

                if (PlayerStats.Instance)
                {
                    PlayerStats.Instance.UpdateInfo();
                }


                // покупаем за доллары или за кристаллы
                if (crystals <= CR)
                {
                    // The requested price is passed through unchanged as the amount to subtract.
                    StartCoroutine(ByCaseInCrystalItself(crystals));
                }
                else if (Lobby.Instance)
                {
                    Lobby.Instance.BusyPanel.SetActive(false);
                }

            }

        }, (error) =>
        {
            Debug.Log("Got error setting user data Ancestor to Arthur");
            Debug.Log(error.ErrorDetails);

            Lobby.Instance.ShowErrorWindow((error.ErrorMessage), 1);

        });
    }

    /// <summary>
    /// Current BALANCE Подкачат Монетки
    /// </summary>
    private IEnumerator AskBalanceAndByItem(wepItem WepItem = null, attachItem TypeItem = null, bool ClrAllCurrency = false)
    {

        // Refreshes balances and dispatches one of three actions. With ClrAllCurrency and no
        // items, it removes the entire US balance. With an attachment, it buys the attachment.
        // With only a weapon, it buys the weapon. With no arguments, as called after login, it
        // just refreshes the cached balances.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }



        GetPlayerCombinedInfoRequest requestStat = new GetPlayerCombinedInfoRequest
        {
            PlayFabId = PlayFabId,

            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
            {
                GetUserVirtualCurrency = true
            }
        };

        PlayFabClientAPI.GetPlayerCombinedInfo(requestStat, (result) =>
        {

            Debug.Log("Got user data:");


            if (result.InfoResultPayload.UserVirtualCurrency == null)
            {
                Debug.Log("No Virtual Currency data available");


            }
            else
            {


                int CR = 0;
                int US = 0;

                result.InfoResultPayload.UserVirtualCurrency.TryGetValue("CR", out CR);
                result.InfoResultPayload.UserVirtualCurrency.TryGetValue("US", out US);

                PlayerPrefs.SetInt("cash", US);
                PlayerPrefs.SetInt("crystals", CR);

                if (PlayerStats.Instance)
                {
                    PlayerStats.Instance.UpdateInfo();
                }


                // Passing US as the amount makes ByItemInBucksItself subtract the whole cash
                // balance. That method keeps the passed amount because both item arguments are
                // null.
                if (ClrAllCurrency && !WepItem && !TypeItem)
                {
                    StartCoroutine(ByItemInBucksItself(US,null,null));
                }
                else   if (TypeItem)
                {

                    // покупаем за доллары или за кристаллы
                    if (TypeItem.cost > 0 && TypeItem.cost <= US && TypeItem.cur == Currency.Bucks)
                    {
                        // Checked before WepItem, so an attachment purchase takes priority
                        // whenever TypeItem is set. WepItem still travels along to build the
                        // prefixed ownership keys.
                        StartCoroutine(ByItemInBucksItself(0, WepItem, TypeItem));
                    }
                    else if (TypeItem.cost > 0 && TypeItem.cost <= CR && TypeItem.cur == Currency.Crystals)
                    {
                        StartCoroutine(ByItemInCrystalItself(0, WepItem, TypeItem));
                    }
                    else if (Lobby.Instance)
                    {
                        Lobby.Instance.BusyPanel.SetActive(false);
                    }

                }
                else if (WepItem)
                {



                    // покупаем за доллары или за кристаллы
                    if (WepItem.cost > 0 && WepItem.cost <= CR && WepItem.cur == Currency.Crystals)
                    {
                        // For a weapon, crystals are tested before bucks. Since an item has one
                        // currency, at most one branch can match.
                        StartCoroutine(ByItemInCrystalItself(0, WepItem, TypeItem));
                    }
                    else if (WepItem.cost > 0 && WepItem.cost <= US && WepItem.cur == Currency.Bucks)
                    {
                        StartCoroutine(ByItemInBucksItself(0, WepItem, TypeItem));
                    }
                    else if (Lobby.Instance)
                    {
                        Lobby.Instance.BusyPanel.SetActive(false);
                    }

                }

            }

        }, (error) =>
        {
            Debug.Log("Got error setting user data Ancestor to Arthur");
            Debug.Log(error.ErrorDetails);

            Lobby.Instance.ShowErrorWindow((error.ErrorMessage), 1);

        });
    }

    /// <summary>
    /// Current BALANSE Скины
    /// </summary>
    private IEnumerator AskBalanceAndBySkin(SkinItem skinItem)
    {

        // Fetches balances and buys a character skin in whichever currency the skin uses. Both
        // price branches start the same BySkinItself, which picks the currency code itself from
        // skinItem.cur.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }



        GetPlayerCombinedInfoRequest requestStat = new GetPlayerCombinedInfoRequest
        {
            PlayFabId = PlayFabId,

            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
            {
                GetUserVirtualCurrency = true
            }
        };

        PlayFabClientAPI.GetPlayerCombinedInfo(requestStat, (result) =>
        {

            Debug.Log("Got user data:");


            if (result.InfoResultPayload.UserVirtualCurrency == null)
            {
                Debug.Log("No Virtual Currency data available");


            }
            else
            {


                int CR = 0;
                int US = 0;

                result.InfoResultPayload.UserVirtualCurrency.TryGetValue("CR", out CR);
                result.InfoResultPayload.UserVirtualCurrency.TryGetValue("US", out US);

                PlayerPrefs.SetInt("cash", US);
                PlayerPrefs.SetInt("crystals", CR);

                if (PlayerStats.Instance)
                {
                    PlayerStats.Instance.UpdateInfo();
                }




                // покупаем за доллары или за кристаллы
                if (skinItem.cost > 0 && skinItem.cost <= CR && skinItem.cur == Currency.Crystals)
                {
                    // Example: cost 30 in Crystals with CR 25 fails both tests, so only the busy
                    // panel is hidden.
                    StartCoroutine(BySkinItself(skinItem));
                }
                else if (skinItem.cost > 0 && skinItem.cost <= US && skinItem.cur == Currency.Bucks)
                {
                    StartCoroutine(BySkinItself(skinItem));
                }
                else if (Lobby.Instance)
                {
                    Lobby.Instance.BusyPanel.SetActive(false);
                }

            }

        }, (error) =>
        {
            Debug.Log("Got error setting user data Ancestor to Arthur");
            Debug.Log(error.ErrorDetails);

            Lobby.Instance.ShowErrorWindow((error.ErrorMessage), 1);

        });
    }

    /// <summary>
    /// Подкачат Монетки
    /// </summary>

    //кароче по другому не могу ))))
    private IEnumerator ByCarInBucksItself(int bucs = 0, NetworkCar car = null, attachCarItem Upgrade = null)
    {

        // Subtracts the US price of a car or car upgrade and records the ownership locally. The
        // bucs argument is overwritten by car.Cost or Upgrade.cost, so the amount given by the
        // caller never reaches the server.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }

        Busy = true;


        // The car's own price applies only when no upgrade is given. Otherwise the upgrade's price
        // is used.
        if (car && !Upgrade)
        {
            bucs = car.Cost;
        }
        else if (Upgrade)
        {
            bucs = Upgrade.cost;
        }



        var request = new SubtractUserVirtualCurrencyRequest
        {

            VirtualCurrency = "US",
            Amount = bucs
        };

        PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
        {

            Busy = false;
            // Caches the post-purchase balance reported by the server, so the local "cash" value
            // matches PlayFab without another fetch.
            PlayerPrefs.SetInt("cash", result.Balance);


            if (car && !Upgrade)
            {
                // Ownership of a car is its prefab name plus "owns", holding car.Life.
                // "Infantrycar" records the selected car. SetAllPlayerPrefs later collects both
                // keys into MainData.
                PlayerPrefs.SetInt(car.prefabName + "owns", car.Life);
                PlayerPrefs.SetString("Infantrycar", car.prefabName);

                CarShop.Instance.PreviewCar(car);
            }
            else {
                // An upgrade marks ownership under car prefab name plus upgrade name with value 1.
                // It records the selection per slot under car prefab name plus the upgrade type,
                // where concatenation uses the type's name.
                PlayerPrefs.SetInt(car.prefabName + Upgrade.name, 1);
                PlayerPrefs.SetString(car.prefabName + Upgrade.type,Upgrade.name);

                CarShop.Instance.PreviewCar(car);
            }







            // Re-uploads MainData so the new ownership keys are also on the server, then the
            // statistic. The two coroutines take turns through Busy.
            StartCoroutine(Instance.SetPlayerStats(0));
            StartCoroutine(Instance.SetPfabStatisticData());

            if (Lobby.Instance)
            {
                Lobby.Instance.BusyPanel.SetActive(false);
            }

            Debug.Log("Currency subsstract. Total: " + result.Balance);

        }, (error) =>
        {
            Busy = false;
            Debug.Log("Got error substract currency");
            Lobby.Instance.ShowErrorWindow((error.ErrorMessage), 1);

        });
    }

    /// <summary>
    /// Crystal twin of ByCarInBucksItself: it subtracts CR, updates "crystals", and writes the same
    /// ownership and selection keys. Its else branch reads Upgrade.cost whenever the car-only
    /// condition fails.
    /// </summary>
    private IEnumerator ByCarInCrystalsItself(int bucs = 0, NetworkCar car = null, attachCarItem Upgrade = null)
    {

        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }

        Busy = true;

        // Unlike the bucks version, the fallback here is an unconditional else rather than an
        // else-if on Upgrade.
        if (car && !Upgrade)
        {
            bucs = car.Cost;
        }
        else
        {
            bucs = Upgrade.cost;
        }

        var request = new SubtractUserVirtualCurrencyRequest
        {

            VirtualCurrency = "CR",
            Amount = bucs
        };

        PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
        {

            Busy = false;
            PlayerPrefs.SetInt("crystals", result.Balance);


            if (car && !Upgrade)
            {
                PlayerPrefs.SetInt(car.prefabName + "owns", car.Life);
                PlayerPrefs.SetString("Infantrycar", car.prefabName);

                CarShop.Instance.PreviewCar(car);

            }
            else
            {
                PlayerPrefs.SetInt(car.prefabName + Upgrade.name, 1);
                PlayerPrefs.SetString(car.prefabName + Upgrade.type, Upgrade.name);

                CarShop.Instance.PreviewCar(car);
            }





            StartCoroutine(Instance.SetPlayerStats(0));
            StartCoroutine(Instance.SetPfabStatisticData());

            if (Lobby.Instance)
            {
                Lobby.Instance.BusyPanel.SetActive(false);
            }
            Debug.Log("Currency subsstract. Total: " + result.Balance);

        }, (error) =>
        {
            Busy = false;
            Debug.Log("Got error substract currency");
            Lobby.Instance.ShowErrorWindow((error.ErrorMessage), 1);

        });
    }



    //кароче по другому не могу ))))
    private IEnumerator ByItemInBucksItself(int bucs = 0, wepItem WepItem = null, attachItem TypeItem = null)
    {

        // Subtracts US for a weapon or weapon attachment and records ownership. The bucs argument
        // is kept only when both item arguments are null, which is the clear-all path used by
        // ClearCashe.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }

        Busy = true;


        // The attachment's price wins over the weapon's, matching the dispatch order in
        // AskBalanceAndByItem.
        if (TypeItem)
        {
            bucs = TypeItem.cost;
        }
        else if (WepItem)
        {
            bucs = WepItem.cost;
        }


        var request = new SubtractUserVirtualCurrencyRequest
        {

            VirtualCurrency = "US",
            Amount = bucs
        };

        PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
        {

            Busy = false;
            PlayerPrefs.SetInt("cash", result.Balance);

            // With no attachment, either a weapon was bought or the whole balance was cleared. The
            // repeated WepItem tests separate those cases, and the clear case only refreshes the
            // stats panel.
            if (TypeItem == null)
            {
                if (WepItem)
                {
                    // Weapon ownership uses prefab name plus "owns" with value 1. "Infantrywep"
                    // records the selected weapon. The save builder looks for these exact keys.
                    PlayerPrefs.SetInt(WepItem.prefabName + "owns", 1);
                }
                if (WepItem)
                {
                    PlayerPrefs.SetString("Infantrywep", WepItem.prefabName);
                }

                if (WepItem)
                {
                    WeaponShop.Instance.PreviewWep(WepItem);
                }
                if (!WepItem)
                {
                    PlayerStats.Instance.UpdateInfo();
                }
            }
            else
            {
                // Attachment ownership is weapon prefab name plus attachment name. The selection
                // is stored per slot under weapon prefab name plus attachment type.
                PlayerPrefs.SetInt(WepItem.prefabName + TypeItem.name, 1);
                PlayerPrefs.SetString(WepItem.prefabName + TypeItem.type, TypeItem.name);

                Debug.Log("Int " + WepItem.prefabName + TypeItem.type + " String " + WepItem.prefabName + TypeItem.name);

                // Skins and other attachments are previewed through different WeaponShop methods.
                if (TypeItem.type == AttachType.skin)
                {
                    WeaponShop.Instance.PreviewSkin(TypeItem, WepItem);
                }
                else
                {
                    WeaponShop.Instance.PreviewUpgrade(TypeItem, WepItem);
                }

            }

            StartCoroutine(Instance.SetPlayerStats(0));
            StartCoroutine(Instance.SetPfabStatisticData());

            if (Lobby.Instance)
            {
                Lobby.Instance.BusyPanel.SetActive(false);
            }
            Debug.Log("Currency subsstract. Total: " + result.Balance);

        }, (error) =>
        {
            Busy = false;
            Debug.Log("Got error substract currency");
            Lobby.Instance.ShowErrorWindow((error.ErrorMessage), 1);

        });
    }

    /// <summary>
    /// Crystal twin of ByItemInBucksItself. The same priority and key scheme apply, but it always
    /// treats the purchase as a weapon or an attachment, never a balance clear.
    /// </summary>
    private IEnumerator ByItemInCrystalItself(int bucs, wepItem WepItem = null, attachItem TypeItem = null)
    {

        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }
        Busy = true;

        // TypeItem's price wins when both are given. Callers pass 0 for bucs, so it is always
        // replaced by one of the two costs when an item is present.
        if (TypeItem)
        {
            bucs = TypeItem.cost;
        }
        else if (WepItem)
        {
            bucs = WepItem.cost;
        }

        var request = new SubtractUserVirtualCurrencyRequest
        {

            VirtualCurrency = "CR",
            Amount = bucs
        };

        PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
        {

            Busy = false;
            PlayerPrefs.SetInt("crystals", result.Balance);

            if (TypeItem == null)
            {
                PlayerPrefs.SetInt(WepItem.prefabName + "owns", 1);
                PlayerPrefs.SetString("Infantrywep", WepItem.prefabName);

                WeaponShop.Instance.PreviewWep(WepItem);
            }
            else
            {
                PlayerPrefs.SetInt(WepItem.prefabName + TypeItem.name, 1);
                PlayerPrefs.SetString(WepItem.prefabName + TypeItem.type, TypeItem.name);

                Debug.Log("Int " + WepItem.prefabName + TypeItem.type + " String " + WepItem.prefabName + TypeItem.name);

                if (TypeItem.type == AttachType.skin)
                {
                    WeaponShop.Instance.PreviewSkin(TypeItem, WepItem);
                }
                else
                {
                    WeaponShop.Instance.PreviewUpgrade(TypeItem, WepItem);
                }

            }


            StartCoroutine(Instance.SetPlayerStats(0));
            StartCoroutine(Instance.SetPfabStatisticData());

            if (Lobby.Instance)
            {
                Lobby.Instance.BusyPanel.SetActive(false);
            }
            Debug.Log("Currency subsstract. Total: " + result.Balance);

        }, (error) =>
        {
            Busy = false;
            Debug.Log("Got error substract currency");

            Lobby.Instance.ShowErrorWindow((error.ErrorMessage), 1);

        });
    }







    /// <summary>
    /// Подкачат Монетки
    /// </summary>


    private IEnumerator BySkinItself(SkinItem skinItem)
    {

        // Subtracts a character skin's price in its own currency, records it as owned and
        // selected, and updates the skin shop.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }
        Busy = true;

        string curr;

        // Maps the item currency to the PlayFab code: Crystals gives CR, and anything else gives
        // US.
        if (skinItem.cur == Currency.Crystals)
        {
            curr = "CR";
        }
        else
        {
            curr = "US";
        }

        var request = new SubtractUserVirtualCurrencyRequest
        {

            VirtualCurrency = curr,
            Amount = skinItem.cost
        };

        PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
        {

            Busy = false;
            //Получаем крестальную резервацию
            if (skinItem.cur == Currency.Crystals)
            {
                PlayerPrefs.SetInt("crystals", result.Balance);
            }
            else
            {
                PlayerPrefs.SetInt("cash", result.Balance);
            }

            // Stores skin ownership as skin name plus "owns". SetAllPlayerPrefs collects these
            // when it walks the first class prefab's cosmetics. "InfantrySkin" holds the chosen
            // skin.
            PlayerPrefs.SetInt(skinItem.Name + "owns", 1);
            PlayerPrefs.SetString("InfantrySkin", skinItem.Name);
            SkinShop.Instance.UpdateInfo();





            StartCoroutine(Instance.SetPlayerStats(0));
            StartCoroutine(Instance.SetPfabStatisticData());

            if (Lobby.Instance)
            {
                Lobby.Instance.BusyPanel.SetActive(false);
            }

            Debug.Log("Currency subsstract. Total: " + result.Balance);

        }, (error) =>
        {
            Busy = false;
            Debug.Log("Got error substract currency");
            Lobby.Instance.ShowErrorWindow((error.ErrorMessage), 1);

        });
    }



    /// <summary>
    /// Подкачат Монетки
    /// </summary>
    private IEnumerator ByCaseInCrystalItself(int bucs)
    {

        // Subtracts a case price in crystals and then hands the same amount to CasePanel. It waits
        // for Busy but does not set it, so it can overlap another request.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }

        var request = new SubtractUserVirtualCurrencyRequest
        {

            VirtualCurrency = "CR",
            Amount = bucs
        };

        PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
        {

            Busy = false;
            PlayerPrefs.SetInt("crystals", result.Balance);


            StartCoroutine(Instance.SetPlayerStats(0));
            StartCoroutine(Instance.SetPfabStatisticData());

            if (Lobby.Instance)
            {
                Lobby.Instance.BusyPanel.SetActive(false);
            }
            // The case is granted only after the server has accepted the payment. On error the
            // panel is never called.
            CasePanel.Instance.BuyCaseItself(bucs);

            Debug.Log("Currency subsstract. Total: " + result.Balance);

        }, (error) =>
        {
            Busy = false;
            Debug.Log("Got error substract currency");

            Lobby.Instance.ShowErrorWindow((error.ErrorMessage), 1);

        });
    }

    /// <summary>
    /// Подкачат Монетки Repair Аммо
    /// </summary>
    private IEnumerator ByAmmoInCrystalItself(wepItem WepItem, NetworkCar car, CarWep cWep)
    {
        // Pays for an in-match action in crystals: a weapon ammo refill, a car-weapon reload, or a
        // car repair. It is called from BuyAmmoOrRepairCar with local balances already checked.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }
        int bucs = 1;

        Busy = true;

        // Ammo and car-weapon reloads have a fixed price of 1. Only a car repair uses the car's
        // RepairCost.
        if (WepItem || cWep)
        {
            bucs = 1;
        }
        else
        {
            bucs = car.RepairCost;
        }


        var request = new SubtractUserVirtualCurrencyRequest
        {

            VirtualCurrency = "CR",
            Amount = bucs
        };

        PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
        {

            Busy = false;
            PlayerPrefs.SetInt("crystals", result.Balance);

            // The branch order matches the price choice: a weapon refills gun ammo and sets
            // grenades to 1, a car weapon fills its clip, and otherwise the car is repaired or
            // respawned.
            if (WepItem)
            {
                characterControls.Instance.GetComponentInChildren<gunScript>().AddAmmoForGold(WepItem);
                characterControls.Instance.GetComponentInChildren<wepManager>().grenadeAmmo = 1;
                if (PlayerGUI.Instance)
                {
                    PlayerGUI.Instance.CheckAddAmmoBtn();
                }
            }
            else if (cWep)
            {
                cWep.ammo = cWep.clipSize;
                if (PlayerGUI.Instance)
                {
                    PlayerGUI.Instance.CheckRepairCarBtn(car);
                }
            }
            else
            {
                roomManager.Instance.RepairOrSpawnCar();
                if (PlayerGUI.Instance)
                {
                    PlayerGUI.Instance.CheckRepairCarBtn(car);
                }
            }




            StartCoroutine(Instance.SetPlayerStats(0));
            StartCoroutine(Instance.SetPfabStatisticData());

        }, (error) =>
        {
            // The error path only clears Busy and logs. No error window is shown and the button
            // state is not refreshed.
            Busy = false;
            Debug.Log("Got error substract currency");
        });
    }

    /// <summary>
    /// Bucks version of the ammo and repair purchase. It handles only a weapon refill at price 1 or
    /// a car repair at RepairCost, with no car-weapon case.
    /// </summary>
    private IEnumerator ByAmmoInBucksItself(wepItem WepItem, NetworkCar car)
    {
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }

        int bucs = 1;
        Busy = true;
        if (WepItem)
        {
            bucs = 1;
        }
        else
        {
            bucs = car.RepairCost;
        }


        var request = new SubtractUserVirtualCurrencyRequest
        {

            VirtualCurrency = "US",
            Amount = bucs
        };

        PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
        {

            Busy = false;
            PlayerPrefs.SetInt("cash", result.Balance);

            if (WepItem)
            {
                characterControls.Instance.GetComponentInChildren<gunScript>().AddAmmoForGold(WepItem);
                characterControls.Instance.GetComponentInChildren<wepManager>().grenadeAmmo = 1;

                if (PlayerGUI.Instance)
                {
                    PlayerGUI.Instance.CheckAddAmmoBtn();
                }
            }
            else
            {
                roomManager.Instance.RepairOrSpawnCar();
                if (PlayerGUI.Instance)
                {
                    PlayerGUI.Instance.CheckRepairCarBtn(car);
                }
            }



            StartCoroutine(Instance.SetPlayerStats(0));
            StartCoroutine(Instance.SetPfabStatisticData());

        }, (error) =>
        {
            Busy = false;
            Debug.Log("Got error substract currency");
        });
    }

    /// <summary>
    /// Подкачат Монетки по Ремонту Аммо Машин и Пушек
    /// </summary>

    private IEnumerator AskBalanceAndByAmmo(wepItem WepItem, NetworkCar car)
    {

        // Server-checked variant of the ammo and repair purchase. It refreshes both balances and
        // starts the matching payment coroutine. It does not update PlayerStats or hide the busy
        // panel.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }



        GetPlayerCombinedInfoRequest requestStat = new GetPlayerCombinedInfoRequest
        {
            PlayFabId = PlayFabId,

            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
            {
                GetUserVirtualCurrency = true
            }
        };

        PlayFabClientAPI.GetPlayerCombinedInfo(requestStat, (result) =>
        {

            Debug.Log("Got user data:");


            if (result.InfoResultPayload.UserVirtualCurrency == null)
            {
                Debug.Log("No Virtual Currency data available");


            }
            else
            {


                int CR = 0;
                int US = 0;

                result.InfoResultPayload.UserVirtualCurrency.TryGetValue("CR", out CR);
                result.InfoResultPayload.UserVirtualCurrency.TryGetValue("US", out US);

                PlayerPrefs.SetInt("cash", US);
                PlayerPrefs.SetInt("crystals", CR);




                // покупаем за доллары или за кристаллы
                if (WepItem)
                {
                    // A weapon refill needs at least 1 crystal, matching the fixed price in
                    // ByAmmoInCrystalItself.
                    if (1 <= CR)
                    {
                        StartCoroutine(ByAmmoInCrystalItself(WepItem, car, null));
                    }
                }
                else if (car)
                {
                    // The two checks are separate ifs, but RepairCurrency can match only one, so
                    // at most one payment starts. Example: RepairCost 40 in Bucks with US 50
                    // starts the bucks repair.
                    if (car.RepairCost > 0 && car.RepairCost <= CR && car.RepairCurrency == Currency.Crystals)
                    {
                        StartCoroutine(ByAmmoInCrystalItself(WepItem, car, null));
                    }

                    if (car.RepairCost > 0 && car.RepairCost <= US && car.RepairCurrency == Currency.Bucks)
                    {
                        StartCoroutine(ByAmmoInBucksItself(WepItem, car));
                    }

                }

            }

        }, (error) =>
        {
            Debug.Log("Got error setting user data Ancestor to Arthur");
            Debug.Log(error.ErrorDetails);

        });
    }







    /// <summary>
    /// Доналываем доллары
    /// </summary>
    private IEnumerator AddBucksItself(int bucks)
    {

        // Grants bucks on the server. It waits for Busy but does not set it.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }

        var request = new AddUserVirtualCurrencyRequest
        {
            VirtualCurrency = "US",
            Amount = bucks
        };

        // On success the local cash mirrors the server balance. On error the amount is added back
        // to the pending "addcash" counter, which SavePlayerStats retries through AddBucs.
        PlayFabClientAPI.AddUserVirtualCurrency(request, (result) =>
        {
            PlayerPrefs.SetInt("cash", result.Balance);

            Debug.Log("Currency added. Total: " + result.Balance);

            if (Lobby.Instance)
            {
                Lobby.Instance.BusyPanel.SetActive(false);
            }

        }, (error) =>
        {
            // Example: AddBucs(50) resets addcash to 0, and if this request then fails, addcash
            // becomes 50 again.
            PlayerPrefs.SetInt("addcash", PlayerPrefs.GetInt("addcash") + bucks);
            Debug.Log("Got error Add currency");
            Debug.Log(error.ErrorDetails);

            if (Lobby.Instance)
            {
                Lobby.Instance.ShowErrorWindow((error.ErrorMessage), 1);
            }


            if (Lobby.Instance)
            {
                Lobby.Instance.BusyPanel.SetActive(false);
            }

        });
    }

    /// <summary>
    /// Доналываем кристаллы
    /// </summary>
    private IEnumerator AddCrystalsItself(int crystals)
    {

        // Grants crystals on the server. Unlike the bucks version, a failure is not kept for a
        // retry.
        while (Busy)
        {
            yield return new WaitForSeconds(.3f);
        }

        var request = new AddUserVirtualCurrencyRequest
        {
            VirtualCurrency = "CR",
            Amount = crystals
        };

        PlayFabClientAPI.AddUserVirtualCurrency(request, (result) =>
        {
            PlayerPrefs.SetInt("crystals", result.Balance);

            Debug.Log("Currency added. Total: " + result.Balance);

            if (Lobby.Instance)
            {
                Lobby.Instance.BusyPanel.SetActive(false);
            }

            if (PlayerStats.Instance)
            {
                PlayerStats.Instance.UpdateInfo();
            }

        }, (error) =>
        {
            Debug.Log("Got error Add currency");

            if (Lobby.Instance)
            {
                Lobby.Instance.BusyPanel.SetActive(false);
            }

            Debug.Log(error.ErrorDetails);

            if (Lobby.Instance)
            {
                Lobby.Instance.ShowErrorWindow((error.ErrorMessage), 1);
            }

        });
    }


    /// <summary>
    /// Shows the busy panel and grants the amount. The pending counter is zeroed right after the
    /// coroutine starts, and the coroutine's callbacks only run once the server replies. A failed
    /// grant's re-add therefore lands after this reset and is not lost.
    /// </summary>
    public void AddBucs(int amount)
    {

        if (Lobby.Instance)
        {
            Lobby.Instance.BusyPanel.SetActive(true);
        }
        StartCoroutine(AddBucksItself(amount));
        PlayerPrefs.SetInt("addcash", 0);
    }

    /// <summary>
    /// Starts the clear-all path of AskBalanceAndByItem, which subtracts the player's entire US
    /// balance after fetching it.
    /// </summary>
    public void ClearCashe()
    {
        StartCoroutine(AskBalanceAndByItem(null, null, true));
    }

    /// <summary>
    /// Grants crystals and resets the "addcrystals" pref, in the same way AddBucs resets "addcash".
    /// </summary>
    public void AddIronCrystal(int amount)
    {

        if (Lobby.Instance)
        {
            Lobby.Instance.BusyPanel.SetActive(true);
        }
        StartCoroutine(AddCrystalsItself(amount));
        PlayerPrefs.SetInt("addcrystals", 0);
    }


    /// <summary>
    /// Starts an in-match ammo or repair purchase from cached balances, without a server fetch. The
    /// priority is weapon, then car weapon, then car.
    /// </summary>
    public void BuyAmmoOrRepairCar(wepItem WepItem = null, NetworkCar car = null, CarWep cWep = null)
    {
        TouchController.Instance.GetZone(13).DisableGUI();
        TouchController.Instance.GetZone(12).DisableGUI();
        TouchController.Instance.GetZone(11).DisableGUI();

        int bucs = 1;
        int cashBucs = 0;
        // Counts pending credit as spendable. Example: cash 100 and addcash 20 give 120, so a 110
        // Bucks repair is allowed.
        cashBucs = PlayerPrefs.GetInt("cash") + PlayerPrefs.GetInt("addcash");
        bucs = PlayerPrefs.GetInt("crystals");

        if (WepItem)
        {
            // Weapon and car-weapon purchases both cost 1 crystal, so both only require one
            // crystal.
            if (1 <= bucs)
            {
                StartCoroutine(ByAmmoInCrystalItself(WepItem, car, cWep));
            }
        }
        else if (cWep)
        {
            if (1 <= bucs)
            {
                StartCoroutine(ByAmmoInCrystalItself(WepItem, car, cWep));
            }
        }
        else if (car)
        {
            if (car.RepairCost > 0 && car.RepairCost <= bucs && car.RepairCurrency == Currency.Crystals)
            {
                StartCoroutine(ByAmmoInCrystalItself(WepItem, car, cWep));
            }

            if (car.RepairCost > 0 && car.RepairCost <= cashBucs && car.RepairCurrency == Currency.Bucks)
            {
                StartCoroutine(ByAmmoInBucksItself(WepItem, car));
            }
        }
    }

    /// <summary>
    /// Shows the busy panel before the balance check. The panel stays up until the purchase
    /// callback or an insufficient balance hides it.
    /// </summary>
    public void BuyCaseForCrystals(int crystals)
    {
        Lobby.Instance.BusyPanel.SetActive(true);
        StartCoroutine(AskBalanceAndByCase(crystals));
    }


    /// <summary>
    /// Entry point for weapon and attachment purchases. Only these two arguments reach
    /// AskBalanceAndByItem; ClrAllCurrency stays false.
    /// </summary>
    public void BuyItemForBucs(wepItem WepItem, attachItem TypeItem)
    {
        Lobby.Instance.BusyPanel.SetActive(true);
        StartCoroutine(AskBalanceAndByItem(WepItem, TypeItem));
    }

    /// <summary>
    /// Entry point for character skin purchases, following the same busy-panel pattern as the other
    /// Buy methods.
    /// </summary>
    public void BuySkin(SkinItem skinItem)
    {
        Lobby.Instance.BusyPanel.SetActive(true);
        StartCoroutine(AskBalanceAndBySkin(skinItem));

    }

    /// <summary>
    /// Entry point for a car or car upgrade. A null Upgrade means the car itself is bought.
    /// </summary>
    public void BuyCar(NetworkCar car, attachCarItem Upgrade)
    {
        Lobby.Instance.BusyPanel.SetActive(true);
        StartCoroutine(AskBalanceAndByCar(car, Upgrade));

    }

    /// <summary>
    /// Fills the lobby credentials with a random identity. The name uses UnityEngine.Random and the
    /// password uses SecureRange. Both range functions exclude the maximum, so the name looks like
    /// PL4821AB17C305: 1000 to 99999, then 1 to 899, then 10 to 899.
    /// </summary>
    public void GenerateRandomNamePassw()
    {
        Lobby.Instance.playerName = "PL" + UnityEngine.Random.Range(1000, 100000) + "AB" + UnityEngine.Random.Range(1, 900) + "C" + UnityEngine.Random.Range(10, 900);
        Lobby.Instance.playerPassw = "QR" + SecureRange(1000, 100000) + "NP" + SecureRange(1, 900) + "D" + SecureRange(10, 900);
    }

    /// <summary>
    /// Returns a number from min up to, but not including, max, taken from a cryptographic random
    /// generator. Four random bytes form an unsigned integer, which is reduced modulo the width.
    /// Example: min 1 and max 900 reduce modulo 899, giving 1 to 899. max must be greater than min,
    /// otherwise the divisor is zero or wraps.
    /// </summary>
    private static int SecureRange(int min, int max)
    {
        using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
        {
            byte[] bytes = new byte[4];
            rng.GetBytes(bytes);
            uint value = BitConverter.ToUInt32(bytes, 0);
            return min + (int)(value % (uint)(max - min));
        }
    }


    /// <summary>
    /// Writes the current lobby credentials to PlayerPrefs on exit, so the next Start finds a saved
    /// name and logs in automatically.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveUsernamePassw();
    }

    public void SaveUsernamePassw()
    {
        // These keys are the ones UserEnter() reads on the next start.
        PlayerPrefs.SetString("name", Lobby.Instance.playerName);
        PlayerPrefs.SetString("passw", Lobby.Instance.playerPassw);
        

        // Clears the remembered failed attempt once credentials are stored. This also changes
        // RegisterUser's error path, which only refills the temp fields when TempPassw is
        // non-empty.
        Instance.TempUsername = string.Empty;
        Instance.TempPassw = string.Empty;
    }

    /// <summary>
    /// Загружаем все данные и Сохраняем в Player Prefs с PlayFab
    /// </summary>
    /// <param name="AllPrefs"></param>
    public void GetAllPlayerPrefs(string AllPrefs)
    {
        // Replaces all local PlayerPrefs with the contents of a MainData JSON string, keeping only
        // the credentials and the pending "addcash" credit. It then refreshes the lobby, sound and
        // awards panels from the restored values.
        Lobby.Instance.HideLoadingWindow();
        Debug.Log("Store player stats to Prefs");

        var savedPlayer = JsonUtility.FromJson<CBPlayer>(AllPrefs);
        // "addcash" is read before DeleteAll and written back afterwards, so a credit that has not
        // reached the server survives the reset.
        int addcash = PlayerPrefs.GetInt("addcash");
        // Deletes every key, including "cash" and "crystals". GetPlayerStats restores those by
        // starting a balance fetch right after this method.
        PlayerPrefs.DeleteAll();

        Debug.Log("====================DElete prefs!!! ");

        // The credentials are not part of the JSON, so they are rewritten from the lobby fields.
        // Otherwise the next start would find no saved name.
        PlayerPrefs.SetString("name", Lobby.Instance.playerName);
        PlayerPrefs.SetString("passw", Lobby.Instance.playerPassw);
        PlayerPrefs.SetInt("xp", savedPlayer.XP);
        PlayerPrefs.SetInt("kills", savedPlayer.Kills);
        PlayerPrefs.SetInt("deaths", savedPlayer.Deaths);
        PlayerPrefs.SetInt("headshots", savedPlayer.HeadSH);
        PlayerPrefs.SetInt("won", savedPlayer.Rounds);
        PlayerPrefs.SetInt("GFX", savedPlayer.GraphQual);
        PlayerPrefs.SetFloat("mouse", savedPlayer.Sensetive);
        PlayerPrefs.SetFloat("vol", savedPlayer.Volume);
        PlayerPrefs.SetInt("music", savedPlayer.Sound);
        PlayerPrefs.SetInt("Rec", savedPlayer.AD);
        PlayerPrefs.SetInt("Feedback", savedPlayer.Feedback);
        PlayerPrefs.SetInt("addcash", addcash);

        Lobby.Instance.LoadPlayerPrefs();


        //wep
        if (savedPlayer.AllWeapItems.Length > 0)
        {
            // Each owned-item key gets the value 1. Ownership is tested elsewhere with HasKey, so
            // only the key's presence matters.
            for (int i = 0; i <= savedPlayer.AllWeapItems.Length - 1; i++)
            {
                PlayerPrefs.SetInt(savedPlayer.AllWeapItems[i], 1);
            }
        }

        // this is a attachments
        if (savedPlayer.AllItems.Length > 0)
        {
            // AllItems and AllItemValues are parallel arrays: the key at index i takes the value
            // at the same index. SetAllPlayerPrefs adds them in pairs, so both have the same
            // length.
            for (int i = 0; i <= savedPlayer.AllItems.Length - 1; i++)
            {
                PlayerPrefs.SetString(savedPlayer.AllItems[i], savedPlayer.AllItemValues[i]);
            }
        }
        Lobby.Instance.InitSound();


        //Car
        if (savedPlayer.AllCars != null && savedPlayer.AllCars.Length > 0 && savedPlayer.AllCarsLife.Length > 0)
        {
            // Restores car ownership with its life value. Upgrade entries in the same array carry
            // 1.
            for (int i = 0; i <= savedPlayer.AllCars.Length - 1; i++)
            {
                PlayerPrefs.SetInt(savedPlayer.AllCars[i], savedPlayer.AllCarsLife[i]);
            }
        }
        //Car Attachments
        if (savedPlayer.AllCarItems != null && savedPlayer.AllCarItemsValues != null && savedPlayer.AllCarItems.Length > 0)
        {
            // Restores per-car slot selections as strings, paired by index like the weapon items.
            for (int i = 0; i <= savedPlayer.AllCarItems.Length - 1; i++)
            {
                PlayerPrefs.SetString(savedPlayer.AllCarItems[i], savedPlayer.AllCarItemsValues[i]);
            }
        }


        if (AwardsPanel.Instance)
        {
            AwardsPanel.Instance.ClearAwardsCollected();
        }


        //Get All Awards
        if (savedPlayer.AllGetAwards != null && savedPlayer.AllGetAwards.Length > 0)
        {
            // Each award is stored with its own name as both key and value. SetAllPlayerPrefs
            // later detects it with HasKey on the award's English name.
            foreach (string name in savedPlayer.AllGetAwards)
            {
                PlayerPrefs.SetString(name, name);

                if (AwardsPanel.Instance)
                {
                    AwardsPanel.Instance.SetAwardCollected(name);
                }
            }
        }


        if (AwardsPanel.Instance)
        {
            AwardsPanel.Instance.UpdateInfo();
        }
    }

    /// <summary>
    /// Grub all player Prefs from Player prefs and return Json to save
    /// </summary>
    /// <param name="clrStats"></param>
    public string SetAllPlayerPrefs(int clrStats = 0)
    {

        // Builds the MainData JSON from the current PlayerPrefs. It walks the lobby's car and gun
        // catalogues, the cosmetics, and the award resources, and collects every ownership or
        // selection key that exists. Lists with an Exists test keep each key once, even when the
        // same key is met in several loops.
        Debug.Log("Start save Prefs ");
        var savedPlayer = new CBPlayer();


        savedPlayer.plName = Lobby.Instance.playerName;

        savedPlayer.XP = PlayerPrefs.GetInt("xp");


        // With clrStats 1, the four combat counters are zeroed both in the JSON and in the local
        // prefs, so the local and server copies agree.
        if (clrStats == 1)
        {
            savedPlayer.Kills = 0;
            savedPlayer.Deaths = 0;
            savedPlayer.HeadSH = 0;
            savedPlayer.Rounds = 0;

            PlayerPrefs.SetInt("kills", 0);
            PlayerPrefs.SetInt("deaths", 0);
            PlayerPrefs.SetInt("headshots", 0);
            PlayerPrefs.SetInt("won", 0);
        }
        else
        {
            savedPlayer.Kills = PlayerPrefs.GetInt("kills");
            savedPlayer.Deaths = PlayerPrefs.GetInt("deaths");
            savedPlayer.HeadSH = PlayerPrefs.GetInt("headshots");
            savedPlayer.Rounds = PlayerPrefs.GetInt("won");
        }



        savedPlayer.GraphQual = PlayerPrefs.GetInt("GFX");
        savedPlayer.Sound = PlayerPrefs.GetInt("music");
        savedPlayer.Volume = PlayerPrefs.GetFloat("vol");
        savedPlayer.Sensetive = PlayerPrefs.GetFloat("mouse");
        savedPlayer.AD = PlayerPrefs.GetInt("Rec");
        savedPlayer.Feedback = PlayerPrefs.GetInt("Feedback");


        //Аттачменты

        List<string> AllItems = new List<string>();
        // Each key added to AllItems gets its value added here in the same step, keeping the pair
        // at the same index for GetAllPlayerPrefs.
        List<string> AllItemValues = new List<string>();

        List<string> AllWeapItems = new List<string>();
        List<string> AllCars = new List<string>();
        List<int> AllCarsLife = new List<int>();

        List<string> AllCarItems = new List<string>();
        List<string> AllCarItemsValues = new List<string>();

        List<string> AllGetAwards = new List<string>();





        // Car data always comes from the lobby's catalogue, with no fallback to roomManager, so
        // Lobby.Instance must exist whenever this method runs.
        NetworkCar[] availCars = Lobby.Instance.Cars;
        foreach (NetworkCar car in availCars)
        {
            if (PlayerPrefs.HasKey(car.prefabName + "owns"))
            {
                // A car's "owns" key carries the stored life value, and AllCarsLife gets it at the
                // same index.
                if (!AllCars.Exists(x => x == car.prefabName + "owns"))
                {
                    AllCars.Add(car.prefabName + "owns");
                    AllCarsLife.Add(PlayerPrefs.GetInt(car.prefabName + "owns"));
                }
            }

            // This key does not depend on the loop variable. The Exists test means it is added at
            // most once, and only if the catalogue has at least one car.
            if (PlayerPrefs.HasKey("Infantrycar"))
            {
                if (!AllItems.Exists(x => x == "Infantrycar"))
                {
                    AllItems.Add("Infantrycar");
                    AllItemValues.Add(PlayerPrefs.GetString("Infantrycar"));
                }
            }



            foreach (attachCarItem Upgrade in car.AllAwalAttachments)
            {


                //итем машины
                if (PlayerPrefs.HasKey(car.prefabName + Upgrade.prefabName))
                {
                    // Upgrade ownership is recorded with the fixed life value 1, which
                    // GetAllPlayerPrefs writes back as the key's integer.
                    if (!AllCars.Exists(x => x == car.prefabName + Upgrade.prefabName))
                    {
                        AllCars.Add(car.prefabName + Upgrade.prefabName);
                        AllCarsLife.Add(1);
                    }
                }

                if (PlayerPrefs.HasKey(car.prefabName + Upgrade.type))
                {
                    if (!AllCarItems.Exists(x => x == car.prefabName + Upgrade.type))
                    {
                        AllCarItems.Add(car.prefabName + Upgrade.type);
                        AllCarItemsValues.Add(PlayerPrefs.GetString(car.prefabName + Upgrade.type));
                    }
                }
            }
        }

        //wep
        wepItem[] availGuns = Lobby.Instance.guns;
        // Collects, for each gun, the ownership key, the class's selected weapon, the per-slot
        // attachment selections, and owned attachments and skins.
        foreach (wepItem gun in availGuns)
        {
            if (PlayerPrefs.HasKey(gun.prefabName + "owns"))
            {
                if (!AllWeapItems.Exists(x => x == gun.prefabName + "owns"))
                {
                    AllWeapItems.Add(gun.prefabName + "owns");
                }
            }


            //Аттачменты по типу
            if (PlayerPrefs.HasKey(gun.classFor.name + "wep"))
            {
                // The selected-weapon key is per class, so guns of the same class map to one key,
                // which the Exists test stores once.
                if (!AllItems.Exists(x => x == gun.classFor.name + "wep"))
                {
                    AllItems.Add(gun.classFor.name + "wep");
                    AllItemValues.Add(PlayerPrefs.GetString(gun.classFor.name + "wep")); 
                }
            }


            // The next five blocks save which attachment is chosen in each slot: sight, barrel,
            // gear, magazine and skin. Each slot key is the gun's prefab name plus the slot word.
            if (PlayerPrefs.HasKey(gun.prefabName + "sight"))
            {
                if (!AllItems.Exists(x => x == gun.prefabName + "sight"))
                {
                    AllItems.Add(gun.prefabName + "sight");
                    AllItemValues.Add(PlayerPrefs.GetString(gun.prefabName + "sight"));  
                }
            }
            if (PlayerPrefs.HasKey(gun.prefabName + "barrel"))
            {
                if (!AllItems.Exists(x => x == gun.prefabName + "barrel"))
                {
                    AllItems.Add(gun.prefabName + "barrel");
                    AllItemValues.Add(PlayerPrefs.GetString(gun.prefabName + "barrel"));
                }
            }
            if (PlayerPrefs.HasKey(gun.prefabName + "gear"))
            {
                if (!AllItems.Exists(x => x == gun.prefabName + "gear"))
                {
                    AllItems.Add(gun.prefabName + "gear");
                    AllItemValues.Add(PlayerPrefs.GetString(gun.prefabName + "gear"));
                }
            }
            if (PlayerPrefs.HasKey(gun.prefabName + "magazine"))
            {
                if (!AllItems.Exists(x => x == gun.prefabName + "magazine"))
                {
                    AllItems.Add(gun.prefabName + "magazine");
                    AllItemValues.Add(PlayerPrefs.GetString(gun.prefabName + "magazine"));
                }
            }
            if (PlayerPrefs.HasKey(gun.prefabName + "skin"))
            {
                if (!AllItems.Exists(x => x == gun.prefabName + "skin"))
                {
                    AllItems.Add(gun.prefabName + "skin");
                    AllItemValues.Add(PlayerPrefs.GetString(gun.prefabName + "skin"));

                }
            }



            //Аттачменты
            foreach(GameObject item in gun.sightAttachments)
            {
                // Owned attachments are flags under gun prefab name plus attachment object name,
                // stored in AllWeapItems as ownership without a value.
                if (PlayerPrefs.HasKey(gun.prefabName + item.name))
                {
                    if (!AllWeapItems.Exists(x => x == gun.prefabName + item.name))
                    {
                        AllWeapItems.Add(gun.prefabName + item.name);
                    }
                }
            }

            foreach (GameObject item in gun.barrelAttachments)
            {
                if (PlayerPrefs.HasKey(gun.prefabName + item.name))
                {
                    if (!AllWeapItems.Exists(x => x == gun.prefabName + item.name))
                    {
                        AllWeapItems.Add(gun.prefabName + item.name);
                    }
                }
            }

            foreach (GameObject item in gun.gearAttachments)
            {
                if (PlayerPrefs.HasKey(gun.prefabName + item.name))
                {
                    if (!AllWeapItems.Exists(x => x == gun.prefabName + item.name))
                    {
                        AllWeapItems.Add(gun.prefabName + item.name);
                    }
                }
            }

            foreach (GameObject item in gun.magazineAttachments)
            {
                if (PlayerPrefs.HasKey(gun.prefabName + item.name))
                {
                    if (!AllWeapItems.Exists(x => x == gun.prefabName + item.name))
                    {
                        AllWeapItems.Add(gun.prefabName + item.name);
                    }
                }
            }

            foreach (skinItem item in gun.customSkins)
            {
                if (PlayerPrefs.HasKey(gun.prefabName + item.name))
                {
                    if (!AllWeapItems.Exists(x => x == gun.prefabName + item.name))
                    {
                        AllWeapItems.Add(gun.prefabName + item.name);
                    }
                }
            }


            // Shared weapon skins and cosmetics are read from the lobby when it exists. In a
            // match, the shared skin list comes from roomManager instead, and cosmetics are
            // skipped.
            if (Lobby.Instance)
            {
                foreach (skinItem item in Lobby.Instance.customSkinsAllWep)
                {
                    if (PlayerPrefs.HasKey(gun.prefabName + item.name))
                    {
                        if (!AllWeapItems.Exists(x => x == gun.prefabName + item.name))
                        {
                            AllWeapItems.Add(gun.prefabName + item.name);
                        }
                    }
                }

                if (Lobby.Instance.cosmetics.Length > 0)
                {
                    foreach (cosmeticItem cosm in Lobby.Instance.cosmetics)
                    {
                        // Cosmetic ownership and selection are keyed by the current class name, so
                        // only the active class's cosmetics are saved.
                        if (PlayerPrefs.HasKey(Lobby.Instance.curClass.name + cosm.prefabName))
                        {
                            if (!AllWeapItems.Exists(x => x == Lobby.Instance.curClass.name + cosm.prefabName))
                            {
                                AllWeapItems.Add(Lobby.Instance.curClass.name + cosm.prefabName);
                            }
                        }

                        if (PlayerPrefs.HasKey(Lobby.Instance.curClass.name + "cosm"))
                        {
                            if (!AllItems.Exists(x => x == Lobby.Instance.curClass.name + "cosm"))
                            {
                                AllItems.Add(Lobby.Instance.curClass.name + "cosm");

                                AllItemValues.Add(PlayerPrefs.GetString(
                                    Lobby.Instance.curClass.name + "cosm"));
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (skinItem item in roomManager.Instance.customSkinsAllWep)
                {
                    if (PlayerPrefs.HasKey(gun.prefabName + item.name))
                    {
                        if (!AllWeapItems.Exists(x => x == gun.prefabName + item.name))
                        {
                            AllWeapItems.Add(gun.prefabName + item.name);
                        }
                    }
                }
            }
        }


        if (Lobby.Instance)
        {
            // Character skins are read from the cosmetic list on the first class prefab. The keys
            // match the skin name plus "owns" written by BySkinItself.
            cosmeticMan head = Lobby.Instance.classPrefabs[0].GetComponent<cosmeticMan>();



            foreach (SkinItem skin in head.cosmetics)
            {
                if (PlayerPrefs.HasKey(skin.Name + "owns"))
                {
                    if (!AllWeapItems.Exists(x => x == skin.Name + "owns"))
                    {
                        AllWeapItems.Add(skin.Name + "owns");
                    }
                }
            }


        }
        else
        {
            // Same collection taken from roomManager's class prefabs when no lobby exists.
            cosmeticMan head = roomManager.Instance.classPrefabs[0].GetComponent<cosmeticMan>();


            foreach (SkinItem skin in head.cosmetics)
            {
                if (PlayerPrefs.HasKey(skin.Name + "owns"))
                {
                    if (!AllWeapItems.Exists(x => x == skin.Name + "owns"))
                    {
                        AllWeapItems.Add(skin.Name + "owns");
                    }
                }
            }

        }



        //скин на солдата!
        if (PlayerPrefs.HasKey("InfantrySkin"))
        {

            // InfantrySkin is added in both branches, falling back to "Default", so every MainData
            // entry includes a skin selection.
            if (!AllItems.Exists(x => x == "InfantrySkin"))
            {
                AllItems.Add("InfantrySkin");
                AllItemValues.Add(PlayerPrefs.GetString("InfantrySkin"));
            }
        }
        else
        {
            if (!AllItems.Exists(x => x == "InfantrySkin"))
            {
                AllItems.Add("InfantrySkin");
                AllItemValues.Add("Default");
            }
        }


        //Get All Awards
        GameObject[] awards = Resources.LoadAll<GameObject>("Awards");
        // Every award prefab under Resources/Awards is checked by its English name, which is the
        // key GetAllPlayerPrefs writes for collected awards.
        foreach (GameObject award in awards)
        {

            if (PlayerPrefs.HasKey(award.GetComponent<Award>().NameAwardEN))
            {
                AllGetAwards.Add(award.GetComponent<Award>().NameAwardEN);
            }

        }


        //Сохраняем в JSON
        savedPlayer.AllItems = new string[AllItems.Count];
        // Each list is copied into the matching CBPlayer array field by index, which keeps the
        // pairs in AllItems/AllItemValues, AllCars/AllCarsLife and AllCarItems/AllCarItemsValues
        // aligned.
        for (int i = 0; i <= AllItems.Count - 1; i++)
        {
            savedPlayer.AllItems[i] = AllItems[i];
        }

        savedPlayer.AllItemValues = new string[AllItemValues.Count];
        for (int i = 0; i <= AllItemValues.Count - 1; i++)
        {
            savedPlayer.AllItemValues[i] = AllItemValues[i];
        }

        savedPlayer.AllWeapItems = new string[AllWeapItems.Count];
        for (int i = 0; i <= AllWeapItems.Count - 1; i++)
        {
            savedPlayer.AllWeapItems[i] = AllWeapItems[i];
        }

        savedPlayer.AllCars = new string[AllCars.Count];
        for (int i = 0; i <= AllCars.Count - 1; i++)
        {
            savedPlayer.AllCars[i] = AllCars[i];
        }

        savedPlayer.AllCarsLife = new int[AllCarsLife.Count];
        for (int i = 0; i <= AllCarsLife.Count - 1; i++)
        {
            savedPlayer.AllCarsLife[i] = AllCarsLife[i];
        }

        savedPlayer.AllCarItems = new string[AllCarItems.Count];
        for (int i = 0; i <= AllCarItems.Count - 1; i++)
        {
            savedPlayer.AllCarItems[i] = AllCarItems[i];
        }

        savedPlayer.AllCarItemsValues = new string[AllCarItemsValues.Count];
        for (int i = 0; i <= AllCarItemsValues.Count - 1; i++)
        {
            savedPlayer.AllCarItemsValues[i] = AllCarItemsValues[i];
        }

        savedPlayer.AllGetAwards = new string[AllGetAwards.Count];
        for (int i = 0; i <= AllGetAwards.Count - 1; i++)
        {
            savedPlayer.AllGetAwards[i] = AllGetAwards[i];
        }


        // Serializes with JsonUtility. GetAllPlayerPrefs reads the result back with
        // JsonUtility.FromJson into the same CBPlayer type.
        return JsonUtility.ToJson(savedPlayer);
    }

}
