/*
 * Makes this object's EventSystem the current one, then removes this component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MILETEC
{
	public class SetEventSystemOnAwake : MonoBehaviour
	{
		void Awake ()
		{
			EventSystem.current = GetComponent<EventSystem> ();
			Destroy (this);
		}
	}
}
