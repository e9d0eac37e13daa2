/*
 * Persistent on-screen Back button: it remembers the scene active when it was created and, while a
 * different scene is shown, draws a green button at the top right that reloads that scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class WP8NativePreviewBackButton : WPNFeaturePreview
{
	string initialSceneName = "scene";

	public static WP8NativePreviewBackButton Create()
	{
		GameObject obj = new GameObject("BackButton");
		return obj.AddComponent<WP8NativePreviewBackButton>();
	}

	void Awake()
	{
    	DontDestroyOnLoad(this.gameObject);
		initialSceneName = SceneManager.GetActiveScene().name;
	}

    void OnGUI() 
	{
		float width = 120;
		// With width 120 the button is 120 by 48, its left edge 144 from the right of the screen
		// and its top 24 from the top.
		float x = Screen.width - width*1.2f;
		float y = width*0.2f;

		if(SceneManager.GetActiveScene().name.Equals(initialSceneName))
			return;

		Color c = GUI.color;
		GUI.color = Color.green;
		if(GUI.Button(new Rect(x,y,width,width*0.4f),"Back"))
		{
			SceneManager.LoadScene(initialSceneName);
		}
		GUI.color = c;
    }

}
