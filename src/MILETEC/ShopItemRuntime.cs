/*
 * Drives one shop button through ShopManager: it shows the item as bought or for sale, marks the
 * equipped item in its category, and buys or equips the item when pressed. Awake subscribes to
 * ShopManager's open and clear-selection events and refreshes at once, and OnDestroy unsubscribes.
 * The item is keyed by its GameObject name, and its category is the name of the transform three
 * levels up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MILETEC
{
    public class ShopItemRuntime : MonoBehaviour
    {
        private void Awake()
        {
            Singleton<ShopManager>.Instance.disableSelectionImages += RemoveSelection;
            Singleton<ShopManager>.Instance.shopGetOpen += OnShopOpen;
            // The state is refreshed immediately as well as on every later shop open.
            OnShopOpen();
        }


        void Start()
        {
            Button itemButton = GetComponent<Button>();
            itemButton.onClick.AddListener(() => { Singleton<GameGUI>.Instance.UIPulse.DoPulse(itemButton.transform); });

        }

        private void OnDestroy()
        {
            Singleton<ShopManager>.Instance.disableSelectionImages -= RemoveSelection;
            Singleton<ShopManager>.Instance.shopGetOpen -= OnShopOpen;
        }


        /// <summary>
        /// Renames the GameObject, and that name is the key used for purchase and equip lookups.
        /// </summary>
        public void SetName(string v)
        {
            this.name = v;
        }

        /// <summary>
        /// The price is stored as text and parsed back with Int32.Parse in Pressed, so it must be a
        /// whole number: 150 gives "150", while 12.5 gives a string that fails to parse.
        /// </summary>
        public void SetPrice(float v)
        {
            priceInCoins.text = v.ToString();
        }

        public void SetImage(Sprite v)
        {
            previewImage.sprite = v;
        }

        void RemoveSelection()
        {
            this.selectedImage.gameObject.SetActive(false);
        }

        void OnShopOpen()
        {
            CheckPurchased();
            CheckLastEquipped();
        }

        void CheckPurchased()
        {
            // A default item counts as owned without any purchase record.
            if (this.isDefault)
            {
                priceInCoins.gameObject.SetActive(false);
                coinImage.gameObject.SetActive(false);
                previewImage.gameObject.SetActive(true);
                this.purchased = true;
                this.button.image = this.previewImage;
            }
            else if (ShopManager.CheckPurchased(this.name))
            {
                priceInCoins.gameObject.SetActive(false);
                coinImage.gameObject.SetActive(false);
                previewImage.gameObject.SetActive(true);
                this.purchased = true;
                this.button.image = this.previewImage;
            }
            else
            {
                priceInCoins.gameObject.SetActive(true);
                coinImage.gameObject.SetActive(true);
                previewImage.gameObject.SetActive(false);
                this.purchased = false;
                this.button.image = this.backImage;
            }

        }



        public void Pressed()
        {
            Singleton<SoundManager>.Instance.ClickSound.Play();
            // A purchase is attempted only when the item is not yet owned. CheckPurchased then
            // re-reads the owned state, so if no purchase was recorded, nothing below runs.
            if (!purchased)
                Singleton<ShopManager>.Instance.PurchaseItem(this.name, Int32.Parse(priceInCoins.text));
            CheckPurchased();
            if (this.purchased)
            {
                // This needs the button to sit three levels below a transform named after the
                // category.
                string category = this.transform.parent.parent.parent.name;

                // Other selection markers are cleared before this one is shown, and the choice is
                // both stored and applied.
                Singleton<ShopManager>.Instance.RemoveSelection();
                this.selectedImage.gameObject.SetActive(true);
                Singleton<ShopManager>.Instance.EquipItem(category, this.name);
                Singleton<ShopManager>.Instance.UseEquippedItem(category, this.name);

            }
        }

        void CheckLastEquipped()
        {
            string category = this.transform.parent.parent.parent.name;

            // The category name is also the PlayerPrefs key for the equipped item. When no key
            // exists yet, the default item equips itself, but UseEquippedItem is not called.
            if (!PlayerPrefs.HasKey(category))
            {
                if (isDefault)
                {
                    Singleton<ShopManager>.Instance.EquipItem(category, this.transform.name);
                    this.selectedImage.gameObject.SetActive(true);
                }
            }
            else
            {
                if (Singleton<ShopManager>.Instance.CheckItemIsEquipped(category, this.transform.name))
                {
                    Singleton<ShopManager>.Instance.UseEquippedItem(category, this.transform.name);
                    this.selectedImage.gameObject.SetActive(true);
                }
            }

        }

        [SerializeField]
        private bool isDefault;

        [SerializeField]
        private Text priceInCoins;

        [SerializeField]
        private Image previewImage;
        [SerializeField]
        private Image selectedImage;

        [SerializeField]
        private Image coinImage;

        [SerializeField]
        private Image backImage;

        [SerializeField]
        private Button button;

        private bool purchased;


    }
}
