// Stand-in for the game engine's UI components (UnityEngine.UI): Image, Text, Button, Slider, Scrollbar and CanvasScaler, kept as state with no layout or drawing.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();

        public Image image { get; set; }
    }

    public class Slider : MonoBehaviour
    {
        private float current;

        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();

        /// <summary>
        /// Setting a different value fires onValueChanged with it.
        /// </summary>
        public float value
        {
            get { return current; }
            set
            {
                if (current == value)
                {
                    return;
                }
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Scrollbar : MonoBehaviour
    {
        public float value { get; set; }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }
}
