using UnityEngine;

public class AdManager : MonoBehaviour
{
    public string RATE_URL_ANDROID = "market://details?id=com.example.game";

    //Stands in for the ad network's banner
    public GameObject banner;

    private static AdManager instance = null;
    public static AdManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        //Purchaser sets ShowAds to 0 once ads are bought off
        if (PlayerPrefs.GetInt("ShowAds", 1) == 0)
        {
            RemoveBanner();
        }
    }

    public void RemoveBanner()
    {
        banner.SetActive(false);
    }
}
