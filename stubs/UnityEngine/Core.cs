// Stand-in for the Unity engine: the object model (Object, GameObject, Transform, Component, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's core object model: Object, the component types and GameObject. Lifetime,
    /// activation, coroutines, invokes, messages and lookups are handed to PlayerLoop. A destroyed
    /// Object compares equal to null and converts to false through the overloaded == and bool
    /// operators. A GameObject built by name registers itself with PlayerLoop and keeps its
    /// Transform as the first entry of its component list, and Component members forward to the
    /// owning GameObject. Component searches skip destroyed components, and searches downward or
    /// across the scene skip objects that are not active in the hierarchy.
    /// </summary>
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSave = 4,
        NotEditable = 8,
        HideAndDontSave = 13
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is ignored here, while Unity uses it to place the script in the editor's
        /// Add Component menu.
        /// </summary>
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored here, so AddComponent never adds required components, whereas Unity
        /// adds them along with the component that requires them.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null, as in the engine.
    /// </summary>
    public class Object
    {
        internal bool mDestroyed;
        private string mName = "";

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return GetInstanceID();
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.mDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        internal Object CloneShallow()
        {
            return (Object)MemberwiseClone();
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            PlayerLoop.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void DestroyObject(Object obj, float t)
        {
            Destroy(obj, t);
        }

        /// <summary>
        /// This does nothing here, while Unity keeps the target alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static Object Instantiate(Object original)
        {
            return PlayerLoop.Clone(original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = PlayerLoop.Clone(original);
            Transform t = clone is GameObject go ? go.transform : (clone as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return clone;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in PlayerLoop.AllObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.mComponents)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            Object[] result = (Object[])Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result[i] = found[i];
            }
            return result;
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        public Transform transform
        {
            get { return mGameObject != null ? mGameObject.transform : null; }
        }

        public override string name
        {
            get { return mGameObject != null ? mGameObject.name : base.name; }
            set
            {
                if (mGameObject != null)
                {
                    mGameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get { return mGameObject.tag; }
            set { mGameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return mGameObject.CompareTag(tag);
        }

        public Renderer renderer
        {
            get { return mGameObject.renderer; }
        }

        public Animation animation
        {
            get { return mGameObject.animation; }
        }

        public Collider collider
        {
            get { return mGameObject.collider; }
        }

        public ParticleEmitter particleEmitter
        {
            get { return mGameObject.particleEmitter; }
        }

        public ParticleSystem particleSystem
        {
            get { return mGameObject.particleSystem; }
        }

        public Rigidbody rigidbody
        {
            get { return mGameObject.rigidbody; }
        }

        public Camera camera
        {
            get { return mGameObject.camera; }
        }

        public AudioSource audio
        {
            get { return mGameObject.audio; }
        }

        public T GetComponent<T>() where T : Component
        {
            return mGameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return mGameObject.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return mGameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return mGameObject.GetComponentInChildren<T>();
        }

        public Component GetComponentInChildren(Type type)
        {
            return mGameObject.GetComponentInChildren(type);
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return mGameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return mGameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return mGameObject.GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return mGameObject.GetComponentsInChildren(type, includeInactive);
        }

        public T[] GetComponents<T>() where T : Component
        {
            return mGameObject.GetComponents<T>();
        }

        public Component[] GetComponents(Type type)
        {
            return mGameObject.GetComponents(type);
        }

        public T GetComponentInParent<T>() where T : Component
        {
            return mGameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName)
        {
            mGameObject.SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            mGameObject.SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            mGameObject.SendMessage(methodName, value, options);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            mGameObject.SendMessage(methodName, null, options);
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            mGameObject.SendMessageUpwards(methodName, value, options);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            mGameObject.SendMessageUpwards(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            mGameObject.BroadcastMessage(methodName, parameter, options);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            mGameObject.BroadcastMessage(methodName, null, options);
        }
    }

    public class Behaviour : Component
    {
        private bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                {
                    return;
                }
                mEnabled = value;
                if (mGameObject != null && mGameObject.activeInHierarchy && mAwoken)
                {
                    PlayerLoop.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal bool mAwoken;
    }

    /// <summary>
    /// Script base: its callbacks (Awake, Start, Update, LateUpdate, OnGUI, ...) are found by name and run by PlayerLoop.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool mStarted;
        internal List<Coroutine> mCoroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = PlayerLoop.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)m.Invoke(this, value == null ? null : new object[] { value });
            return PlayerLoop.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in mCoroutines)
            {
                if (c.mMethodName == methodName)
                {
                    c.mDone = true;
                }
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in mCoroutines)
            {
                if (c.mRoutine == routine)
                {
                    c.mDone = true;
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.mDone = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in mCoroutines)
            {
                c.mDone = true;
            }
        }

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            PlayerLoop.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.CancelInvoke(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return PlayerLoop.IsInvoking(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mPlaceholder;
        internal bool mAsset;
        private Transform mTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            mTransform = new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            tag = "Untagged";
            PlayerLoop.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        // Used by Instantiate: a bare object whose transform is filled by the cloner.
        internal GameObject(bool bare)
        {
            tag = "Untagged";
            PlayerLoop.Register(this);
        }

        // A loaded prefab (and what hangs under it) is not in the scene: it neither updates nor is found.
        internal bool IsAsset
        {
            get { return mTransform != null && mTransform.root.gameObject.mAsset; }
        }

        internal void SetTransform(Transform t)
        {
            mTransform = t;
        }

        public Transform transform
        {
            get { return mTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any value is accepted here, while Unity only takes layers 0 to 31 and reports an error
        /// for others.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag is not defined in its tag
        /// manager.
        /// </summary>
        public string tag { get; set; }

        public bool isStatic { get; set; }

        /// <summary>
        /// This is a plain string comparison, so an undefined tag just gives false, where Unity
        /// reports an error.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        /// <summary>The object's own active flag (the engine's old "active").</summary>
        public bool active
        {
            get { return mActiveSelf; }
            set { SetActive(value); }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (mDestroyed || !mActiveSelf)
                {
                    return false;
                }
                Transform p = mTransform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value)
            {
                return;
            }
            List<Behaviour> before = PlayerLoop.ActiveBehaviours(this);
            mActiveSelf = value;
            PlayerLoop.NotifyActiveChange(this, before);
        }

        public void SetActiveRecursively(bool state)
        {
            List<Behaviour> before = PlayerLoop.ActiveBehaviours(this);
            SetFlagRecursively(state);
            PlayerLoop.NotifyActiveChange(this, before);
        }

        private void SetFlagRecursively(bool state)
        {
            mActiveSelf = state;
            foreach (Transform child in mTransform.mChildren)
            {
                child.gameObject.SetFlagRecursively(state);
            }
        }

        public Renderer renderer
        {
            get { return GetComponent(typeof(Renderer)) as Renderer; }
        }

        public Animation animation
        {
            get { return GetComponent(typeof(Animation)) as Animation; }
        }

        public Collider collider
        {
            get { return GetComponent(typeof(Collider)) as Collider; }
        }

        public ParticleEmitter particleEmitter
        {
            get { return GetComponent(typeof(ParticleEmitter)) as ParticleEmitter; }
        }

        public ParticleSystem particleSystem
        {
            get { return GetComponent(typeof(ParticleSystem)) as ParticleSystem; }
        }

        public Rigidbody rigidbody
        {
            get { return GetComponent(typeof(Rigidbody)) as Rigidbody; }
        }

        public Camera camera
        {
            get { return GetComponent(typeof(Camera)) as Camera; }
        }

        public AudioSource audio
        {
            get { return GetComponent(typeof(AudioSource)) as AudioSource; }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.mGameObject = this;
            mComponents.Add(c);
            if (!IsAsset)
            {
                PlayerLoop.Awaken(c);
            }
            return c;
        }

        public Component AddComponent(string className)
        {
            Type t = PlayerLoop.FindType(className);
            return t == null ? null : AddComponent(t);
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in mComponents)
            {
                if (!c.mDestroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            // Unity returns null when the component is missing. For a placeholder object, this
            // stub instead adds a concrete Component of the requested type and returns it. The new
            // component is not awakened when the object is an asset.
            if (c == null && mPlaceholder && !type.IsAbstract && typeof(Component).IsAssignableFrom(type))
            {
                // A placeholder prefab holds whatever the code looks for.
                c = AddComponent(type);
            }
            return c;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in mComponents)
            {
                if (!c.mDestroyed && (c.GetType().Name == type || c.GetType().FullName == type))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in mComponents)
            {
                if (!c.mDestroyed && c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in mComponents)
            {
                if (!c.mDestroyed && type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// The first component of the type on this object or below; a placeholder prefab that
        /// holds none gets one on itself (it holds whatever the code looks for).
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component
        {
            Component c = GetComponentInChildren(typeof(T));
            return (T)(c == null && mPlaceholder && activeInHierarchy ? GetComponent(typeof(T)) : c);
        }

        public Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy)
            {
                return null;
            }
            Component c = FindComponent(type);
            if (c != null)
            {
                return c;
            }
            foreach (Transform child in mTransform.mChildren)
            {
                c = child.gameObject.GetComponentInChildren(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInParent<T>() where T : Component
        {
            // This walks from this object up to the root without checking activity, so it can
            // return components on inactive objects, which Unity's GetComponentInParent skips by
            // default.
            for (Transform t = mTransform; t != null; t = t.parent)
            {
                Component c = t.gameObject.FindComponent(typeof(T));
                if (c != null)
                {
                    return (T)c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<Component> list = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, list);
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                result[i] = (T)list[i];
            }
            return result;
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(type, includeInactive, list);
            return list.ToArray();
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in mComponents)
            {
                if (!c.mDestroyed && type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            foreach (Transform child in mTransform.mChildren)
            {
                child.gameObject.CollectInChildren(type, includeInactive, list);
            }
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!PlayerLoop.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = mTransform; t != null; t = t.parent)
            {
                received |= PlayerLoop.Send(t.gameObject, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        private bool Broadcast(string methodName, object parameter)
        {
            if (!activeInHierarchy)
            {
                return false;
            }
            bool received = PlayerLoop.Send(this, methodName, parameter);
            foreach (Transform child in mTransform.mChildren.ToArray())
            {
                received |= child.gameObject.Broadcast(methodName, parameter);
            }
            return received;
        }

        /// <summary>The active object with this name ("a/b" paths allowed), or null.</summary>
        public static GameObject Find(string name)
        {
            string first = name;
            string rest = null;
            int slash = name.IndexOf('/');
            if (slash >= 0)
            {
                first = name.Substring(0, slash);
                rest = name.Substring(slash + 1);
            }
            foreach (GameObject go in PlayerLoop.AllObjects())
            {
                if (go.name != first || !go.activeInHierarchy)
                {
                    continue;
                }
                if (rest == null)
                {
                    return go;
                }
                if (go.transform.parent != null)
                {
                    continue;
                }
                Transform t = go.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in PlayerLoop.AllObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
