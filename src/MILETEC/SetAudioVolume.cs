/*
 * Keeps the AudioSource on this object at SoundManager's SFX or music volume. Start applies the
 * current value and subscribes SetVolume to the matching change callback; OnDestroy unsubscribes
 * it.
 */
using UnityEngine;

namespace MILETEC
{
	public class SetAudioVolume : MonoBehaviour
	{
		private AudioSource audioSource;
		
		[SerializeField]
		private SoundManager.AudioType audioType = SoundManager.AudioType.SFX;

		// Use this for initialization
		void Start ()
		{
			audioSource = GetComponent<AudioSource> ();

			// Any other audioType leaves the volume untouched and subscribes nothing.
			if (audioType == SoundManager.AudioType.SFX) {
				Singleton<SoundManager>.Instance.setSoundVolumeSfx += this.SetVolume;
			
				audioSource.volume = Singleton<SoundManager>.Instance.VolumeSfx;
			} else if (audioType == SoundManager.AudioType.MUSIC) {
				Singleton<SoundManager>.Instance.setSoundVolumeMusic += this.SetVolume;
			
				audioSource.volume = Singleton<SoundManager>.Instance.VolumeMusic;
			}
		}
	
		public void SetVolume ()
		{
			if (audioType == SoundManager.AudioType.SFX) {
				audioSource.volume = Singleton<SoundManager>.Instance.VolumeSfx;
			} else if (audioType == SoundManager.AudioType.MUSIC) {
				audioSource.volume = Singleton<SoundManager>.Instance.VolumeMusic;
			}
		}
		
		void OnDestroy ()
		{
			if (audioType == SoundManager.AudioType.SFX) {
				Singleton<SoundManager>.Instance.setSoundVolumeSfx -= this.SetVolume;
			} else if (audioType == SoundManager.AudioType.MUSIC) {
				Singleton<SoundManager>.Instance.setSoundVolumeMusic -= this.SetVolume;
			}
		}
	}
}
