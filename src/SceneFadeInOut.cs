/*
 * Fades a full-screen image from opaque to clear when the scene starts and, after EndScene, back
 * toward opaque. FadeEndComplete reports when the image is close to fully opaque.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Image))]
public class SceneFadeInOut : MonoBehaviour
{

	public float fadeSpeed = 1.5f;
	private bool sceneStarting = true;
	private bool sceneEnding = false;
	public bool destroyAfterFadeIn = false;
	private bool fadeEndComplete = false;

	public bool FadeEndComplete {
		get {
			return fadeEndComplete;
		}
	}
	
	private Image fadeImage;
	[SerializeField]
	private Color currentColor;

	// Use this for initialization
	void Awake ()
	{
		fadeImage = GetComponent<Image> ();
		fadeImage.enabled = true;
	
		if (sceneStarting) {
			// The image starts opaque; with fadeSpeed 1.5 it reaches the 0.05 threshold after
			// about 0.63 seconds.
			currentColor.a = 1;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (sceneStarting) {
			StartScene ();
		}
	
		if (sceneEnding) {
			FadeToBlack ();
		
			// This reads the colour assigned in the previous frame, so the check runs one frame
			// behind currentColor.
			if (fadeImage.color.a >= 0.95f) {
				fadeEndComplete = true;
			}
		}
	
		fadeImage.color = currentColor;
	}

	void FadeToClear ()
	{
		currentColor.a -= fadeSpeed * Time.smoothDeltaTime;
	}

	void FadeToBlack ()
	{
		currentColor.a += fadeSpeed * Time.smoothDeltaTime;
	}

	void StartScene ()
	{
		FadeToClear ();
		if (fadeImage.color.a <= 0.05f) {
			sceneStarting = false;
		
			if (destroyAfterFadeIn) {
				Destroy (gameObject);
			}
		}
	}

	public void EndScene ()
	{
		sceneEnding = true;	
	}
}
