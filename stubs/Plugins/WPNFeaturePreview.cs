// Stand-in for the feature-preview plug-in's base script: the preview scenes' scripts derive from it.
using UnityEngine;

public class WPNFeaturePreview : MonoBehaviour
{
}
