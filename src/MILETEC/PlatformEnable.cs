using UnityEngine;

namespace MILETEC
{
	public class PlatformEnable : MonoBehaviour
	{
		[SerializeField]
		private bool android = true;
		
		[SerializeField]
		private bool iOS = true;
		
		[SerializeField]
		private bool wp = true;
		
		// Use this for initialization
		void Awake ()
		{
			// The flag of the platform built for is checked: the object stays and this component is
			// removed if it is set, otherwise the whole object is destroyed.
#if UNITY_IOS
			bool enabledOnPlatform = iOS;
#elif UNITY_WP8
			bool enabledOnPlatform = wp;
#else
			bool enabledOnPlatform = android;
#endif
			if (enabledOnPlatform) {
				Object.Destroy (this);
			} else {
				Object.Destroy (this.gameObject);
			}
		}
	}
}
