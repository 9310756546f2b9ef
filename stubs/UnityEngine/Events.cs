// Stand-in for Unity's UnityEvent and pointer event types (engine stand-in, not Unity's code):
// listener lists that Invoke calls in order, and the pointer handler interfaces with EventTrigger.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        /// <summary>A copy for Instantiate, with listeners on copied objects moved to the copies.</summary>
        internal UnityEventBase CloneFor(Cloner.Map map)
        {
            var e = (UnityEventBase)MemberwiseClone();
            e.calls = new List<Delegate>();
            foreach (var d in calls) e.calls.Add(Cloner.Rebind(d, map));
            return e;
        }
    }

    /// <summary>
    /// Only AddListener and Invoke are present; Unity's UnityEvent also offers RemoveListener,
    /// RemoveAllListeners and listeners set up in the Inspector.
    /// </summary>
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var d in calls.ToArray()) ((UnityAction)d)(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (var d in calls.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>Nothing is routed through it here; it only exists for BaseEventData's constructor.</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        void OnEnable() { current = this; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The EventSystem argument is ignored; Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public InputButton button;
        public Vector2 position;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4 }

    /// <summary>Passes each pointer event to the entries registered for its type.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        List<Entry> entries = new List<Entry>();

        public List<Entry> triggers { get => entries; set => entries = value; }

        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in entries.ToArray())
                if (e.eventID == id) e.callback?.Invoke(data);
        }

        /// <summary>
        /// There is no OnPointerClick handler, so entries of type PointerClick are never run;
        /// Unity's EventTrigger also handles clicks, drags, scrolling and selection.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);

        internal override void AfterCopy(Component source, Cloner.Map map)
        {
            entries = new List<Entry>();
            foreach (var e in ((EventTrigger)source).entries)
                entries.Add(new Entry { eventID = e.eventID, callback = (TriggerEvent)e.callback?.CloneFor(map) });
        }
    }
}
