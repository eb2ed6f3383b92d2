/*
 * Shows rewarded video ads through Unity Ads and tells the caller whether the player should be
 * rewarded. RequestVideoAd stores the caller's callback in a field, and HandleShowResult later
 * invokes it with true only when the ad finished; skipped or failed results pass false. Only one
 * callback is held, so a second request made before the first result arrives replaces it.
 * AreVideoAdsAvailable lets callers check the placement before requesting.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class VideoAdsManager : Manager<VideoAdsManager>
{
    #region Private members
    private const bool LOGS_ARE_ENABLED = true;
    private Action<bool> rewardCallback = null;
    private string placementId = "rewardedVideo";
    protected static VideoAdsManager instance = null;
    #endregion

    #region Helper Functions

    void Log(string logStr)
    {
        Debug.Log("### VideoAdsManager - " + logStr);
    }

    #endregion

	#region Api Functions

    public void RequestVideoAd(Action<bool> rewardCallback)
    {
        this.rewardCallback = rewardCallback;
        // The outcome arrives later through HandleShowResult rather than as a return value of
        // Show.
        ShowOptions options = new ShowOptions {resultCallback = HandleShowResult };
        Advertisement.Show(placementId, options);
    }

    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Log("Video completed - Offer a reward to the player");
            rewardCallback(true);
        }
        else if (result == ShowResult.Skipped)
        {
            Log("Video was skipped - Do NOT reward the player");
            rewardCallback(false);
        }
        else if (result == ShowResult.Failed)
        {
            Log("Video failed to show");
            rewardCallback(false);
        }
    }

    public bool AreVideoAdsAvailable()
    {
        PlacementState result = Advertisement.GetPlacementState(placementId);
        
        bool adEnabled = false;
        // Only Ready counts as available; every other listed state, and any state not listed,
        // leaves the result false.
        switch (result)
        {
            case PlacementState.Ready : 
                Log(" PlacementState.Ready");
                adEnabled = true;
                break;
            case PlacementState.NotAvailable:
                Log(" PlacementState.NotAvailable");
                adEnabled = false;
                break;
            case PlacementState.Disabled:
                Log(" PlacementState.Disabled");
                adEnabled = false;
                break;
            case PlacementState.Waiting:
                Log(" PlacementState.Waiting");
                adEnabled = false;
                break;
            case PlacementState.NoFill:
                Log(" PlacementState.NoFill");
                adEnabled = false;
                break;
        }

        return adEnabled;
    }
    #endregion

    #region System functions
    public static VideoAdsManager Instance {
        get{ 
            return Get();
        }
    }

    void Awake()
    {
        base.Awake();
        // Keeps this object, with its stored callback, alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }
    #endregion
}
