/*
 * Holds the game's audio state: a click sound, a global mute, music and effects volumes saved in
 * PlayerPrefs, and a crossfade between menu and background music. Awake loads the saved settings,
 * or writes defaults of 0.5 and sound on, then starts menu music. Start syncs the sound button and
 * applies the mute. StartMenueMusic and StartBackgroundMusic only choose which track should be
 * audible, and Update fades each track toward that target every frame. The SetAllVolumes methods
 * fire delegates that other code can subscribe to.
 */
using System;
using UnityEngine;

namespace MILETEC
{
    public class SoundManager : Singleton<SoundManager>
    {
        public AudioSource ClickSound
        {
            get
            {
                return this.clickSound;
            }
        }

        public void PlayClickSound()
        {
            this.clickSound.Play();
        }

        public bool SoundActive
        {
            get
            {
                return this.soundActive;
            }
        }

        public float VolumeSfx
        {
            get
            {
                return this.volumeSfx;
            }
            set
            {
                // Saved immediately so the setting survives restarts.
                PlayerPrefs.SetFloat("VolumeSFX", value);
                PlayerPrefs.Save();
                this.volumeSfx = value;
            }
        }

        public float VolumeMusic
        {
            get
            {
                return this.volumeMusic;
            }
            set
            {
                // Also the fade-in ceiling that Update uses for both music tracks.
                PlayerPrefs.SetFloat("VolumeMusic", value);
                PlayerPrefs.Save();
                this.volumeMusic = value;
            }
        }

        public enum AudioType
        {
            MUSIC,
            SFX,
        }

        internal void StartBackgroundMusic()
        {
            // The flags pick the audible track. Play is called only if the track is stopped, so a
            // running track is not restarted, and Update handles the fade.
            playMenueMusic = false;
            playBackgroundMusic = true;
            if (!backgroundMusic.isPlaying)
                backgroundMusic.Play();
        }

        internal void StartMenueMusic()
        {
            playMenueMusic = true;
            playBackgroundMusic = false;
            if (!menueMusic.isPlaying)
                menueMusic.Play();
        }

        private void Update()
        {
            // Fades move 0.25 volume units per second of smoothed frame time, so going from 0 to a
            // target of 0.5 takes about two seconds. Overshoot is clamped to the target, and a
            // fading-out track is stopped once it reaches 0.
            if (this.playBackgroundMusic)
            {
                if (this.backgroundMusic.volume < this.volumeMusic)
                {
                    this.backgroundMusic.volume += Time.smoothDeltaTime * 0.25f;
                    if (this.backgroundMusic.volume >= this.VolumeMusic)
                    {
                        this.backgroundMusic.volume = this.volumeMusic;
                    }
                }
            }
            else if (this.backgroundMusic.volume > 0f)
            {
                this.backgroundMusic.volume -= Time.smoothDeltaTime * 0.25f;
                if (this.backgroundMusic.volume <= 0f)
                {
                    this.backgroundMusic.volume = 0f;
                    this.backgroundMusic.Stop();
                }
            }

            if (this.playMenueMusic)
            {
                if (this.menueMusic.volume < this.volumeMusic)
                {
                    this.menueMusic.volume += Time.smoothDeltaTime * 0.25f;
                    if (this.menueMusic.volume >= this.VolumeMusic)
                    {
                        this.menueMusic.volume = this.volumeMusic;
                    }
                }
            }
            else if (this.menueMusic.volume > 0f)
            {
                this.menueMusic.volume -= Time.smoothDeltaTime * 0.25f;
                if (this.menueMusic.volume <= 0f)
                {
                    this.menueMusic.volume = 0f;
                    this.menueMusic.Stop();
                }
            }
        }

        private void Awake()
        {

            Singleton<SoundManager>.InitializeInstance();
            // Empty delegates let SetAllVolumes calls run without a null delegate even when
            // nothing has subscribed.
            setSoundVolumeMusic = delegate
            {
            };
            setSoundVolumeSfx = delegate
            {
            };
            this.InitVolume();
            // Menu music starts playing at the AudioSource's current volume and Update fades it
            // up.
            StartMenueMusic();
        }

        private void Start()
        {

            // This runs in Start, so Awake has already loaded soundActive.
            Singleton<GameGUI>.Instance.UpdateSoundButton();
            // true becomes 1 and false becomes 0, so the mute silences every source through the
            // listener.
            AudioListener.volume = Convert.ToInt32(this.soundActive);
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// Toggles, saves and applies the mute in one step.
        /// </summary>
        public void SetSoundOnOff()
        {
            this.soundActive = (!this.soundActive);
            PlayerPrefs.SetInt("SoundActive", Convert.ToInt32(this.soundActive));
            PlayerPrefs.Save();
            AudioListener.volume = Convert.ToInt32(this.soundActive);
        }

        public void SetSoundOnOff(bool b)
        {
            this.soundActive = b;
            PlayerPrefs.SetInt("SoundActive", Convert.ToInt32(this.soundActive));
            PlayerPrefs.Save();
            AudioListener.volume = Convert.ToInt32(this.soundActive);
        }

        private void InitVolume()
        {
            // When a key is missing, the default is written and the field keeps its initial 0.5.
            // The stored value is read only when the key exists.
            if (!PlayerPrefs.HasKey("VolumeMusic"))
            {
                PlayerPrefs.SetFloat("VolumeMusic", 0.5f);
                PlayerPrefs.Save();
            }
            else
            {
                this.volumeMusic = PlayerPrefs.GetFloat("VolumeMusic");
            }
            if (!PlayerPrefs.HasKey("VolumeSFX"))
            {
                PlayerPrefs.SetFloat("VolumeSFX", 0.5f);
                PlayerPrefs.Save();
            }
            else
            {
                this.volumeSfx = PlayerPrefs.GetFloat("VolumeSFX");
            }
            if (!PlayerPrefs.HasKey("SoundActive"))
            {
                PlayerPrefs.SetInt("SoundActive", 1);
                this.soundActive = true;
                PlayerPrefs.Save();
            }
            else
            {
                // Stored as 1 or 0, because PlayerPrefs has no bool type.
                this.soundActive = Convert.ToBoolean(PlayerPrefs.GetInt("SoundActive"));
            }
        }

        public void SetAllVolumesSFX()
        {
            this.setSoundVolumeSfx();
        }

        public void SetAllVolumesMusic()
        {
            this.setSoundVolumeMusic();
        }

        [SerializeField]
        private AudioSource backgroundMusic;

        [SerializeField]
        private AudioSource menueMusic;

        [SerializeField]
        private AudioSource clickSound;

        /// <summary>
        /// Menu music is the starting target, and background music starts off.
        /// </summary>
        private bool playMenueMusic = true, playBackgroundMusic;

        public delegate void SetSoundVolume();

        public SetSoundVolume setSoundVolumeMusic;

        public SetSoundVolume setSoundVolumeSfx;

        private float volumeMusic = 0.5f;

        private float volumeSfx = 0.5f;

        private bool soundActive = true;
    }
}
