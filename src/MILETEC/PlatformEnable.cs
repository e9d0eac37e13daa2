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
			// Only the android flag is checked: the object stays and this component is removed if
			// it is set, otherwise the whole object is destroyed.
			if (android) {
				Object.Destroy (this);
			} else {
				Object.Destroy (this.gameObject);
			}
		}
	}
}
