/*
 * Manages banner and interstitial ads through UM_AdManager, with a PlayerPrefs "ADS" flag
 * recording whether ad removal was bought. Awake creates and shows a banner and preloads an
 * interstitial. Start subscribes to the interstitial events and then, via CheckAdsRemoved, hides
 * everything when the flag reads "removed". The public show methods first check the static showAds
 * flag and tear the ads down instead when it is false. Interstitials are limited twice: a counter
 * lets through only every fourth request, and a coroutine blocks new ones for a minute after each
 * is shown.
 */
namespace MILETEC
{
    using UnityEngine;
    using System.Collections;

    public class AdManager : Singleton<AdManager>
    {
        /// <summary>
        /// Number of requests skipped before an interstitial may show. Starting at 3, requests one
        /// to three count it down to 0, only the fourth can show an ad, and a shown ad resets it to
        /// 3.
        /// </summary>
        private const int INTERSTITIAL_COUNT = 3;

        [SerializeField]
        private string WPBannerAppID;
        [SerializeField]
        private string WPInterstitialAppID;

        [SerializeField]
        private string WPBannerID;
        [SerializeField]
        private string WPInterstitialID;
        private bool interstitialReady;
        private bool canShowAd;
        private int bannerID;
        /// <summary>
        /// Static, so the value is shared by every AdManager and kept across scene loads; InitAds
        /// sets it back to true and CheckAdsRemoved or HideAllAds clears it.
        /// </summary>
        private static bool showAds = true;

        [SerializeField]
        private GameObject AdsButton;

        private int interstitialCount = INTERSTITIAL_COUNT;

        void Awake()
        {
            InitAds();
            Singleton<AdManager>.InitializeInstance();
            canShowAd = true;
        }

        //Max 1 ad in a minute
        IEnumerator MaxAdPerMinute()
        {
            // ShowInterstitialAd starts this by name, and while it waits canShowAd stays false, so
            // requests in those sixty seconds are dropped, not queued.
            canShowAd = false;
            yield return new WaitForSeconds(60);
            canShowAd = true;
        }

        void Start()
        {
            UM_AdManager.OnInterstitialLoaded += HandleOnInterstitialLoaded;
            UM_AdManager.OnInterstitialLoadFail += HandleOnInterstitialLoadFail;
            UM_AdManager.OnInterstitialClosed += HandleOnInterstitialClosed;
            ShowBannerAds(!CheckAdsRemoved());
        }

        private void HandleOnInterstitialLoaded()
        {
            interstitialReady = true;
        }

        private void HandleOnInterstitialClosed()
        {
            interstitialReady = false;
            UM_AdManager.LoadInterstitialAd();
        }

        private void HandleOnInterstitialLoadFail()
        {
            interstitialReady = false;
            // Stopping the named coroutine first keeps a single retry timer running when several
            // load failures arrive close together.
            StopCoroutine("InterstitialReloadOnFail");
            StartCoroutine("InterstitialReloadOnFail");
        }

        IEnumerator InterstitialReloadOnFail()
        {
            yield return new WaitForSeconds(60);
            if(showAds)
            {
                // The retry replaces the banner as well as reloading the interstitial, and does
                // neither if ads were removed during the wait.
                CreateNewBanner();
                UM_AdManager.LoadInterstitialAd();
            }
        }

        private void HideRemoveAdsButton()
        {
            AdsButton.SetActive(false);
        }

        public void RegisterRemovedAdsPurchase()
        {
            PlayerPrefs.SetString("ADS", "removed");
            PlayerPrefs.Save();
            HideAllAds();
        }

        public void UnRegisterRemovedAdsPurchase()
        {
            PlayerPrefs.SetString("ADS", "show");
            PlayerPrefs.Save();
            AdsButton.SetActive(true);
            showAds = true;
            CreateNewBanner();
            UM_AdManager.LoadInterstitialAd();
        }

        public void HideAllAds()
        {
            showAds = false;
            // Hides before destroying the banner; bannerID keeps the old id afterwards.
            UM_AdManager.HideBanner(bannerID);
            UM_AdManager.DestroyBanner(bannerID);
            HideRemoveAdsButton();
        }

        private bool CheckAdsRemoved()
        {
            // Any other value, including a missing key, leaves ads enabled.
            if (PlayerPrefs.HasKey("ADS") && PlayerPrefs.GetString("ADS") == "removed")
            {
                showAds = false;
                HideAllAds();
                return true;
            }
            return false;
        }

        public void ShowInterstitialAd()
        {
            if (showAds)
            {
                if (interstitialCount <= 0)
                {
                    // When the counter has run out but the ad is not loaded or the minute has not
                    // passed, the counter stays at 0, so the very next request tries again.
                    if(canShowAd&&interstitialReady)
                    {
                        interstitialCount = INTERSTITIAL_COUNT;
                        UM_AdManager.ShowInterstitialAd();
                        StartCoroutine("MaxAdPerMinute");
                    }
                }
                else
                {
                    interstitialCount--;
                    if (interstitialCount < -1)
                    {
                        interstitialCount = -1;
                    }
                }
            }
            else
            {
                HideAllAds();
            }
        }

        public void ShowBannerAds(bool b)
        {
            if (showAds)
            {
                if (b)
                {
                    UM_AdManager.ShowBanner(bannerID);
                }
                else
                {
                    UM_AdManager.HideBanner(bannerID);
                }
            }
            else
            {
                HideAllAds();
            }
        }

        private void CreateNewBanner()
        {
            UM_AdManager.DestroyBanner(bannerID);
            // The current id is destroyed first, so bannerID only ever refers to the banner just
            // created.
            bannerID = UM_AdManager.CreateAdBanner(TextAnchor.LowerCenter);
        }

        private void InitAds()
        {
            showAds = true;
            if (!UM_AdManager.IsInited)
            {
                UM_AdManager.Init();
            }

            // This runs from Awake, before Start reads the removal flag, so a banner is created
            // and shown even when removal was bought and is then hidden in Start.
            CreateNewBanner();
            ShowBannerAds(true);
            UM_AdManager.LoadInterstitialAd();
        }
    }
}
