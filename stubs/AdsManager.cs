// Stand-in for the ad, analytics and store-rating services: no ad is shown, every video and interstitial reports that it finished, events are logged.
using System;
using Telretor;
using UnityEngine;

/// <summary>
/// Ads, analytics and links. Remove-ads is kept in Storage once a purchase has granted it.
/// </summary>
public class AdsManager
{
    private const string StoreAddress = "https://play.google.com/store/apps/details?id=com.example.game";
    private const string MoreGamesAddress = "https://play.google.com/store/apps/developer?id=Example";

    private static AdsManager instance;

    public static AdsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AdsManager();
            }
            return instance;
        }
    }

    public void ShowBanner()
    {
    }

    public void HideBanner()
    {
    }

    /// <summary>
    /// Calls back at once; the game goes on whatever the result.
    /// </summary>
    public void ShowInterstitial(Action<bool> callback)
    {
        callback(true);
    }

    /// <summary>
    /// Calls back at once with true: the video counts as watched.
    /// </summary>
    public void ShowRewardedVideo(Action<bool> callback)
    {
        callback(true);
    }

    public void ReportEvent(string name, string value, string extra)
    {
        Debug.Log("ReportEvent: " + name + " " + value + " " + extra);
    }

    public void UmEvent(string name, string value)
    {
        Debug.Log("UmEvent: " + name + " " + value);
    }

    public void Rate()
    {
        UnityEngine.Application.OpenURL(StoreAddress);
    }

    public void ShowAppRate()
    {
        UnityEngine.Application.OpenURL(StoreAddress);
    }

    public void ShowMoreGame()
    {
        UnityEngine.Application.OpenURL(MoreGamesAddress);
    }

    public void OpenFacebook()
    {
        Telretor.Platform.Media.OpenFacebook();
    }

    public void ShowLeaderboard()
    {
        Telretor.Platform.Services.ShowLeaderboards();
    }

    public bool HasRemoveAd()
    {
        return Storage.GetInt("ads.removed") == 1;
    }

    /// <summary>
    /// Grants remove-ads: PurchaseManager calls it for a granted purchase, and RemoveAd again when
    /// it is already owned.
    /// </summary>
    public void BuyRemoveAd()
    {
        Storage.SetInt("ads.removed", 1);
        Storage.Save();
    }
}
