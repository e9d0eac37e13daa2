/*
 * Shows one scroll view out of a set and highlights its matching button; scrollviews and
 * buttonImages are paired by index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MILETEC;

namespace MILETEC
{
    /// <summary>
    /// Switches the current UI-Menue context on press.
    /// The buttons' color will be adapted on switch.
    /// </summary>
    public class SwitchUIContextButton : MonoBehaviour {
        [SerializeField]
        private List<GameObject> scrollviews = new List<GameObject>();
        [SerializeField]
        private List<Image> buttonImages = new List<Image>();
        [SerializeField]
        private Color baseColor;
        [SerializeField]
        private Color selectedColor;

        public void ShowMenue(int index)
        {
            foreach(GameObject g in scrollviews)
            {
                g.SetActive(false);
            }
            foreach(Image i in buttonImages)
            {
                i.color = baseColor;
            }
            // The index must be valid in both lists, otherwise ArgumentOutOfRangeException is
            // thrown after every view has already been hidden.
            scrollviews[index].SetActive(true);
            buttonImages[index].color = selectedColor;
        }
    }
}
