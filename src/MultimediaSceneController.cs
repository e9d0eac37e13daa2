/*
 * Demo controller that shows a texture on a UI Image at start, lets the user replace it with an
 * image picked from the gallery, and saves a screenshot to the gallery through UM_Camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultimediaSceneController : MonoBehaviour {
    public Image SampleImage;

    public Texture2D SampleTexture;

    // Use this for initialization
    void Start () {
        SampleImage.sprite = Sprite.Create(SampleTexture, new Rect(0f, 0f, SampleTexture.width, SampleTexture.height), new Vector2(0.5f, 0.5f));
    }

    public void PickImage()
    {
        UM_Camera.Instance.GetImageFromGallery(result => {
            if (result.IsSucceeded)
                SampleImage.sprite = Sprite.Create(result.image, new Rect(0f, 0f, result.image.width, result.image.height), new Vector2(0.5f, 0.5f));
        });
    }

    public void SaveScreenshot()
    {
        UM_Camera.Instance.SaveScreenshotToGallery();
    }
}
