// Stand-in for the Unity engine (UnityEngine.dll): Object, GameObject and Component as a plain
// object tree in memory. Nothing is drawn; the frame loop is in EngineLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Object, GameObject and Component as an in-memory tree in which a destroyed
    /// object compares equal to null, with destruction routed through EngineLoop.
    /// </summary>
    public class Object
    {
        private string mName = string.Empty;
        internal bool mDestroyed;

        public virtual string name { get { return mName; } set { mName = value; } }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name; }

        public int GetInstanceID() { return GetHashCode(); }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }

        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent); }

        /// <summary>
        /// worldPositionStays is dropped here and in the generic overload; in Unity it decides
        /// whether the clone keeps its world position or its local values under the new parent.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return Cloner.Clone(original, parent); }

        /// <summary>
        /// Position and rotation are not passed on to the clone; Unity places the clone at them.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent); }

        /// <summary>Destroyed at the end of the current frame, as in Unity.</summary>
        public static void Destroy(Object obj) { EngineLoop.QueueDestroy(obj, 0f); }

        public static void Destroy(Object obj, float t) { EngineLoop.QueueDestroy(obj, t); }

        public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }

        /// <summary>
        /// Empty here; in Unity the object is moved so that it survives loading another scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject root in SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
            {
                if (typeof(Component).IsAssignableFrom(typeof(T)))
                {
                    Component c = root.GetComponentInChildren(typeof(T), false);
                    if (c != null) return c as T;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        /// <summary>False for prefabs read from view files: they are templates and never run.</summary>
        internal bool mInScene;
        internal Transform mTransform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            mInScene = !ViewLoader.LoadingAsset;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            mTransform = rect ? new RectTransform() : new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            if (mInScene) EngineLoop.Roots.Add(this);
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
                }
            }
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return mActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return mActiveSelf && (mTransform.mParent == null || mTransform.mParent.mGameObject.activeInHierarchy); }
        }

        /// <summary>Unity's old name for activeSelf/SetActive.</summary>
        public bool active { get { return activeSelf; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            mActiveSelf = value;
            EngineLoop.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return mTransform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            if (c is Behaviour b) EngineLoop.Refresh(b);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in mComponents)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in mComponents)
            {
                if (c.GetType().Name == type) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in mComponents)
            {
                if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform child in mTransform.mChildren)
            {
                c = child.mGameObject.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in mTransform.mChildren)
            {
                child.mGameObject.CollectInChildren(list, includeInactive);
            }
        }

        /// <summary>
        /// Inactive objects are searched too, while Unity's GetComponentInParent without
        /// includeInactive skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = mTransform; t != null; t = t.mParent)
            {
                T c = t.mGameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        /// <summary>
        /// Components without the method are skipped silently; Unity by default requires a receiver
        /// and logs an error when no component has the method.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in mComponents.ToArray())
            {
                MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null) m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
        }

        /// <summary>
        /// A plain string compare here; Unity reports an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        /// <summary>Finds an active object by name anywhere in the scene.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in EngineLoop.Roots.ToArray())
            {
                Transform t = root.activeInHierarchy ? Transform.FindDeep(root.transform, name, true) : null;
                if (t != null) return t.mGameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.mTransform; } }
        public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
        public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }

        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null) { mGameObject.SendMessage(methodName, value); }
        public bool CompareTag(string tag) { return mGameObject.CompareTag(tag); }
    }

    public class Behaviour : Component
    {
        private bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                EngineLoop.Refresh(this);
            }
        }

        public bool isActiveAndEnabled { get { return mEnabled && mGameObject.activeInHierarchy; } }

        internal void SetEnabledRaw(bool value) { mEnabled = value; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped and AddComponent does not read this attribute, so no required
        /// component gets added; Unity adds it along with the component.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine
{
    public class Collider : Component { }
}
