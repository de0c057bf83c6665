// Stand-in for the Tappx SDK's TappxManagerUnity: a scene object that logs the banner calls.
using UnityEngine;

public class TappxManagerUnity : MonoBehaviour
{
    public static TappxManagerUnity instance;

    void Awake()
    {
        instance = this;
    }

    public void hide()
    {
        Debug.Log("Tappx: would hide the banner");
    }
}
