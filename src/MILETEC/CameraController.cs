using UnityEngine;

namespace MILETEC
{
    /// <summary>
    /// Marks the game camera, so other scripts can follow its position through the instance.
    /// </summary>
    public class CameraController : Singleton<CameraController>
    {
        void Awake()
        {
            Singleton<CameraController>.InitializeInstance();
        }
    }
}
