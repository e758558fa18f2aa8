/*
 * Main menu: enables GEAnim auto animation, starts Heyzap and shows an interstitial ad on Start,
 * and its buttons load the level scene or quit.
 */
using UnityEngine;

public class menu : MonoBehaviour {


	// Use this for initialization
    void Awake()
    {
        GEAnimSystem.Instance.m_AutoAnimation = true;
    } 
	void Start () {
        HeyzapAds.start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        HZInterstitialAd.show("default");
    }
	
    public void GameStart()
    {
        B1Destroy();
        Application.LoadLevel("level");
    }

    public void HideBanner()
    {
    }
    public void ShowBanner()
    {
    }

    public void ExitGame()
    {
        Application.Quit();
    }


    private void B1Destroy()
    {
    }
}
