using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class VersionControl : MonoBehaviour
{
    /// <summary>
    /// Replaced by GetStoreURL or by the cloud script result, and opened by UpdateVersion.
    /// </summary>
    public string StoreURL = "market://details?id=YOUR_APP_ID";

    public static VersionControl Instance { get; private set; }

    void Start()
    {
        Instance = this;
    }

    IEnumerator GetVersion()
    {
        WWW www = new WWW("https://versions.example/CSVer.txt");
        yield return www;

        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            // An exact string comparison, so any extra character in the downloaded text, such as a
            // trailing newline, counts as a different version.
            if (www.text != Application.version)
            {
                WrongVersion();
            }
            else
            {
                Debug.Log("Version correct: " + www.text);
            }
        }
    }

    public void WrongVersion()
    {
        if (Lang.Selected == Language.RU)
        {
            Lobby.Instance.ShowErrorWindow(Lang.VersionOutdateRU, 3);
        }
        else
        {
            Lobby.Instance.ShowErrorWindow("Version outdate. Please download from Store new.", 3);
        }
        Debug.Log("Version outdate!");
    }

    IEnumerator GetStoreURL()
    {
        WWW www = new WWW("https://versions.example/CSurl.txt");
        yield return www;

        if (www.error != null)
        {
            Debug.Log(www.error);
            // On failure StoreURL keeps its previous value.
            Lobby.Instance.ShowErrorWindow( "Error get store URL!", 1);
        }
        else
        {
            Debug.Log("NEW Store URL is: " + www.text);
            StoreURL = www.text;
        }
    }

    public void UpdateVersion()
    {
        Application.OpenURL(StoreURL);
        Debug.Log("Try open URL " + StoreURL);
    }

    public void CheckVersionInfo()
    {
        PlayFab.ClientModels.ExecuteCloudScriptRequest request = new PlayFab.ClientModels.ExecuteCloudScriptRequest
        {
            FunctionName = "helloWorld", // Arbitrary function name (must exist in your uploaded cloud.js file) 
            FunctionParameter = new { inputValue = "YOUR NAME" }, // The parameter provided to your function 
            GeneratePlayStreamEvent = true // Optional - Shows this event in PlayStream
        };
        // OnCloudHelloWorld handles a successful result. A failed call only logs the error
        // details.
        PlayFab.PlayFabClientAPI.ExecuteCloudScript(request, OnCloudHelloWorld, (PlayFab.PlayFabError error) =>
        {
            Debug.Log("Error Get Hello World: ");
            Debug.Log(error.ErrorDetails);
        });
    }

    private void OnCloudHelloWorld(PlayFab.ClientModels.ExecuteCloudScriptResult result)
    {
        // TryGetValue leaves a missing key as null. A missing messageURL sets StoreURL to null,
        // and a missing messageVer differs from the version, which triggers WrongVersion.
        PlayFab.Json.JsonObject jsonResult = (PlayFab.Json.JsonObject)result.FunctionResult;
        object messageTime;
        object messageVer;
        object messageURL;


        jsonResult.TryGetValue("messageTime", out messageTime);
        jsonResult.TryGetValue("messageVer", out messageVer);
        jsonResult.TryGetValue("messageURL", out messageURL);
        StoreURL = (string)messageURL;
        
        if ((string)messageVer != Application.version)
        {
            WrongVersion();
            Debug.Log("Version out date");
        }
    }
}
