// Stand-in for the game engine's player loop: the live objects, their messages, frames, coroutines, destruction, copies and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// The one world every object lives in. Only the stand-in and EngineHost use it.
    /// </summary>
    internal static class World
    {
        private const BindingFlags DeclaredInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Live objects and components, in creation order.
        /// </summary>
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();

        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        private static readonly List<Behaviour> madeDuringBuild = new List<Behaviour>();
        private static readonly Dictionary<string, Action> sceneBuilds = new Dictionary<string, Action>();
        internal static readonly List<string> sceneNames = new List<string>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<(Type, string), MethodInfo> coroutineMethods = new Dictionary<(Type, string), MethodInfo>();

        internal static string activeScene = "";
        private static string pendingLoad;
        private static bool building;
        private static bool inFrame;
        private static int frame;
        private static double clock;

        private sealed class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public int yieldFrame;
            public double resumeAt;
            public bool stopped;
        }

        // ---- Messages ----

        /// <summary>
        /// Calls the parameterless method of that name, whatever its access, found up the class
        /// hierarchy; nothing when there is none.
        /// </summary>
        private static void Send(Behaviour behaviour, string message)
        {
            MethodInfo method = FindMethod(messages, behaviour.GetType(), message, false);
            if (method != null)
            {
                // A message method declared to return IEnumerator is only called here, which
                // creates the iterator without running its body; Unity runs such a Start as a
                // coroutine.
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        private static MethodInfo FindMethod(Dictionary<(Type, string), MethodInfo> cache, Type type, string name, bool coroutine)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(DeclaredInstance))
                {
                    if (method.Name == name && method.GetParameters().Length == 0 && !method.IsGenericMethodDefinition
                        && (!coroutine || method.ReturnType == typeof(IEnumerator)))
                    {
                        found = method;
                        break;
                    }
                }
            }
            cache[(type, name)] = found;
            return found;
        }

        // ---- Components and activation ----

        internal static void AttachComponent(GameObject owner, Component component)
        {
            component.owner = owner;
            owner.components.Add(component);
            components.Add(component);
        }

        internal static Component AddComponent(GameObject owner, Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!HasComponent(owner, require.requiredType))
                {
                    AddComponent(owner, require.requiredType);
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            ApplySerializedDefaults(component);
            AttachComponent(owner, component);
            if (component is Behaviour behaviour)
            {
                if (building)
                {
                    behaviour.waitsForSceneBuild = true;
                    madeDuringBuild.Add(behaviour);
                }
                else if (owner.activeInHierarchy)
                {
                    Wake(behaviour);
                }
            }
            return component;
        }

        private static bool HasComponent(GameObject owner, Type type)
        {
            foreach (Component component in owner.components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// What the serializer gives a new object: null serialized fields become "" for strings, an
        /// empty array for arrays, and a new instance for [Serializable] plain classes.
        /// </summary>
        internal static void ApplySerializedDefaults(object target)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(DeclaredInstance))
                {
                    // Unity's serializer also gives a null serialized List<T> an empty list and
                    // skips public fields marked [NonSerialized]; here a List stays null and a
                    // [NonSerialized] public string, array or serializable-class field is still
                    // filled.
                    if (field.IsInitOnly || (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) || field.GetValue(target) != null)
                    {
                        continue;
                    }
                    Type type = field.FieldType;
                    if (type == typeof(string))
                    {
                        field.SetValue(target, "");
                    }
                    else if (type.IsArray)
                    {
                        field.SetValue(target, Array.CreateInstance(type.GetElementType(), new int[type.GetArrayRank()]));
                    }
                    else if (IsSerializableClass(type))
                    {
                        field.SetValue(target, Activator.CreateInstance(type, true));
                    }
                }
            }
        }

        private static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && type != typeof(object) && !type.ContainsGenericParameters
                && type.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        /// <summary>
        /// Awake the first time, then OnEnable when enabled and still active.
        /// </summary>
        private static void Wake(Behaviour behaviour)
        {
            if (behaviour.waitsForSceneBuild || behaviour.removed)
            {
                return;
            }
            if (!behaviour.awake)
            {
                behaviour.awake = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabledFlag && !behaviour.live && !behaviour.removed && behaviour.owner.activeInHierarchy)
            {
                behaviour.live = true;
                Send(behaviour, "OnEnable");
            }
        }

        private static void Disable(Behaviour behaviour)
        {
            if (behaviour.live)
            {
                behaviour.live = false;
                Send(behaviour, "OnDisable");
            }
        }

        /// <summary>
        /// Called after an object's own active flag or its parent changed.
        /// </summary>
        internal static void ActivationChanged(GameObject obj, bool wasActive)
        {
            bool isActive = obj.activeInHierarchy;
            if (!wasActive && isActive)
            {
                Activate(obj);
            }
            else if (wasActive && !isActive)
            {
                Deactivate(obj);
            }
        }

        /// <summary>
        /// Wakes the object's behaviours, then its children's, depth first.
        /// </summary>
        private static void Activate(GameObject obj)
        {
            if (!obj.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in obj.components.ToArray())
            {
                if (component is Behaviour behaviour && obj.activeInHierarchy)
                {
                    Wake(behaviour);
                }
            }
            foreach (Transform child in obj.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Activate(child.gameObject);
                }
            }
        }

        private static void Deactivate(GameObject obj)
        {
            if (obj.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in obj.components.ToArray())
            {
                if (component is Behaviour behaviour)
                {
                    StopCoroutines(behaviour, null);
                    Disable(behaviour);
                }
            }
            foreach (Transform child in obj.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!behaviour.awake || behaviour.removed || !behaviour.owner.activeInHierarchy)
            {
                return;
            }
            if (behaviour.enabledFlag)
            {
                Wake(behaviour);
            }
            else
            {
                Disable(behaviour);
            }
        }

        // ---- Finding and keeping ----

        internal static Object FindObjectOfType(Type type)
        {
            foreach (Component component in components)
            {
                if (!component.removed && type.IsInstanceOfType(component) && component.owner.activeInHierarchy)
                {
                    return component;
                }
            }
            return null;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject obj = target as GameObject;
            if (obj == null && target is Component component)
            {
                obj = component.owner;
            }
            if (obj == null)
            {
                return;
            }
            Transform root = obj.transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            root.gameObject.keptOnLoad = true;
        }

        // ---- Destruction ----

        internal static void Destroy(Object obj)
        {
            // Only a GameObject or component is queued; Unity's Destroy also destroys other
            // objects such as a ScriptableObject instance, which here is left as it is.
            if ((obj is GameObject || obj is Component) && !obj.removed && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.removed)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                SendDestroyMessages(gameObject);
                Transform parent = gameObject.transform.parent;
                if (parent != null)
                {
                    parent.children.Remove(gameObject.transform);
                }
                Drop(gameObject);
            }
            else if (obj is Component component && !(component is Transform))
            {
                if (component is Behaviour behaviour)
                {
                    SendDestroyMessages(behaviour);
                }
                component.owner.components.Remove(component);
                components.Remove(component);
                component.removed = true;
            }
        }

        private static void SendDestroyMessages(Behaviour behaviour)
        {
            StopCoroutines(behaviour, null);
            Disable(behaviour);
            if (behaviour.awake)
            {
                Send(behaviour, "OnDestroy");
            }
        }

        private static void SendDestroyMessages(GameObject obj)
        {
            foreach (Component component in obj.components.ToArray())
            {
                if (component is Behaviour behaviour && !behaviour.removed)
                {
                    SendDestroyMessages(behaviour);
                }
            }
            foreach (Transform child in obj.transform.children.ToArray())
            {
                SendDestroyMessages(child.gameObject);
            }
        }

        private static void Drop(GameObject obj)
        {
            obj.removed = true;
            objects.Remove(obj);
            foreach (Component component in obj.components)
            {
                component.removed = true;
                components.Remove(component);
            }
            foreach (Transform child in obj.transform.children)
            {
                Drop(child.gameObject);
            }
        }

        // ---- Copies ----

        internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject;
            if (source == null && original is Component component)
            {
                source = component.owner;
            }
            if (source == null)
            {
                throw new ArgumentException("Only a GameObject or a component can be copied.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> copied = new List<Component>();
            GameObject copy = CopyObject(source, null, map, copied);
            foreach (Component from in copied)
            {
                CopyFields(from, (Component)map[from], map);
            }
            copy.transform.localPosition = position;
            // The stand-in only has the identity rotation, which is zero angles.
            copy.transform.eulerAngles = Vector3.zero;
            if (copy.activeInHierarchy)
            {
                Activate(copy);
            }
            return original is Component ? (Object)map[original] : copy;
        }

        /// <summary>
        /// Makes the object, its components (not woken, fields not yet copied) and its children.
        /// </summary>
        private static GameObject CopyObject(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> copied)
        {
            // Unity adds "(Clone)" to the name of the root copy; every copy here keeps its
            // source's name unchanged.
            GameObject copy = new GameObject(source.name);
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.eulerAngles = source.transform.eulerAngles;
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                AttachComponent(copy, made);
                if (made is Behaviour behaviour)
                {
                    behaviour.enabledFlag = ((Behaviour)component).enabledFlag;
                    if (building)
                    {
                        behaviour.waitsForSceneBuild = true;
                        madeDuringBuild.Add(behaviour);
                    }
                }
                map[component] = made;
                copied.Add(component);
            }
            foreach (Transform child in source.transform.children)
            {
                CopyObject(child.gameObject, copy.transform, map, copied);
            }
            return copy;
        }

        /// <summary>
        /// Copies every field of the component's own classes (the engine's bookkeeping in
        /// Component and Behaviour is left out).
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            // Every field is copied here, serialized or not; Unity's Instantiate copies only
            // serialized fields and leaves the others at what the new instance's constructor and
            // field initializers give.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(DeclaredInstance))
                {
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            // Unity's serializer copies a UnityEvent's persistent listeners into the clone; here
            // the clone gets a new event with no listeners.
            if (value is IUnityEvent)
            {
                return Activator.CreateInstance(value.GetType(), true);
            }
            if ((value is GameObject || value is Component) && map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            if (value is Array array && array.Rank == 1)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            // Any other reference, such as a List or a [Serializable] class instance, is shared
            // with the original here; Unity's serializer gives the clone its own copy of
            // serialized values like these.
            return value;
        }

        // ---- Coroutines ----

        internal static void StartCoroutine(MonoBehaviour owner, string name)
        {
            // Unity logs an error when a coroutine is started on an inactive GameObject; here the
            // call returns silently, as it also does for a destroyed behaviour.
            if (owner.removed || !owner.owner.activeInHierarchy)
            {
                return;
            }
            MethodInfo method = FindMethod(coroutineMethods, owner.GetType(), name, true);
            if (method == null)
            {
                Console.Error.WriteLine("Coroutine '" + name + "' couldn't be started: " + owner.GetType().Name + " has no such method.");
                return;
            }
            Routine routine = new Routine { owner = owner, name = name };
            routine.body = (IEnumerator)method.Invoke(owner, BindingFlags.DoNotWrapExceptions, null, null, null);
            routines.Add(routine);
            Step(routine);
        }

        /// <summary>
        /// Runs the coroutine to its next yield and notes when it may go on.
        /// </summary>
        private static void Step(Routine routine)
        {
            bool more;
            try
            {
                more = routine.body.MoveNext();
            }
            catch
            {
                routines.Remove(routine);
                throw;
            }
            if (!more || routine.stopped)
            {
                routine.stopped = true;
                routines.Remove(routine);
                return;
            }
            routine.yieldFrame = frame;
            // Any yielded value other than WaitForSeconds, such as null, WaitForEndOfFrame, an
            // AsyncOperation or another coroutine, lets the routine go on the next frame here;
            // Unity instead waits until a yielded AsyncOperation or nested coroutine has finished.
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.resumeAt = wait == null ? clock : clock + wait.seconds;
        }

        /// <summary>
        /// Stops the behaviour's coroutines of that name, or all of them when name is null.
        /// </summary>
        internal static void StopCoroutines(Behaviour owner, string name)
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (routine.owner == owner && (name == null || routine.name == name))
                {
                    routine.stopped = true;
                    routines.Remove(routine);
                }
            }
        }

        private static void ResumeCoroutines()
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.stopped && frame > routine.yieldFrame && clock + 1e-6 >= routine.resumeAt)
                {
                    Step(routine);
                }
            }
        }

        // ---- Frames ----

        /// <summary>
        /// Awake, enabled, not destroyed and active in the hierarchy.
        /// </summary>
        private static bool IsRunning(Behaviour behaviour)
        {
            return !behaviour.removed && behaviour.awake && behaviour.enabledFlag && behaviour.owner.activeInHierarchy;
        }

        /// <summary>
        /// Sends the message to every running behaviour (only started ones when asked), over a
        /// snapshot so that the ones disabled or destroyed meanwhile are skipped.
        /// </summary>
        private static void SendToRunning(string message, bool startedOnly)
        {
            foreach (Component component in components.ToArray())
            {
                if (component is Behaviour behaviour && IsRunning(behaviour) && (behaviour.started || !startedOnly))
                {
                    Send(behaviour, message);
                }
            }
        }

        internal static void RunFrame(float step)
        {
            frame++;
            inFrame = true;
            Time.deltaTime = step;
            // Unity smooths smoothDeltaTime over recent frames; here it is simply the step.
            Time.smoothDeltaTime = step;
            clock += step;
            Input.BeginFrame();
            GUI.BeginFrame();
            try
            {
                bool any;
                do
                {
                    any = false;
                    foreach (Component component in components.ToArray())
                    {
                        if (component is Behaviour behaviour && IsRunning(behaviour) && !behaviour.started)
                        {
                            behaviour.started = true;
                            any = true;
                            Send(behaviour, "Start");
                        }
                    }
                }
                while (any);

                // No FixedUpdate or LateUpdate is sent; Unity sends FixedUpdate before Update, and
                // LateUpdate after Update and the resumed coroutines.
                SendToRunning("Update", true);
                ResumeCoroutines();
                GUI.drawn.Clear();
                SendToRunning("OnGUI", false);

                while (pendingDestroy.Count > 0)
                {
                    Object[] due = pendingDestroy.ToArray();
                    pendingDestroy.Clear();
                    foreach (Object obj in due)
                    {
                        DestroyNow(obj);
                    }
                }

                if (pendingLoad != null)
                {
                    string name = pendingLoad;
                    pendingLoad = null;
                    LoadNow(name);
                }

                AdvanceLoads();
            }
            finally
            {
                Input.EndFrame();
                GUI.EndFrame();
                inFrame = false;
            }
        }

        // ---- Scenes ----

        internal static void RegisterScene(string name, Action build)
        {
            if (!sceneBuilds.ContainsKey(name))
            {
                sceneNames.Add(name);
            }
            sceneBuilds[name] = build;
        }

        private static void CheckRegistered(string name)
        {
            if (name == null || !sceneBuilds.ContainsKey(name))
            {
                throw new ArgumentException("Scene '" + name + "' is not in the build list.");
            }
        }

        internal static void LoadScene(string name)
        {
            CheckRegistered(name);
            if (inFrame)
            {
                pendingLoad = name;
            }
            else
            {
                LoadNow(name);
            }
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            CheckRegistered(name);
            AsyncOperation operation = new AsyncOperation(name);
            loads.Add(operation);
            return operation;
        }

        /// <summary>
        /// Destroys the roots not kept, builds the scene with nothing waking, then wakes what the
        /// build made, in the order it was made.
        /// </summary>
        private static void LoadNow(string name)
        {
            foreach (GameObject obj in objects.ToArray())
            {
                if (!obj.removed && obj.transform.parent == null && !obj.keptOnLoad)
                {
                    DestroyNow(obj);
                }
            }
            activeScene = name;
            building = true;
            try
            {
                sceneBuilds[name]();
            }
            finally
            {
                building = false;
            }
            Behaviour[] made = madeDuringBuild.ToArray();
            madeDuringBuild.Clear();
            foreach (Behaviour behaviour in made)
            {
                behaviour.waitsForSceneBuild = false;
            }
            foreach (Behaviour behaviour in made)
            {
                if (!behaviour.removed && behaviour.owner.activeInHierarchy)
                {
                    Wake(behaviour);
                }
            }
        }

        /// <summary>
        /// Raises each load's progress to 0.9; a load that was already there and may activate
        /// loads its scene.
        /// </summary>
        private static void AdvanceLoads()
        {
            foreach (AsyncOperation operation in loads.ToArray())
            {
                if (operation.progressValue < 0.9f)
                {
                    // Progress rises by a fixed 0.3 each frame up to 0.9, and the scene loads on a
                    // later frame once allowSceneActivation is true; Unity's progress follows the
                    // real loading work instead.
                    operation.progressValue = Math.Min(0.9f, operation.progressValue + 0.3f);
                }
                else if (operation.allowSceneActivation)
                {
                    loads.Remove(operation);
                    LoadNow(operation.sceneName);
                    operation.progressValue = 1f;
                }
            }
        }

        // ---- Host ----

        internal static void SetField(object target, string name, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, DeclaredInstance);
                if (field == null)
                {
                    continue;
                }
                Type type = field.FieldType;
                if (value != null && !type.IsInstanceOfType(value))
                {
                    value = type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
                }
                field.SetValue(target, value);
                return;
            }
            throw new ArgumentException(target.GetType().Name + " has no field '" + name + "'.");
        }

        internal static void Reset()
        {
            foreach (GameObject obj in objects)
            {
                obj.removed = true;
            }
            foreach (Component component in components)
            {
                component.removed = true;
            }
            objects.Clear();
            components.Clear();
            pendingDestroy.Clear();
            foreach (Routine routine in routines)
            {
                routine.stopped = true;
            }
            routines.Clear();
            loads.Clear();
            madeDuringBuild.Clear();
            sceneBuilds.Clear();
            sceneNames.Clear();
            activeScene = "";
            pendingLoad = null;
            building = false;
            inFrame = false;
            frame = 0;
            clock = 0;
            Time.deltaTime = 0f;
            Time.smoothDeltaTime = 0f;
            Application.targetFrameRate = -1;
            Input.Reset();
            GUI.Reset();
            EventSystems.EventSystem.current = null;
            AudioListener.volume = 1f;
            PlayerPrefs.Forget();
        }
    }
}
