/*
 * Syncs a volume slider and its percentage label with SoundManager's music or sound-effects
 * volume, chosen by sType, each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace MILETEC
{
    public class SetVolumeSliderValue : MonoBehaviour
    {
        [SerializeField]
        private SoundManager.AudioType sType;
        [SerializeField]
        private Text text;

        void OnEnable()
        {
            if (sType == SoundManager.AudioType.MUSIC)
            {
                GetComponent<Slider>().value = Singleton<SoundManager>.Instance.VolumeMusic;
                UpdateTextMusic();
            }
            if (sType == SoundManager.AudioType.SFX)
            {
                GetComponent<Slider>().value = Singleton<SoundManager>.Instance.VolumeSfx;
                UpdateTextSfx();
            }
        }

        public void UpdateTextMusic()
        {
            // Rounds to two decimals and then multiplies by 100, so a volume of 0.5 shows "50%".
            text.text = ((Math.Round(Singleton<SoundManager>.Instance.VolumeMusic, 2) * 100).ToString() + "%");
        }

        public void UpdateTextSfx()
        {
            text.text = ((Math.Round(Singleton<SoundManager>.Instance.VolumeSfx, 2) * 100).ToString() + "%");
        }
    }
}
