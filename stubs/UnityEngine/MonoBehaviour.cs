// Stand-in for the Unity engine: MonoBehaviour with coroutines and Invoke, and the yield
// instructions. EngineLoop calls the messages (Awake, OnEnable, Start, Update, ...) and resumes
// coroutines once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates MonoBehaviour: each coroutine runs as a Coroutine object that keeps a stack of
    /// nested enumerators and what the top one waits on, and Invoke records a method name with the
    /// time it falls due.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mOnEnabled;
        internal bool mStarted;
        internal readonly List<Coroutine> mCoroutines = new List<Coroutine>();
        internal readonly List<KeyValuePair<string, float>> mInvokes = new List<KeyValuePair<string, float>>();

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mGameObject.activeInHierarchy || !mGameObject.mInScene)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine, null);
            mCoroutines.Add(co);
            co.Resume();
            return co;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
            Coroutine co = StartCoroutine(routine);
            if (co != null) co.mMethodName = methodName;
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in mCoroutines.ToArray())
            {
                if (co.mRoot == routine) co.Stop();
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in mCoroutines.ToArray())
            {
                if (co.mMethodName == methodName) co.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in mCoroutines.ToArray()) co.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            mInvokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
        }

        public void CancelInvoke() { mInvokes.Clear(); }

        public void CancelInvoke(string methodName) { mInvokes.RemoveAll(p => p.Key == methodName); }

        public bool IsInvoking(string methodName) { return mInvokes.Exists(p => p.Key == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float mUntil;
        public WaitForSecondsRealtime(float time) { mUntil = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < mUntil; } }
    }

    /// <summary>
    /// Resume has no case for this type, so it ends the step like a null yield and the coroutine
    /// goes on at its next once-a-frame resume; Unity resumes it at the end of the same frame.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Handled like a null yield as well, not tied to a physics step as in Unity.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> mPredicate;
        public WaitUntil(Func<bool> predicate) { mPredicate = predicate; }
        public override bool keepWaiting { get { return !mPredicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> mPredicate;
        public WaitWhile(Func<bool> predicate) { mPredicate = predicate; }
        public override bool keepWaiting { get { return mPredicate(); } }
    }

    /// <summary>
    /// A running coroutine: a stack of enumerators (a nested IEnumerator runs inside its caller)
    /// and what the top one waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoot;
        internal string mMethodName;
        private readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        private float mWaitUntil = -1f;
        private Coroutine mWaitFor;
        private CustomYieldInstruction mCustom;
        internal bool mDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            mOwner = owner;
            mRoot = routine;
            mMethodName = methodName;
            mStack.Push(routine);
        }

        internal void Stop()
        {
            mDone = true;
            mOwner.mCoroutines.Remove(this);
        }

        internal bool Waiting
        {
            get
            {
                if (mWaitUntil >= 0f && Time.time < mWaitUntil) return true;
                if (mWaitFor != null && !mWaitFor.mDone) return true;
                if (mCustom != null && mCustom.keepWaiting) return true;
                return false;
            }
        }

        /// <summary>Runs the coroutine until its next yield.</summary>
        internal void Resume()
        {
            mWaitUntil = -1f;
            mWaitFor = null;
            mCustom = null;
            while (!mDone)
            {
                IEnumerator top = mStack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    mStack.Pop();
                    if (mStack.Count == 0) Stop();
                    continue;
                }
                object cur = top.Current;
                if (cur is WaitForSeconds w)
                {
                    mWaitUntil = Time.time + w.mSeconds;
                    return;
                }
                if (cur is Coroutine c)
                {
                    mWaitFor = c;
                    return;
                }
                if (cur is CustomYieldInstruction cy)
                {
                    mCustom = cy;
                    return;
                }
                if (cur is IEnumerator e2)
                {
                    mStack.Push(e2);
                    continue;
                }
                return;
            }
        }
    }
}
