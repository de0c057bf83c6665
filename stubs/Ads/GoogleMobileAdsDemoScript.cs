// Stand-in for the Google Mobile Ads sample script (given a singleton by this game): logs the ads
// it would show. Made on first use.
using UnityEngine;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    static GoogleMobileAdsDemoScript instance;

    public static GoogleMobileAdsDemoScript Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("GoogleMobileAds").AddComponent<GoogleMobileAdsDemoScript>();
            }
            return instance;
        }
    }

    public void ShowInterstitial()
    {
        Debug.Log("Ads: would show an interstitial ad");
    }
}
