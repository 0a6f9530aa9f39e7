// Stand-in for the Unity engine: Object.Instantiate. Clones a GameObject tree; engine components
// are copied whole, game components copy what Unity would serialize (public or [SerializeField]
// fields of serializable types). A field that points inside the original tree is pointed at the
// same place in the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Builds the clone's tree with new components first, mapping each original to its copy, then
    /// copies fields through that map, then attaches the root and calls Awake and OnEnable.
    /// </summary>
    internal static class Cloner
    {
        private static readonly HashSet<string> sBookkeeping = new HashSet<string>
        {
            "mName", "mDestroyed", "mGameObject", "mEnabled", "mAwoken", "mOnEnabled", "mStarted", "mCoroutines", "mInvokes",
            "mParent", "mChildren",
        };

        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Component comp)
            {
                GameObject cloneGo = (GameObject)Clone(comp.gameObject, parent);
                int index = comp.gameObject.mComponents.IndexOf(comp);
                return cloneGo.mComponents[index];
            }
            if (!(original is GameObject go))
            {
                // A non-GameObject is copied shallowly: its arrays, lists and nested objects stay
                // shared with the original, and its name gets no "(Clone)". Unity makes a deep
                // serialized copy and appends "(Clone)".
                Object copy = (Object)CloneObject(original);
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CreateTree(go, map);
            foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
            {
                if (p.Key is Component from && !(p.Key is Transform)) CopyFields(from, (Component)p.Value, map);
                else if (p.Key is Transform ft) CopyTransform(ft, (Transform)p.Value);
            }
            root.name = go.name + "(Clone)";
            if (parent != null)
            {
                root.mTransform.mParent = parent;
                parent.mChildren.Add(root.mTransform);
                EngineLoop.MarkInScene(root, parent.mGameObject.mInScene);
            }
            else
            {
                EngineLoop.MarkInScene(root, true);
                EngineLoop.Roots.Add(root);
            }
            EngineLoop.RefreshTree(root);
            return root;
        }

        private static GameObject CreateTree(GameObject src, Dictionary<object, object> map)
        {
            bool was = ViewLoader.LoadingAsset;
            ViewLoader.LoadingAsset = true;
            GameObject dst;
            try
            {
                dst = src.mTransform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            }
            finally
            {
                ViewLoader.LoadingAsset = was;
            }
            dst.mActiveSelf = src.mActiveSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.mTransform] = dst.mTransform;
            foreach (Component c in src.mComponents)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.mGameObject = dst;
                dst.mComponents.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.mTransform.mChildren)
            {
                GameObject cc = CreateTree(child.mGameObject, map);
                cc.mTransform.mParent = dst.mTransform;
                dst.mTransform.mChildren.Add(cc.mTransform);
            }
            return dst;
        }

        private static void CopyTransform(Transform from, Transform to)
        {
            foreach (FieldInfo f in AllFields(from.GetType()))
            {
                if (!sBookkeeping.Contains(f.Name)) f.SetValue(to, f.GetValue(from));
            }
        }

        private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            foreach (FieldInfo f in AllFields(from.GetType()))
            {
                if (sBookkeeping.Contains(f.Name) && f.DeclaringType.Assembly == typeof(Object).Assembly && IsBase(f.DeclaringType)) continue;
                if (f.IsInitOnly || f.IsLiteral) continue;
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType))
                {
                    // UnityEvent fields are skipped, so the clone keeps the events its constructor
                    // made and loses the original's persistent listeners, which Unity copies.
                    continue;
                }
                if (!engine && !Serialized(f)) continue;
                f.SetValue(to, Remap(f.GetValue(from), map));
            }
            if (from is Behaviour b) ((Behaviour)to).SetEnabledRaw(b.enabled);
        }

        private static bool IsBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform);
        }

        private static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return SerializableType(f.FieldType);
        }

        private static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object && map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array arr && !(value is string))
            {
                Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object o in list) copy.Add(Remap(o, map));
                return copy;
            }
            // Other values, such as instances of [Serializable] classes, are shared with the
            // original here, where Unity deep-copies them; arrays and lists are copied one level
            // deep.
            return value;
        }

        private static object CloneObject(object o)
        {
            MethodInfo mc = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return mc.Invoke(o, null);
        }

        private static IEnumerable<FieldInfo> AllFields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }
    }
}
