/*
 * Asset holding one shop entry's price, preview sprite and category.
 */
using UnityEngine;

namespace MILETEC
{
    [System.Serializable]
    public class ShopItem : ScriptableObject
    {
        public float priceInCoins;

        public Sprite previewImage;

        public string category;
    }
}
