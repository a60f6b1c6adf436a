// Stand-in for Unity's event system (UnityEngine.EventSystems): a hit test of the pointer against
// the active UI rects (topmost first), and the pointer events a touch or the mouse sends to the
// handlers under it: down, up, click, enter, exit and drag.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public bool dragging;
        internal GameObject press, click, drag, enter;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        public int pixelDragThreshold = 10;
        PointerEventData pointer;
        GameObject hover;

        void OnEnable() => current = this;

        void OnDisable()
        {
            if (current == this) current = null;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Hits come from every active Graphic that is a raycast target, topmost last in
            // hierarchy order. No canvas, raycaster, sorting order, CanvasGroup or mask is
            // consulted, unlike Unity, whose GraphicRaycaster orders hits by canvas and depth.
            foreach (GameObject go in Host.HierarchyOrder().Reverse())
            {
                if (!go.activeInHierarchy || !(go.transform is RectTransform rt)) continue;
                Graphic g = go.GetComponent<Graphic>();
                if (g == null || !g.enabled || !g.raycastTarget) continue;
                if (rt.WorldRect().Contains(eventData.position)) raycastResults.Add(new RaycastResult { gameObject = go });
            }
        }

        public bool IsPointerOverGameObject() => Top(Input.mousePosition) != null;

        GameObject Top(Vector2 position)
        {
            var hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = position }, hits);
            return hits.Count > 0 ? hits[0].gameObject : null;
        }

        // The first object from go up its parents that has an active handler of type T.
        static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go?.transform; t != null; t = t.parent)
                if (t.gameObject.components.Any(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled))) return t.gameObject;
            return null;
        }

        static GameObject Execute<T>(GameObject go, Action<T> call)
        {
            GameObject target = Handler<T>(go);
            if (target == null) return null;
            // Every handler of type T on the target is called, disabled ones included, while
            // Unity's ExecuteEvents skips components that are not active and enabled.
            foreach (T h in target.GetComponents<T>())
            {
                try { call(h); } catch (Exception e) { Host.Error(e); }
            }
            return target;
        }

        void SetHover(GameObject over, PointerEventData data)
        {
            // Enter and exit reach only the nearest object with a handler, while Unity sends them
            // to each object up the hierarchy from the old and new objects to their common parent.
            GameObject now = Handler<IPointerEnterHandler>(over) ?? Handler<IPointerExitHandler>(over) ?? over;
            if (now == hover) return;
            if (hover != null) Execute<IPointerExitHandler>(hover, h => h.OnPointerExit(data));
            hover = now;
            if (hover != null) Execute<IPointerEnterHandler>(hover, h => h.OnPointerEnter(data));
        }

        void Update()
        {
            if (current != this) return;
            bool touch = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
            Vector2 pos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                pointer = new PointerEventData(this) { position = pos, pressPosition = pos };
                GameObject hit = Top(pos);
                SetHover(hit, pointer);
                pointer.press = Execute<IPointerDownHandler>(hit, h => h.OnPointerDown(pointer));
                pointer.click = Handler<IPointerClickHandler>(hit);
                pointer.drag = Handler<IDragHandler>(hit);
            }
            else if (pointer != null && Input.GetMouseButton(0))
            {
                pointer.delta = pos - pointer.position;
                pointer.position = pos;
                SetHover(Top(pos), pointer);
                if (pointer.drag != null && !pointer.dragging && Vector2.Distance(pos, pointer.pressPosition) >= pixelDragThreshold)
                {
                    pointer.dragging = true;
                    Execute<IBeginDragHandler>(pointer.drag, h => h.OnBeginDrag(pointer));
                }
                if (pointer.dragging && pointer.delta != Vector2.zero) Execute<IDragHandler>(pointer.drag, h => h.OnDrag(pointer));
            }
            else if (!touch)
            {
                SetHover(Top(pos), new PointerEventData(this) { position = pos });
            }
            if (pointer != null && Input.GetMouseButtonUp(0))
            {
                PointerEventData p = pointer;
                pointer = null;
                p.position = pos;
                if (p.press != null) Execute<IPointerUpHandler>(p.press, h => h.OnPointerUp(p));
                if (!p.dragging && p.click != null && p.click == Handler<IPointerClickHandler>(Top(pos)))
                    Execute<IPointerClickHandler>(p.click, h => h.OnPointerClick(p));
                // No drop event is sent here, while Unity's input module also calls IDropHandler
                // on the object under the pointer when a drag ends.
                if (p.dragging) Execute<IEndDragHandler>(p.drag, h => h.OnEndDrag(p));
                if (touch) SetHover(null, p);
            }
        }
    }
}
