// Stand-in for the Unity engine: objects, components and behaviours, with only the members the
// game's scripts call. It is not Unity; it does the engine's work only where a script relies on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId = 1;
        private readonly int id = nextId++;
        internal bool destroyed;
        public string name = "";

        public int GetInstanceID()
        {
            return id;
        }

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return base.Equals(o);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject g in Host.Live())
            {
                if (g.active)
                {
                    // Only components are searched, so FindObjectsOfType(typeof(GameObject))
                    // returns an empty array here, whereas Unity returns the active GameObjects.
                    found.AddRange(g.components.FindAll(c => type.IsInstanceOfType(c)));
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// A copy of the GameObject with copies of its components and their public field values;
        /// references to the original object or its components point at the copy.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = new GameObject(src.name + "(Clone)");
            copy.tag = src.tag;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Dictionary<object, object> map = new Dictionary<object, object>();
            map[src] = copy;
            map[src.transform] = copy.transform;
            // Only this object's own components are copied: children under its transform are not
            // cloned and the copy has no parent, whereas Unity clones the whole hierarchy.
            foreach (Component c in src.components)
            {
                if (!(c is Transform))
                {
                    map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                }
            }
            foreach (Component c in src.components)
            {
                if (!(c is Transform))
                {
                    foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    {
                        object v = f.GetValue(c);
                        // Only public fields are copied, and any reference value not in the map,
                        // such as an array, is shared by the original and the copy. Unity's
                        // serializer also copies serialized private fields and gives the copy its
                        // own arrays and serializable objects.
                        f.SetValue(map[c], v != null && map.ContainsKey(v) ? map[v] : v);
                    }
                }
            }
            copy.active = src.active;
            foreach (Component c in copy.components)
            {
                copy.Wake(c);
            }
            return (Object)map[original];
        }

        /// <summary>
        /// Destroys a GameObject with its components, or one component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Destruction happens at once here: OnDisable and OnDestroy run immediately, and the
            // object compares equal to null on the next line, whereas Unity waits until the end of
            // the frame. Children of a destroyed GameObject are not destroyed here, unlike in
            // Unity.
            GameObject g = obj as GameObject;
            if (g != null)
            {
                foreach (Component c in g.components.ToArray())
                {
                    Destroy(c);
                }
                g.destroyed = true;
            }
            else if (obj is Component && obj != null)
            {
                Component c = (Component)obj;
                if (c is Behaviour && ((Behaviour)c).enabled && c.gameObject.active)
                {
                    Host.Call(c, "OnDisable");
                }
                Host.Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool isActive = true;
        public string tag = "Untagged";
        public readonly Transform transform;

        public GameObject() : this("GameObject")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Host.Register(this);
        }

        public bool active
        {
            get { return isActive; }
            set
            {
                if (isActive != value)
                {
                    isActive = value;
                    foreach (Component c in components.ToArray())
                    {
                        if (!c.awake)
                        {
                            Wake(c);
                        }
                        else if (c is Behaviour && ((Behaviour)c).enabled)
                        {
                            Host.Call(c, value ? "OnEnable" : "OnDisable");
                        }
                    }
                }
            }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.SetActiveRecursively(state);
            }
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            return c;
        }

        /// <summary>
        /// Fills what Unity's serializer fills for a scene object, then runs Awake and OnEnable. As
        /// in Unity, a component of an inactive object wakes when the object is first activated.
        /// </summary>
        internal void Wake(Component c)
        {
            if (!active || c.awake)
            {
                return;
            }
            c.awake = true;
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetValue(c) != null || f.IsInitOnly)
                {
                    continue;
                }
                if (f.FieldType == typeof(string))
                {
                    f.SetValue(c, "");
                }
                else if (f.FieldType.IsArray)
                {
                    f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                }
                else if (f.FieldType.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                {
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
            Host.Call(c, "Awake");
            if (c is Behaviour && ((Behaviour)c).enabled)
            {
                Host.Call(c, "OnEnable");
            }
        }

        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            Wake(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a component whose class, or a class it derives from, has the given name.
        /// </summary>
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                {
                    if (t.Name == type)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, whereas Unity throws for an
            // undefined tag.
            return Host.Live().FindAll(g => g.active && g.tag == tag).ToArray();
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                received |= Host.Call(c, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            SendMessage(methodName, value, options);
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public class Component : Object
    {
        internal bool awake;
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return gameObject.GetComponent(type);
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            gameObject.SendMessage(methodName, value, options);
        }

        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            gameObject.BroadcastMessage(methodName, value, options);
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Position is held in world space, so moving a parent does not move its children in this
        /// stub, unlike in Unity.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        /// <summary>
        /// The position relative to the parent (the parent's rotation is left out).
        /// </summary>
        public Vector3 localPosition
        {
            get { return parentTransform == null ? position : position - parentTransform.position; }
            set { position = parentTransform == null ? value : parentTransform.position + value; }
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    if (gameObject != null && gameObject.active)
                    {
                        Host.Call(this, value ? "OnEnable" : "OnDisable");
                    }
                }
            }
        }
    }

    public class Coroutine
    {
        internal readonly IEnumerator routine;
        internal bool done;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        /// <summary>
        /// Runs the routine on to its next yield, unless it waits on a WWW that is not done.
        /// </summary>
        internal void Step()
        {
            WWW w = routine.Current as WWW;
            // Any yielded value other than an unfinished WWW resumes on the next frame. This
            // includes a yielded Coroutine, which in Unity holds the routine until the nested one
            // ends.
            if (!done && (w == null || w.isDone))
            {
                done = !routine.MoveNext();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(routine);
            c.Step();
            coroutines.Add(c);
            return c;
        }
    }
}
