/*
 * Tests the shop's two item categories, Balls and Trails: prices, buying, selecting, equipping,
 * and persistence. Each category's equipped item is saved in PlayerPrefs under the category name,
 * and coins under CoinsOwned. AssertItem encodes the display rule: an unbought item shows its
 * price, a bought one shows a preview, and the selected marker is checked on its own. Tests that
 * need money set CoinsOwned before StartMain. The World constructor has already deleted the prefs
 * file, so that value is the only saved data.
 */
using MILETEC;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ShopTests : World
    {
        static void OpenShop()
        {
            Do("click Shop", "wait 1");
        }

        static void AssertItem(string item, bool bought, bool selected)
        {
            // Price and preview are exact opposites. Selected is independent, since a bought item
            // need not be selected.
            Assert.Equal(!bought, Shown(item + "Price"));
            Assert.Equal(bought, Shown(item + "Preview"));
            Assert.Equal(selected, Shown(item + "Selected"));
        }

        /// <summary>The first open selects and equips each category's default and shows the others' prices; the tabs switch categories.</summary>
        [Fact]
        public void FirstOpen()
        {
            StartMain();
            OpenShop();
            AssertItem("BallDefault", true, true);
            AssertItem("BallRed", false, false);
            // Prices are read as display text, so the comparison is with the string "100".
            Assert.Equal("100", TextOf("BallGoldPrice"));
            Assert.Equal("BallDefault", PlayerPrefs.GetString("Balls"));
            // Trail items are hidden while the Balls tab is open.
            Assert.False(Shown("TrailDefault"));
            Do("click TrailsTab");
            Assert.False(Shown("BallDefault"));
            AssertItem("TrailDefault", true, true);
            Assert.Equal("2", TextOf("TrailBluePrice"));
            Assert.Equal("TrailDefault", PlayerPrefs.GetString("Trails"));
            Do("click BallsTab");
            Assert.True(Shown("BallRed"));
        }

        /// <summary>A coin earned in a round buys the item costing exactly one, which is then selected, equipped and in use.</summary>
        [Fact]
        public void BuyExactPrice()
        {
            StartMain();
            // One round with one coin, then back home, gives a balance of exactly 1.
            Do("click Play", "wait 1", "tap", "coin", "die", "wait 2.5", "click GameEndHome", "wait 1");
            OpenShop();
            Do("click BallRed");
            // BallRed costs one coin, so the balance goes from 1 to 0.
            Assert.Equal(0, Singleton<GameManager>.Instance.GetCoinsOwned());
            AssertItem("BallRed", true, true);
            AssertItem("BallDefault", true, false);
            Assert.Equal("BallRed", PlayerPrefs.GetString("Balls"));
            Assert.Equal("BallRed", Singleton<ShopManager>.Instance.GetItemInUse("Balls"));
        }

        [Fact]
        public void TooDearChangesNothing()
        {
            // 99 is one short of BallGold's price of 100.
            PlayerPrefs.SetFloat("CoinsOwned", 99);
            StartMain();
            OpenShop();
            Do("click BallGold");
            Assert.Equal(99, Singleton<GameManager>.Instance.GetCoinsOwned());
            AssertItem("BallGold", false, false);
            AssertItem("BallDefault", true, true);
            Assert.Equal("BallDefault", PlayerPrefs.GetString("Balls"));
        }

        /// <summary>Purchases and each category's equipped item outlast closing the shop and a new run.</summary>
        [Fact]
        public void KeptPerCategory()
        {
            // Three coins buy exactly BallRed (1) and TrailBlue (2).
            PlayerPrefs.SetFloat("CoinsOwned", 3);
            StartMain();
            OpenShop();
            Do("click BallRed", "click TrailsTab", "click TrailBlue", "click ShopBack", "wait 1");
            Assert.Equal("BallRed", PlayerPrefs.GetString("Balls"));
            Assert.Equal("TrailBlue", PlayerPrefs.GetString("Trails"));
            OpenShop();
            AssertItem("TrailBlue", true, true);
            // Equipping a trail leaves the ball choice untouched, and each category keeps its own
            // selection.
            AssertItem("TrailDefault", true, false);
            Do("click BallsTab");
            AssertItem("BallRed", true, true);
            AssertItem("BallDefault", true, false);
            // Restart keeps the prefs file, so both choices must load back in the new run.
            Restart();
            StartMain();
            OpenShop();
            AssertItem("BallRed", true, true);
            AssertItem("BallDefault", true, false);
            Do("click TrailsTab");
            AssertItem("TrailBlue", true, true);
            AssertItem("TrailDefault", true, false);
        }
    }
}
