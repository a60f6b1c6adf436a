// Stand-in for Unity's UI system (UnityEngine.UI) and UnityEngine.Events: images, texts,
// buttons, toggles and the scroll rect, with the state the scripts read and write, and UnityEvent
// with inspector-style persistent calls (cloned with their targets) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal readonly List<(Object target, string method, object argument)> persistent = new List<(Object, string, object)>();
        internal readonly List<UnityAction> listeners = new List<UnityAction>();

        // What the inspector would hold: call target.method(argument) on Invoke.
        public void AddPersistentListener(Object target, string method, object argument = null) => persistent.Add((target, method, argument));

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (var (target, method, argument) in persistent.ToArray())
            {
                if (target == null) continue;
                int args = argument == null ? 0 : 1;
                MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args);
                try { m.Invoke(target, argument == null ? null : new[] { argument }); }
                catch (Exception e) { Host.Error(e); }
            }
            foreach (UnityAction call in listeners.ToArray())
            {
                try { call(); } catch (Exception e) { Host.Error(e); }
            }
        }

        // Runtime listeners are not serialized, so a clone keeps only the persistent calls.
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var (target, method, argument) in persistent)
                copy.persistent.Add((target != null && map.TryGetValue(target, out Object t) ? t : target, method, argument));
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        public Sprite sprite;
        public Type type;
        public FillMethod fillMethod;
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }

        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// This is a plain field here, so setting it fires no event and updates no graphic, unlike
        /// Unity's isOn, which invokes onValueChanged.
        /// </summary>
        public bool isOn;
    }

    public class Scrollbar : Selectable { }

    public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public Scrollbar horizontalScrollbar;
        public Scrollbar verticalScrollbar;

        RectTransform View => transform as RectTransform;

        float HiddenLength => content.rect.width - View.rect.width;
        float ContentMin => content.localPosition.x + content.rect.xMin;

        // 0 puts the content's left edge on the view's left edge, 1 its right edge on the view's right.
        public float horizontalNormalizedPosition
        {
            get => HiddenLength == 0 ? 0 : (View.rect.xMin - ContentMin) / HiddenLength;
            set
            {
                float wanted = View.rect.xMin - value * HiddenLength;
                Vector3 p = content.localPosition;
                content.localPosition = new Vector3(p.x + wanted - ContentMin, p.y, p.z);
            }
        }

        /// <summary>
        /// Beginning and ending a drag do nothing, so there is no inertia or elastic bounce after
        /// release, unlike Unity's default ScrollRect.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData) { }
        public void OnEndDrag(PointerEventData eventData) { }

        public void OnDrag(PointerEventData eventData)
        {
            // Only horizontal dragging is handled; this stub has no vertical field and never
            // scrolls vertically, unlike Unity's ScrollRect.
            if (!horizontal || content == null) return;
            // The finger's travel in the view's units, kept within the scroll range (clamped movement).
            Vector3 p = content.localPosition;
            content.localPosition = new Vector3(p.x + eventData.delta.x / View.lossyScale.x, p.y, p.z);
            if (HiddenLength > 0) horizontalNormalizedPosition = Mathf.Clamp01(horizontalNormalizedPosition);
        }
    }
}
