namespace MILETEC
{
    using UnityEngine;

    /// <summary>
    /// Singleton wrapper pattern class.
    /// </summary>
    /// <typeparam name="T">The manager's derived type.</typeparam>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// Stays null until a derived class calls InitializeInstance, so Instance is null before
        /// that derived Awake runs.
        /// </summary>
        private static T instance;

        /// <summary>
        /// Gets the current instance of the derived (non-abstract) class.
        /// </summary>
        public static T Instance
        {
            get
            {
                return Singleton<T>.instance;
            }
        }

        /// <summary>
        /// Setup instance for the current derived class.
        /// </summary>
        protected static void InitializeInstance()
        {
            // FindObjectOfType returns the first active match, so with two objects of T in the
            // scene only one becomes the instance.
            Singleton<T>.instance = (T)FindObjectOfType(typeof(T));
        }
    }
}
