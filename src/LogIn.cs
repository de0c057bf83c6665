/*
 * Login panel for the lobby. InitPanel opens one of two dialogs: a username-only first-login
 * dialog, or a username-and-password dialog when PFab holds a temporary username. It fills both
 * with Lobby's stored credentials and localized labels. The Update methods copy the input fields
 * into Lobby.Instance. NewUser and LogInExist reject credentials containing forbidden characters,
 * then start PlayFab registration or login as a coroutine and close the panel.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class LogIn : UIElement
{
    public GameObject FirstLogInW, LogInW;
    public InputField FirstLogInLogin, LogInIF, PasswIF;
    public Text CaptionTXT, FirstUsernameTXT, UsernameTXT, PasswTXT;
    public Button NewUserFirstLoginB, NewUserB, ExistuserB;
    public static LogIn Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }
    

    void Start()
    {
    
    }

    public override void InitPanel()
    {
        // The busy panel is shown under the dialog and is left active by ClosePanel.
        Lobby.Instance.BusyPanel.SetActive(true);
        // A non-empty temporary username on PFab selects the dialog that asks for a password as
        // well.
        if (PFab.Instance.TempUsername != string.Empty)
        {
            LogInW.SetActive(true);
            LogInIF.text = Lobby.Instance.playerName;
            PasswIF.text = Lobby.Instance.playerPassw;
            Debug.Log("Show username passw dialog");
        }
        else
        {
            FirstLogInW.SetActive(true);
            FirstLogInLogin.text = Lobby.Instance.playerName;
            Debug.Log("Show username dialog");
        }
        if (Lang.Selected == Language.RU)
        {
            CaptionTXT.text = Lang.SoldierEnterRU;
            FirstUsernameTXT.text = Lang.UsernameRU;
            NewUserFirstLoginB.GetComponentInChildren<Text>().text = Lang.CreateRU;
            UsernameTXT.text = Lang.UsernameRU;
            PasswTXT.text = Lang.PasswRU;
            ExistuserB.GetComponentInChildren<Text>().text = Lang.EnterRU;
            NewUserB.GetComponentInChildren<Text>().text = Lang.CreateRU;
        }
        else
        {
            CaptionTXT.text = "Soldier, enter your name";
            FirstUsernameTXT.text = "Username:";
            NewUserFirstLoginB.GetComponentInChildren<Text>().text = "CREATE";
            UsernameTXT.text = "Username:";
            PasswTXT.text = "Password:";
            NewUserB.GetComponentInChildren<Text>().text = "CREATE";
            ExistuserB.GetComponentInChildren<Text>().text = "ENTER";
        }
    }

    public override void ClosePanel()
    {
        FirstLogInW.SetActive(false);
        LogInW.SetActive(false);
    }

    public override void UpdateInfo()
    {
        base.UpdateInfo();   
    }

    public void UpdateLogin()
    {
        // Only the name is copied here, so in the first-login flow playerPassw keeps whatever
        // Lobby already holds, such as a generated password.
        Lobby.Instance.playerName = FirstLogInLogin.text;
    }
    public void UpdateLoginPassw()
    {
        Lobby.Instance.playerName = LogInIF.text;
        Lobby.Instance.playerPassw = PasswIF.text;
    }

    public void NewUser()
    {
        Lobby.Instance.BusyPanel.SetActive(true);
        Lobby.Instance.ShowLoadingWindow();
        // Validation runs on Lobby's fields, not on the input fields, so the Update methods must
        // have copied the text first.
        if (CheckString(Lobby.Instance.playerName) || CheckString(Lobby.Instance.playerPassw))
        {
            if (Lang.Selected == Language.RU)
            {
                Lobby.Instance.ShowErrorWindow(Lang.ErrorLoginPasswordRU);
            }
            else
            {
                Lobby.Instance.ShowErrorWindow(" The login or password can not contain SPACE symbols, or special characters:/ \\ & $ # ~ ` ");
            }
        }
        else
        {
            // CreateStats clears all PlayerPrefs before registration, so local progress is reset
            // for the new account.
            Lobby.Instance.CreateStats();
            StartCoroutine(PFab.Instance.RegisterUser(Lobby.Instance.playerName, Lobby.Instance.playerPassw));
            ClosePanel();
        }
    }

    public void LogInExist()
    {
        Lobby.Instance.ShowLoadingWindow();
        Lobby.Instance.BusyPanel.SetActive(true);
        // On rejection the panel stays open, and the loading window stays shown under the error
        // panel.
        if (CheckString(Lobby.Instance.playerName) || CheckString(Lobby.Instance.playerPassw))
        {
            if (Lang.Selected == Language.RU)
            {
                Lobby.Instance.ShowErrorWindow(Lang.ErrorLoginPasswordRU);
            }
            else
            {
                Lobby.Instance.ShowErrorWindow(" The login or password can not contain SPACE symbols, or special characters:/ \\ & $ # ~ ` ");
            }
        }
        else
        {
            StartCoroutine(PFab.Instance.UserEnter(Lobby.Instance.playerName, Lobby.Instance.playerPassw));
            ClosePanel();
        }
    }
    /// <summary>
    /// Returns true when the string is invalid: for "john doe" the space makes it true, while
    /// "john_doe" and the empty string return false.
    /// </summary>
    public bool CheckString(string str)
    {
        if (str.Contains("/") || str.Contains("\\") || str.Contains("&") || str.Contains("$") || str.Contains("#") || str.Contains("~") || str.Contains("`") || str.Contains(" "))
        {
            return true;
        }
        else return false;

    }
}
