// Stand-in for the ads plug-in: there is no ad network; banners and interstitials are only kept
// as state and printed.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UM_AdManager
{
    /// <summary>
    /// Set by a test to make the network give no ad: loads then fail.
    /// </summary>
    public static bool NetworkGivesNoAd;

    public static event Action OnInterstitialLoaded
    {
        add { State.loaded += value; }
        remove { State.loaded -= value; }
    }

    public static event Action OnInterstitialLoadFail
    {
        add { State.loadFailed += value; }
        remove { State.loadFailed -= value; }
    }

    public static event Action OnInterstitialClosed
    {
        add { State.closed += value; }
        remove { State.closed -= value; }
    }

    public static bool IsInited
    {
        get { return State.inited; }
    }

    public static bool BannerShown
    {
        get { return State.shownBanners.Count > 0; }
    }

    public static void Init()
    {
        State.inited = true;
        Debug.Log("Ads: initialized");
    }

    public static int CreateAdBanner(TextAnchor anchor)
    {
        AdState state = State;
        int id = ++state.lastBannerId;
        state.banners.Add(id);
        state.shownBanners.Add(id);
        Debug.Log("Ads: banner " + id + " created and shown");
        return id;
    }

    public static void ShowBanner(int id)
    {
        if (State.banners.Contains(id))
        {
            State.shownBanners.Add(id);
            Debug.Log("Ads: banner " + id + " shown");
        }
    }

    public static void HideBanner(int id)
    {
        if (State.banners.Contains(id))
        {
            State.shownBanners.Remove(id);
            Debug.Log("Ads: banner " + id + " hidden");
        }
    }

    public static void DestroyBanner(int id)
    {
        if (State.banners.Remove(id))
        {
            State.shownBanners.Remove(id);
            Debug.Log("Ads: banner " + id + " destroyed");
        }
    }

    public static void LoadInterstitialAd()
    {
        AdState state = State;
        UM_PlugInObject.AnswerLater(() =>
        {
            if (NetworkGivesNoAd)
            {
                Debug.Log("Ads: interstitial failed to load");
                state.loadFailed?.Invoke();
            }
            else
            {
                state.interstitialLoaded = true;
                Debug.Log("Ads: interstitial loaded");
                state.loaded?.Invoke();
            }
        });
    }

    public static void ShowInterstitialAd()
    {
        AdState state = State;
        if (state.interstitialLoaded)
        {
            state.interstitialLoaded = false;
            Debug.Log("Ads: interstitial shown");
            UM_PlugInObject.AnswerLater(() =>
            {
                Debug.Log("Ads: interstitial closed");
                state.closed?.Invoke();
            });
        }
    }

    private static AdState State
    {
        get { return UM_PlugInObject.Get<AdState>(); }
    }

    private class AdState : MonoBehaviour
    {
        public Action loaded, loadFailed, closed;
        public bool inited, interstitialLoaded;
        public int lastBannerId;
        public readonly HashSet<int> banners = new HashSet<int>();
        public readonly HashSet<int> shownBanners = new HashSet<int>();
    }
}
