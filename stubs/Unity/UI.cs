// Stand-in for the Unity UI API (headless), not Unity's code: UnityEngine.UI, .EventSystems and .Events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal readonly List<UnityAction> calls = new List<UnityAction>();
        public void RemoveAllListeners() { calls.Clear(); }
    }

    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in calls.ToList()) call(); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public struct RaycastResult
    {
        public GameObject gameObject { get; }
    }

    public class PointerEventData
    {
        public GameObject pointerDrag { get; }
        public bool dragging { get; }
        public Vector2 position { get; }
        public RaycastResult pointerCurrentRaycast { get; }
    }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public Rect GetPixelAdjustedRect() { return rectTransform.rect; }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, where it marks the graphic so its mesh is
        /// rebuilt before the next render.
        /// </summary>
        public virtual void SetVerticesDirty() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced }
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get; set; } = 1;
        public bool preserveAspect { get; set; }
        public virtual float preferredHeight { get { return sprite != null ? sprite.textureRect.height : 0; } }
    }

    public class Text : MaskableGraphic
    {
        string m_text = "";
        public virtual string text { get { return m_text; } set { m_text = value; if (Headless.Host.TextSet != null) Headless.Host.TextSet(this, value); } }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        Image m_image;
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white };
        // The target graphic: the Image beside it, as a scene's button has.
        public Image image { get { return m_image ?? (m_image = GetComponent<Image>() ?? gameObject.AddComponent<Image>()); } }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, where it makes this the EventSystem's selected
        /// object.
        /// </summary>
        public virtual void Select() { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
        /// <summary>
        /// Always false in this stub, unlike Unity, which reports whether the field has keyboard
        /// focus.
        /// </summary>
        public bool isFocused { get { return false; } }
    }

    public class ContentSizeFitter : UIBehaviour { }

    public class LayoutElement : UIBehaviour
    {
        public virtual float minWidth { get; set; } = -1;
        public virtual float minHeight { get; set; } = -1;
        public virtual float preferredWidth { get; set; } = -1;
        public virtual float preferredHeight { get; set; } = -1;
        public virtual float flexibleHeight { get; set; } = -1;
    }

    public class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
        public virtual float preferredWidth { get { return Preferred(true); } }
        public virtual float preferredHeight { get { return Preferred(false); } }

        // Padding plus the active children's preferred sizes (a LayoutElement's, else their rects'): summed with spacing
        // along the group's axis, the largest across it.
        float Preferred(bool x)
        {
            float[] sizes = transform.kids.Where(k => k.gameObject.activeSelf).Select(k =>
            {
                LayoutElement e = k.GetComponent<LayoutElement>();
                float p = e == null ? -1 : x ? e.preferredWidth : e.preferredHeight;
                return p >= 0 ? p : x ? ((RectTransform)k).rect.width : ((RectTransform)k).rect.height;
            }).ToArray();
            HorizontalOrVerticalLayoutGroup line = this as HorizontalOrVerticalLayoutGroup;
            bool along = x ? this is HorizontalLayoutGroup : this is VerticalLayoutGroup;
            // A GridLayoutGroup is neither horizontal nor vertical, so it always takes the largest
            // child here, and its cellSize, spacing and constraint are never read. Unity sizes a
            // grid from those instead. The null `line` of a grid is never read, because `along` is
            // false for it.
            float content = sizes.Length == 0 ? 0 : along ? sizes.Sum() + line.spacing * (sizes.Length - 1) : sizes.Max();
            return content + (x ? padding.left + padding.right : padding.top + padding.bottom);
        }
    }

    public class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic }
        // The scene links a scroll view's content: a blank placeholder stands in for it.
        RectTransform m_content;
        public RectTransform content { get { return m_content ?? (m_content = (RectTransform)Headless.Host.Placeholder(this, typeof(RectTransform), "content")); } set { m_content = value; } }
        public RectTransform viewport { get; set; }
        public MovementType movementType { get; set; } = MovementType.Elastic;
        /// <summary>
        /// This method and the drag and scroll handlers below do nothing in this stub. In Unity
        /// they move the content, keep its inertia and pull it back elastically.
        /// </summary>
        protected virtual void LateUpdate() { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnScroll(PointerEventData data) { }
        protected virtual void SetContentAnchoredPosition(Vector2 position) { content.anchoredPosition = position; }
    }
}
