// Stand-in for the Unity engine: UnityEvent and UnityAction (listeners added at run time only)
// and the EventSystems interfaces.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Imitates UnityEvent and the EventSystems types; listeners are kept in plain lists and called
    /// in the order they were added.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        public abstract int GetPersistentEventCount();
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> mCalls = new List<UnityAction>();

        public void AddListener(UnityAction call) { mCalls.Add(call); }
        public void RemoveListener(UnityAction call) { mCalls.Remove(call); }
        public void RemoveAllListeners() { mCalls.Clear(); }
        /// <summary>
        /// Always 0 here, also in the generic event, while Unity counts the listeners set up in the
        /// Inspector.
        /// </summary>
        public override int GetPersistentEventCount() { return 0; }
        internal int ListenerCount { get { return mCalls.Count; } }

        public void Invoke()
        {
            foreach (UnityAction a in mCalls.ToArray()) a();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> mCalls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { mCalls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { mCalls.Remove(call); }
        public void RemoveAllListeners() { mCalls.Clear(); }
        public override int GetPersistentEventCount() { return 0; }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in mCalls.ToArray()) a(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerPress { get; set; }
        public int clickCount { get; set; } = 1;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        /// <summary>
        /// Always false here, whereas Unity reports whether the current pointer is over an object
        /// handled by the event system.
        /// </summary>
        public bool IsPointerOverGameObject() { return false; }
    }
}
