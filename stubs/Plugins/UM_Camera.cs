// Stand-in for the device gallery plug-in: the gallery is a list of images in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UM_Camera : MonoBehaviour
{
    private readonly List<Texture2D> gallery = new List<Texture2D>();

    public static UM_Camera Instance
    {
        get { return UM_PlugInObject.Get<UM_Camera>(); }
    }

    /// <summary>
    /// Answers in a later frame with the newest image of the gallery, or a failure when it is
    /// empty.
    /// </summary>
    public void GetImageFromGallery(Action<UM_ImagePickResult> onPicked)
    {
        UM_PlugInObject.AnswerLater(() =>
        {
            UM_ImagePickResult result = new UM_ImagePickResult(gallery.Count > 0 ? gallery[gallery.Count - 1] : null);
            Debug.Log(result.IsSucceeded ? "Gallery: image picked" : "Gallery: no image to pick");
            onPicked(result);
        });
    }

    public void SaveScreenshotToGallery()
    {
        gallery.Add(new Texture2D(Screen.width, Screen.height));
        Debug.Log("Gallery: screenshot saved");
    }
}

public class UM_ImagePickResult
{
    public readonly Texture2D image;

    public UM_ImagePickResult(Texture2D picked)
    {
        image = picked;
    }

    public bool IsSucceeded
    {
        get { return image != null; }
    }
}
