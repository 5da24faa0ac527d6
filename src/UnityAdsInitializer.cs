using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Initializes the ads SDK and shows interstitial and rewarded ads. A finished rewarded ad grants
/// the reward of where it was shown: the menu's x2 daily gift or, in a level, the gift.
/// </summary>
public class UnityAdsInitializer : MonoBehaviour
{
    public string gameId;

    const string INTERSTITIAL_PLACEMENT = "video";
    const string REWARDED_PLACEMENT = "rewardedVideo";

    void Awake()
    {
        Advertisement.Initialize(gameId);
    }

    public bool isReady(bool rewarded)
    {
        return Advertisement.IsReady(rewarded ? REWARDED_PLACEMENT : INTERSTITIAL_PLACEMENT);
    }

    public void ShowAd()
    {
        if (isReady(false))
        {
            Advertisement.Show(INTERSTITIAL_PLACEMENT);
        }
    }

    public void ShowAdRewarded()
    {
        if (isReady(true))
        {
            Advertisement.Show(REWARDED_PLACEMENT, new ShowOptions { resultCallback = HandleRewardedResult });
        }
    }

    void HandleRewardedResult(ShowResult result)
    {
        // A skipped or failed ad grants nothing.
        if (result != ShowResult.Finished)
        {
            Debug.Log("Rewarded ad not finished: " + result);
            return;
        }
        // MenuController is on the menu's main camera; a level registers its InputManager with
        // AdManager when it starts, the link ShowVideoAd and FacebookClose show the video for.
        MenuController menu = Camera.main != null ? Camera.main.GetComponent<MenuController>() : null;
        InputManager level = GetComponent<AdManager>().inputManager;
        if (menu != null)
        {
            // Collectx2Gift reads the collectedGiftIndex the menu set when the gift was claimed.
            menu.Collectx2Gift();
        }
        else if (level != null)
        {
            level.CollectGift();
        }
    }
}
