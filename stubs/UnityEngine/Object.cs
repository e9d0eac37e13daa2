// Stand-in for the game engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, ScriptableObject and the serialization attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which overloads == and the bool conversion so that a destroyed object compares
    /// equal to null, this stub keeps plain reference equality, so a destroyed object is still
    /// non-null here and only its removed flag marks it.
    /// </summary>
    public class Object
    {
        internal string objectName = "";

        /// <summary>
        /// Set once the world has dropped this object (after its destruction).
        /// </summary>
        internal bool removed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// Destroys a GameObject (with its children) or a component at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            World.Destroy(obj);
        }

        /// <summary>
        /// Copies a GameObject (or a component's GameObject) as a root object at the given place.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return World.Instantiate(original, position, rotation);
        }

        public static Object FindObjectOfType(Type type)
        {
            return World.FindObjectOfType(type);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            World.DontDestroyOnLoad(target);
        }
    }

    public sealed class GameObject : Object
    {
        internal bool active = true;
        internal bool keptOnLoad;
        internal readonly List<Component> components = new List<Component>();
        private readonly Transform ownTransform;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            objectName = name;
            World.objects.Add(this);
            ownTransform = new Transform();
            World.AttachComponent(this, ownTransform);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (removed || !active)
                {
                    return false;
                }
                Transform parent = ownTransform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            World.ActivationChanged(this, was);
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)World.AddComponent(this, typeof(T));
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        /// <summary>
        /// A component's name is its GameObject's name.
        /// </summary>
        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool awake;
        internal bool started;

        /// <summary>
        /// True between an OnEnable and the matching OnDisable.
        /// </summary>
        internal bool live;

        /// <summary>
        /// Made during a scene build: it wakes when the build has returned.
        /// </summary>
        internal bool waitsForSceneBuild;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                World.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Starts the IEnumerator method of that name and runs it to its first yield.
        /// </summary>
        public void StartCoroutine(string methodName)
        {
            // Unity's StartCoroutine returns a Coroutine that can be yielded or passed to
            // StopCoroutine; this one returns nothing.
            World.StartCoroutine(this, methodName);
        }

        /// <summary>
        /// Stops every coroutine this behaviour started under that name.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            World.StopCoroutines(this, methodName);
        }
    }

    public sealed class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 local;
        private Vector3 angles;
        private Vector3 scale = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        /// <summary>
        /// The parent's world position plus the local position; rotation and scale do not move
        /// children.
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform == null ? local : parentTransform.position + local; }
            set { local = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 localPosition
        {
            get { return local; }
            set { local = value; }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        /// <summary>
        /// Each angle is kept within [0, 360).
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return angles; }
            set { angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        public void Rotate(Vector3 eulers)
        {
            eulerAngles = angles + eulers;
        }

        public Transform parent
        {
            get { return parentTransform; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Moves under a new parent (null: a root) keeping the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                // Only the world position is kept here; Unity, with worldPositionStays true, also
                // changes the local rotation and scale so that they stay the same in world space.
                position = world;
            }
            World.ActivationChanged(gameObject, was);
        }

        public void SetAsFirstSibling()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Insert(0, this);
            }
        }

        public void SetAsLastSibling()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Add(this);
            }
        }

        private static float Wrap(float angle)
        {
            float wrapped = angle % 360f;
            if (wrapped < 0f)
            {
                wrapped += 360f;
            }
            return wrapped >= 360f ? 0f : wrapped;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            // Unity's CreateInstance also calls the new object's Awake and OnEnable; this stub
            // only fills the serialized defaults and sends no message.
            World.ApplySerializedDefaults(instance);
            return instance;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type requiredType;

        public RequireComponent(Type requiredType)
        {
            this.requiredType = requiredType;
        }
    }
}
