/*
 * Floating score popup that pops in, overshoots and settles in scale while flying toward GameGUI's
 * score target. At the target it adds its value to GameManager's score and destroys itself. It is
 * also removed once the game is over or the main menu shows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MILETEC
{
	public class ScoreObject : MonoBehaviour
	{
		private float size;
		private bool overScale;
		private bool scaleBack;
		private float maxSize = 1.0f;
		
		[SerializeField]
		private Text text;
		
		public float value;
		
		[SerializeField]
		private float speed = 1.0f;

		[SerializeField]
		private float scaleSpeed = 1.0f;

		// Use this for initialization
		void Start ()
		{
			transform.localScale = Vector3.zero;
			this.scaleBack = false;
			this.overScale = false;
			SetValue (this.value);
		}

		private void SetValue (float v)
		{
			this.value = v;
			text.text = value.ToString ();
		}

		// Update is called once per frame
		void Update ()
		{
			if (Singleton<GameManager>.Instance.CurrentGameState == GameManager.GameState.GAME_OVER || Singleton<GameGUI>.Instance.UIMenueState == GameGUI.MenueState.MAIN) {
				// Destroy takes effect at the end of the frame, so the rest of this Update still
				// runs.
				Destroy (this.gameObject);
			}
		
			Vector3 target = Singleton<GameGUI>.Instance.scoreTarget.position;
		
			// Scale trace: size grows to 1 and maxSize becomes 1.5; at 1.5 scaleBack is set and
			// maxSize returns to 1; size then shrinks and is clamped at 1.
			if (!scaleBack) {
				if (!overScale) {
					if (size < maxSize) {
						size += Singleton<GameManager>.Instance.SmoothDeltaTime * scaleSpeed;
					}
				
					if (size >= maxSize) {
						overScale = true;
						size = maxSize;
						maxSize += 0.5f;
					}
				} else {
					if (size < maxSize) {
						size += Singleton<GameManager>.Instance.SmoothDeltaTime * scaleSpeed;
					}
				
					if (size >= maxSize) {
						scaleBack = true;
						size = maxSize;
						maxSize -= 0.5f;
					}
				}
			}
		
			if (scaleBack) {
				if (size > maxSize) {
					size -= Singleton<GameManager>.Instance.SmoothDeltaTime * scaleSpeed;
				}
			
				if (size <= maxSize) {
					size = maxSize;
				}
			}
		
			this.transform.localScale = new Vector3 (size, size, size);
		
			// The direction is normalized, then stretched on each axis by the canvas scale factor,
			// so a factor of (2, 2) covers twice the distance per second.
			Vector3 towards = (target - this.transform.position).normalized;
			towards.x *= Singleton<GameGUI>.Instance.CanvasScaleFactor.x;
			towards.y *= Singleton<GameGUI>.Instance.CanvasScaleFactor.y;
			this.transform.position += towards * Singleton<GameManager>.Instance.SmoothDeltaTime * speed;
		
			if (Vector3.Distance (this.transform.position, Singleton<GameGUI>.Instance.scoreTarget.position) < 25.0f) {
				Singleton<GameManager>.Instance.AddScore (this.value);
				Destroy (this.gameObject);
			}
		}
	}
}
