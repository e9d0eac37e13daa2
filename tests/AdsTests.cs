/*
 * Tests the ad rules: how often an interstitial appears, retrying a failed load, and turning ads
 * off through a purchase, a billing check or a restore. World supplies the scene driver
 * (StartMain, Do, Printed, Shown), and each test reads what the steps print or checks
 * UM_AdManager, the RemoveAds button and the "ADS" pref. Round ends are produced by Rounds, so
 * interstitial counts follow how many end screens were reached and how much waiting time passed
 * between them.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AdsTests : World
    {
        /// <summary>
        /// Plays rounds to their end screens and answers what was printed.
        /// </summary>
        static string Rounds(int count)
        {
            string printed = "";
            for (int i = 0; i < count; i++)
            {
                // The first round starts from the main menu's Play and later ones from the end
                // screen's Restart; the 2.5 second wait after dying is long enough for the end
                // screen to open.
                printed += Printed(Shown("Play") ? "click Play" : "click Restart", "wait 1", "tap", "die", "wait 2.5");
            }
            return printed;
        }

        [Fact]
        public void InterstitialEveryFourthEndAtMostOncePerMinute()
        {
            StartMain();
            // Counting only the waits, each round lasts 3.5 s: the fourth end shows an ad, ends
            // five to eight fall 14 s after it, and the ninth falls about 62.5 s after it, so only
            // the ninth passes the minute.
            Assert.DoesNotContain("interstitial shown", Rounds(3));
            Assert.Contains("interstitial shown", Rounds(1));
            Assert.DoesNotContain("interstitial shown", Rounds(4));
            Do("wait 45");
            Assert.Contains("interstitial shown", Rounds(1));
        }

        [Fact]
        public void FailedLoadRetriedAfterAMinute()
        {
            // Set before the scene starts, so the first interstitial load fails.
            UM_AdManager.NetworkGivesNoAd = true;
            StartMain();
            Assert.DoesNotContain("interstitial shown", Rounds(4));
            UM_AdManager.NetworkGivesNoAd = false;
            // Nothing reloads within 40 s of the network recovering, but a load does come within 5
            // s more.
            Assert.DoesNotContain("interstitial loaded", Printed("wait 40"));
            Assert.Contains("interstitial loaded", Printed("wait 5"));
            Assert.Contains("interstitial shown", Rounds(1));
        }

        [Fact]
        public void PurchaseUnpaidKeepsAdsPaidRemovesThem()
        {
            StartMain();
            // A purchase the store does not report as owned changes nothing: the banner and the
            // button stay.
            Assert.Contains("ads_remove unpaid", Printed("click RemoveAds", "wait 0.1"));
            Assert.True(UM_AdManager.BannerShown);
            Assert.True(Shown("RemoveAds"));

            UM_InAppPurchaseManager.instance.MarkOwnedForTest("ads_remove");
            Do("click RemoveAds", "wait 0.1");
            AssertAdsRemoved();
            // Reloading the scene shows that the removal outlasts the scene.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
            Do("wait 1.5");
            AssertAdsRemoved();
        }

        [Fact]
        public void BillingNotOwnedBringsAdsBack()
        {
            // The pref alone does not remove ads; the store does not own the item, so ads return
            // and the pref is reset.
            PlayerPrefs.SetString("ADS", "removed");
            StartMain();
            Assert.True(UM_AdManager.BannerShown);
            Assert.True(Shown("RemoveAds"));
            Assert.Equal("show", PlayerPrefs.GetString("ADS"));
        }

        [Fact]
        public void RestoreFollowsStore()
        {
            StartMain();
            // A restore with nothing owned leaves ads on.
            Do("click Options", "wait 1", "click RestorePurchases", "wait 0.1");
            Assert.True(UM_AdManager.BannerShown);
            Assert.Equal("show", PlayerPrefs.GetString("ADS"));

            UM_InAppPurchaseManager.instance.MarkOwnedForTest("ads_remove");
            // The removal is checked after leaving Options, once the menu has closed.
            Do("click RestorePurchases", "click OptionsBack", "wait 1");
            AssertAdsRemoved();
        }

        static void AssertAdsRemoved()
        {
            Assert.False(UM_AdManager.BannerShown);
            Assert.False(Shown("RemoveAds"));
            Assert.Equal("removed", PlayerPrefs.GetString("ADS"));
        }
    }
}
