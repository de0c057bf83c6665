/*
 * Registers the component as the shared Instance in Awake. AddUIItself logs a message and looks up
 * every GameObject tagged Player.
 */
using UnityEngine;

public class UIInit : MonoBehaviour {

    public GameObject UIPrefab;
    public GameObject NewUI;
    public GameObject Player;

    public bool InitUI;

    public static UIInit Instance { get; private set; }

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    public void AddUIItself()
    {
        Debug.Log("Found Player");

        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        foreach (GameObject player in players)
        {
        }
    }
}
