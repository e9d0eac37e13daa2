using UnityEngine;

namespace MILETEC
{
    /// <summary>
    /// Reads the player's touches for the game, so gameplay asks one place whether the screen was
    /// touched.
    /// </summary>
    public class InputManager : Singleton<InputManager>
    {
        void Awake()
        {
            Singleton<InputManager>.InitializeInstance();
        }

        /// <summary>
        /// True only in the frame in which the screen is touched.
        /// </summary>
        public bool GetTouchDown()
        {
            return Input.GetMouseButtonDown(0);
        }
    }
}
