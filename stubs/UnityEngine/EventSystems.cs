// Stand-in for the game engine's event system (UnityEngine.EventSystems): only the current instance is kept.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
    }
}
