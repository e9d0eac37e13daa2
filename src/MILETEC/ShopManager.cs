using System.Collections.Generic;
using UnityEngine;

namespace MILETEC
{
    /// <summary>
    /// Buys shop items with the coins owned and keeps the purchased items and each category's
    /// equipped item in PlayerPrefs.
    /// </summary>
    public class ShopManager : Singleton<ShopManager>
    {
        public delegate void ShopHandle();
        /// <summary>
        /// Both handlers start as empty delegates in Awake; the shop items add themselves to them.
        /// </summary>
        public ShopHandle disableSelectionImages;
        public ShopHandle shopGetOpen;

        /// <summary>
        /// The item in use for each category, for the play code to read.
        /// </summary>
        private Dictionary<string, string> itemsInUse = new Dictionary<string, string>();

        void Awake()
        {
            Singleton<ShopManager>.InitializeInstance();
            disableSelectionImages = delegate { };
            shopGetOpen = delegate { };
        }

        public static bool CheckPurchased(string itemName)
        {
            return PlayerPrefs.HasKey("Purchased" + itemName);
        }

        public void PurchaseItem(string itemName, float price)
        {
            float coinsOwned = Singleton<GameManager>.Instance.GetCoinsOwned();
            // Too few coins leave the coins and the item as they are.
            if (coinsOwned >= price)
            {
                PlayerPrefs.SetFloat("CoinsOwned", coinsOwned - price);
                PlayerPrefs.SetInt("Purchased" + itemName, 1);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// The category's name is the key of its equipped item.
        /// </summary>
        public void EquipItem(string category, string itemName)
        {
            PlayerPrefs.SetString(category, itemName);
            PlayerPrefs.Save();
        }

        public bool CheckItemIsEquipped(string category, string itemName)
        {
            return PlayerPrefs.GetString(category) == itemName;
        }

        public void UseEquippedItem(string category, string itemName)
        {
            itemsInUse[category] = itemName;
        }

        public string GetItemInUse(string category)
        {
            string itemName;
            itemsInUse.TryGetValue(category, out itemName);
            return itemName;
        }

        public void RemoveSelection()
        {
            disableSelectionImages();
        }

        public void OnShopOpen()
        {
            shopGetOpen();
        }
    }
}
