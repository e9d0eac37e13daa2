/*
 * Base for GUI elements that fade open or closed. Open activates the object and sets the
 * direction; Close only sets the direction and leaves the object active.
 */
using UnityEngine;

namespace MILETEC
{
	public abstract class OpenCloseGUIElement : MonoBehaviour
	{
		public enum ElementFade
		{
			OPEN,
			CLOSE,
		}

		protected static float scaleSpeed = 3.33f;
		protected ElementFade elementFade;
		protected float fadeFactor;

		public void Open ()
		{
			this.gameObject.SetActive (true);
			this.elementFade = ElementFade.OPEN;
		}

		public void Close ()
		{
			this.elementFade = ElementFade.CLOSE;
		}
	}
}
