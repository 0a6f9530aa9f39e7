// Stand-in for the Unity engine's player loop: keeps the scene's root objects, calls the
// MonoBehaviour messages when objects become active or inactive, and steps every active behaviour,
// coroutine and Invoke once a frame. The host (stubs/Player) calls Step between its commands.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each Step runs over a snapshot of the behaviours on active objects. Awake, OnEnable and
    /// OnDisable come from Refresh when an object's state changes, not from Step. Destroys wait for
    /// the end of the frame. FixedUpdate is never called, unlike in Unity.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> sDestroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> sMessages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static readonly Queue<Action> sMainThread = new Queue<Action>();

        /// <summary>Seconds one Step advances when none is given: 30 frames a second.</summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>Exceptions thrown by game code during messages, clicks and coroutines.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static bool QuitRequested { get; internal set; }

        /// <summary>Runs an action on the frame loop's thread at the next Step.</summary>
        public static void Post(Action action)
        {
            lock (sMainThread) sMainThread.Enqueue(action);
        }

        /// <summary>One frame: Start, Update, coroutines, Invoke, LateUpdate, then destroys.</summary>
        public static void Step(float deltaTime = FrameTime)
        {
            Time.Advance(deltaTime);
            while (true)
            {
                Action a;
                lock (sMainThread)
                {
                    if (sMainThread.Count == 0) break;
                    a = sMainThread.Dequeue();
                }
                Guard(a);
            }
            List<MonoBehaviour> all = ActiveBehaviours();
            foreach (MonoBehaviour b in all)
            {
                if (!b.mStarted && Runs(b))
                {
                    b.mStarted = true;
                    // A Start declared as IEnumerator does not run here, because its iterator is
                    // never stepped; Unity runs such a Start as a coroutine.
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in all)
            {
                if (b.mStarted && Runs(b)) Call(b, "Update");
            }
            foreach (MonoBehaviour b in all)
            {
                foreach (Coroutine co in b.mCoroutines.ToArray())
                {
                    if (!co.mDone && !co.Waiting && b.mGameObject.activeInHierarchy) co.Resume();
                }
                foreach (KeyValuePair<string, float> inv in b.mInvokes.ToArray())
                {
                    if (inv.Value <= Time.time && b.mInvokes.Remove(inv) && Runs(b))
                    {
                        Guard(() => b.GetType().GetMethod(inv.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(b, null));
                    }
                }
            }
            foreach (MonoBehaviour b in all)
            {
                if (b.mStarted && Runs(b)) Call(b, "LateUpdate");
            }
            FlushDestroys();
        }

        /// <summary>Steps frames until the given seconds of game time have passed.</summary>
        public static void Run(float seconds)
        {
            double end = Time.timeAsDouble + seconds;
            do
            {
                Step();
            } while (Time.timeAsDouble < end && !QuitRequested);
        }

        /// <summary>Destroys everything and resets time: a new, empty scene.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots.ToArray()) DestroyNow(go);
            Roots.Clear();
            sDestroyQueue.Clear();
            Errors.Clear();
            QuitRequested = false;
            Time.ResetClock();
        }

        /// <summary>Runs game code as the engine does: an exception is logged, not thrown.</summary>
        public static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
            }
        }

        private static bool Runs(MonoBehaviour b)
        {
            return !b.mDestroyed && b.enabled && b.mGameObject.mInScene && b.mGameObject.activeInHierarchy;
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject root in Roots.ToArray()) Collect(root, list);
            return list;
        }

        private static void Collect(GameObject go, List<MonoBehaviour> list)
        {
            if (!go.mActiveSelf) return;
            foreach (Component c in go.mComponents)
            {
                if (c is MonoBehaviour mb) list.Add(mb);
            }
            foreach (Transform child in go.mTransform.mChildren.ToArray()) Collect(child.mGameObject, list);
        }

        internal static void Call(MonoBehaviour b, string message)
        {
            MethodInfo m = FindMessage(b.GetType(), message);
            if (m != null) Guard(() => m.Invoke(b, null));
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            lock (sMessages)
            {
                if (!sMessages.TryGetValue(type, out Dictionary<string, MethodInfo> map))
                {
                    map = new Dictionary<string, MethodInfo>();
                    sMessages[type] = map;
                }
                if (!map.TryGetValue(message, out MethodInfo found))
                {
                    for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                        if (found != null) break;
                    }
                    map[message] = found;
                }
                return found;
            }
        }

        /// <summary>Calls Awake, OnEnable or OnDisable on one behaviour as its state now asks.</summary>
        internal static void Refresh(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour b) || b.mDestroyed) return;
            GameObject go = b.mGameObject;
            bool active = go.mInScene && go.activeInHierarchy;
            if (active && !b.mAwoken)
            {
                b.mAwoken = true;
                Call(b, "Awake");
            }
            bool run = active && b.enabled && !b.mDestroyed;
            if (run && !b.mOnEnabled)
            {
                b.mOnEnabled = true;
                Call(b, "OnEnable");
            }
            else if (!run && b.mOnEnabled)
            {
                b.mOnEnabled = false;
                Call(b, "OnDisable");
            }
            if (!go.activeInHierarchy) b.StopAllCoroutines();
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                if (c is Behaviour b) Refresh(b);
            }
            foreach (Transform child in go.mTransform.mChildren.ToArray()) RefreshTree(child.mGameObject);
        }

        internal static void MarkInScene(GameObject go, bool inScene)
        {
            go.mInScene = inScene;
            foreach (Transform child in go.mTransform.mChildren) MarkInScene(child.mGameObject, inScene);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj == null) return;
            sDestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        /// <summary>Carries out the Destroy calls that are due.</summary>
        public static void FlushDestroys()
        {
            foreach (KeyValuePair<Object, float> p in sDestroyQueue.ToArray())
            {
                if (p.Value <= Time.time)
                {
                    sDestroyQueue.Remove(p);
                    DestroyNow(p.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.mTransform.mChildren.ToArray()) DestroyNow(child.mGameObject);
                foreach (Component c in go.mComponents.ToArray()) DestroyComponent(c);
                if (go.mTransform.mParent != null) go.mTransform.mParent.mChildren.Remove(go.mTransform);
                Roots.Remove(go);
                go.mDestroyed = true;
            }
            else if (obj is Transform t)
            {
                // Destroying a Transform destroys its whole GameObject here. Unity refuses with an
                // error and destroys nothing.
                DestroyNow(t.mGameObject);
            }
            else if (obj is Component c)
            {
                c.mGameObject.mComponents.Remove(c);
                DestroyComponent(c);
            }
            else
            {
                obj.mDestroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.mOnEnabled)
                {
                    b.mOnEnabled = false;
                    Call(b, "OnDisable");
                }
                b.StopAllCoroutines();
                if (b.mAwoken) Call(b, "OnDestroy");
            }
            c.mDestroyed = true;
        }

        /// <summary>Application.Quit: OnApplicationQuit to every behaviour, then the host stops.</summary>
        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (MonoBehaviour b in ActiveBehaviours()) Call(b, "OnApplicationQuit");
        }
    }
}
