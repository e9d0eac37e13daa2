// Stand-in for the game engine's graphics and sound objects: Sprite, Texture2D, Mesh, SpriteRenderer, ParticleSystem, AudioSource, AudioListener and Camera (nothing is drawn or played).
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }

        public int height { get; }
    }

    public class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Mesh : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }

        /// <summary>
        /// The sprite's size in world units, at 100 pixels to the unit.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Bounds result = new Bounds();
                if (sprite != null)
                {
                    result.size = new Vector3(sprite.rect.width / 100f, sprite.rect.height / 100f, 0f);
                }
                return result;
            }
        }
    }

    public class ParticleSystem : Component
    {
        private bool playing = true;

        public bool isPlaying
        {
            get { return playing; }
        }

        /// <summary>
        /// Stops this system and, when withChildren is true, every system on its children.
        /// </summary>
        public void Stop(bool withChildren)
        {
            playing = false;
            if (withChildren)
            {
                StopChildren(transform);
            }
        }

        private static void StopChildren(Transform parent)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                foreach (Component component in child.gameObject.components)
                {
                    if (component is ParticleSystem system)
                    {
                        system.playing = false;
                    }
                }
                StopChildren(child);
            }
        }
    }

    public class AudioSource : Behaviour
    {
        private bool playing;

        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class AudioListener : Behaviour
    {
        /// <summary>
        /// The global volume, 1 by default.
        /// </summary>
        public static float volume { get; set; } = 1f;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first enabled camera, in creation order, whose object is active.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Component component in World.components)
                {
                    if (component is Camera camera && !camera.removed && camera.enabled && camera.gameObject.activeInHierarchy)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Orthographic: the screen centre plus the offset from the camera, 100 pixels to the
        /// world unit.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 camera = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - camera.x) * 100f, Screen.height / 2f + (position.y - camera.y) * 100f, 0f);
        }
    }
}
