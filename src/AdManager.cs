/*
 * Shows Unity Ads interstitial and rewarded videos and counts how many play in a session. Start
 * waits 0.1 s of real time, then a coroutine fetches the ad server page and sets adConnectionOk
 * from whether any text came back. Rewarded videos report back through HandleShowResult, which
 * fires callbackRewardedAd and counts the view only on a finished result. RewardedAdIsReady
 * compares that count with rewardedAdMassimiInUnaSessione to show or hide every button in
 * pulsantiRewardedAd.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.Networking;

public class AdManager : Singleton<AdManager>
{
    public bool adConnectionOk;

    public int accensioniPrimaDiMostrareAds = 3;
    public int adMassimiInUnaSessione = 5;
    public int ogniNumeroPartiteMostraAd = 4;
    [Header("Setting")]
    public int rewardedAdMassimiInUnaSessione;
    public GameObject[] pulsantiRewardedAd;
    public UnityEvent callbackRewardedAd;
    [HideInInspector]
    public int adMostrati;
    private int rewardedAdGuardati;
    // Start is called before the first frame update

    IEnumerator Start()
    {
        yield return new WaitForSecondsRealtime(.1f);
        ConnessoUnityAds();
    }

    public void MostraAd()
    {
        if (Advertisement.IsReady())
        {
            // Counted only when the default placement is ready, so a call with nothing loaded
            // leaves the count unchanged.
            adMostrati++;
            Advertisement.Show();
        }
    }
    public void MostraRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // Without this callback the outcome never reaches HandleShowResult, so the view would
            // be neither rewarded nor counted.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                callbackRewardedAd.Invoke();
                rewardedAdGuardati++;
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }

    public void RewardedAdIsReady()
    {
        // Example: with the cap at 2 and two finished views, the buttons stay hidden even when a
        // video is loaded.
        if (Advertisement.IsReady("rewardedVideo") && rewardedAdGuardati < rewardedAdMassimiInUnaSessione)
        {
            SetActivePulsantiRewardedAd(true);
        }
        else
        {
            SetActivePulsantiRewardedAd(false);
        }
    }

    private void SetActivePulsantiRewardedAd(bool val)
    {
        for (int i = 0; i < pulsantiRewardedAd.Length; i++)
        {
            pulsantiRewardedAd[i].SetActive(val);
        }
    }

    public void ConnessoUnityAds()
    {
        StartCoroutine(TestAdConnectionCoroutine());
    }

    IEnumerator TestAdConnectionCoroutine()
    {
        WWW www = new WWW("https://adserver.unityads.unity3d.com/");
        yield return www;
        // An empty or failed response leaves text empty, which marks the connection as down.
        if (string.IsNullOrEmpty(www.text))
        {
            adConnectionOk = false;
        }
        else
        {
            adConnectionOk = true;
        }
    }

}
