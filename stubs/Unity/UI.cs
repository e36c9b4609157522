// Stand-in for UnityEngine.UI, UnityEngine.EventSystems and TMPro: plain widgets that keep their
// values, and pointer events that the host sends to a named object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color colore = Color.white;
        public virtual Color color { get => colore; set => colore = value; }
        public virtual void SetMaterialDirty() { }
        public virtual void SetVerticesDirty() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); vh.AddQuad(); }
        /// <summary>What the renderer would draw: the mesh the graphic fills.</summary>
        public VertexHelper Mesh() { VertexHelper vh = new VertexHelper(); OnPopulateMesh(vh); return vh; }
    }

    public class VertexHelper
    {
        public int currentVertCount { get; private set; }
        public void Clear() => currentVertCount = 0;
        internal void AddQuad() => currentVertCount += 4;
    }

    public class Image : Graphic { public Sprite sprite; }
    public class Text : Graphic { public string text = ""; public int fontSize = 14; }
    public class Canvas : Behaviour { }
    public class GraphicRaycaster : Behaviour { }

    public class Toggle : MonoBehaviour, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool acceso;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn
        {
            get => acceso;
            set { if (acceso == value) return; acceso = value; onValueChanged.Invoke(value); }
        }
        /// <summary>
        /// Any click flips the value, while Unity's Toggle acts only on a left click when the
        /// toggle is active and interactable, and it also respects a toggle group.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => isOn = !isOn;
    }

    public class Scrollbar : MonoBehaviour, IDragHandler
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        [SerializeField] float valore;
        public ScrollEvent onValueChanged = new ScrollEvent();
        public float value
        {
            get => valore;
            set { value = Mathf.Clamp01(value); if (valore == value) return; valore = value; onValueChanged.Invoke(value); }
        }
        /// <summary>Dragging the handle moves the value by the drag over the bar's height.</summary>
        public void OnDrag(PointerEventData eventData)
        {
            float altezza = transform is RectTransform r ? r.sizeDelta.y : 100;
            // Unity's Scrollbar instead follows the pointer's position on the track and divides by
            // the track length left after the handle's size, not by the full height.
            value += eventData.delta.y / altezza;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
    }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public enum EventTriggerType { PointerDown = 2, PointerUp = 3 }

    /// <summary>Runs its entries' callbacks on the pointer events it receives.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable] public class Entry { public EventTriggerType eventID; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers = new List<Entry>();
        /// <summary>
        /// Only PointerDown and PointerUp entries can run, because Unity's other trigger types have
        /// no handler here.
        /// </summary>
        void Esegui(EventTriggerType tipo, BaseEventData d) { foreach (Entry e in triggers.Where(e => e.eventID == tipo)) e.callback.Invoke(d); }
        public void OnPointerDown(PointerEventData eventData) => Esegui(EventTriggerType.PointerDown, eventData);
        public void OnPointerUp(PointerEventData eventData) => Esegui(EventTriggerType.PointerUp, eventData);
    }

    /// <summary>The event system's part: sends a pointer event to the handlers on an object, unless a
    /// disabled GraphicRaycaster or Canvas above it stops it, or the object is inactive.</summary>
    public static class ExecuteEvents
    {
        public static bool Execute<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            for (Transform t = target.transform; t != null; t = t.parent)
                if (t.GetComponent<UI.GraphicRaycaster>() is UI.GraphicRaycaster g && !g.enabled || t.GetComponent<UI.Canvas>() is UI.Canvas c && !c.enabled)
                    return false;
            List<T> gestori = target.componenti.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
            foreach (T h in gestori) functor(h, data);
            return gestori.Count > 0;
        }
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility { }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
        public float fontSize = 36;
        public bool richText = true;
    }
    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : UnityEngine.MonoBehaviour
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [UnityEngine.SerializeField] string testo = "";
        public bool richText = true;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public string text
        {
            get => testo;
            set { value = value ?? ""; if (testo == value) return; testo = value; onValueChanged.Invoke(value); }
        }
    }
}
