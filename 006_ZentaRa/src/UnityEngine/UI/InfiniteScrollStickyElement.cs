/*
 * Keeps track of UI elements under an InfiniteScrollRect's content and measures, in
 * canvas-unscaled units, where each sits relative to the scroll rect's stickyObject. An enabled
 * element registers itself with the parent scroll rect through AddStickyElement and unregisters in
 * OnDisable. The cached parent references double as the registered flag, so StickyPoint and
 * Reachable return defaults while they are null. Reachable turns viewport and content geometry
 * into AsymmetricRect edge distances and compares them. StickyWindow is a separate angle test: it
 * tells whether a direction lies within a given half-angle of a reference vector.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public struct StickyWindow
    {
        delegate bool CheckAngleDlgt(float l, float angle, float u);
        private CheckAngleDlgt checkAngle;
        private float m_alpha_u, m_alpha_l;

        /// <summary>
        /// Stores the window as a lower and an upper angle wrapped into about -π..π. When wrapping
        /// pushes the upper bound below zero and the lower bound above zero, the window straddles
        /// ±π, so the test becomes an "or". Example: vec (-1,0) gives π, and alpha 0.5 gives u =
        /// 0.5-π ≈ -2.64 and l = π-0.5 ≈ 2.64, so angles ≥ 2.64 or ≤ -2.64 match.
        /// </summary>
        public StickyWindow(Vector2 vec, float alpha)
        {
            var ang = vectorAngle(vec);
            m_alpha_u = ang + alpha;
            m_alpha_l = ang - alpha;

            if (m_alpha_u > Mathf.PI) m_alpha_u -= 2 * Mathf.PI;
            if (m_alpha_l < -Mathf.PI) m_alpha_l += 2 * Mathf.PI;

            if (m_alpha_u < 0 && 0 < m_alpha_l)
                checkAngle = (float l, float angle, float u) => angle <= u || l <= angle;
            else
                checkAngle = (float l, float angle, float u) => l <= angle && angle <= u;
        }

        /// <summary>
        /// Works like Atan2: it adds π·sign(y) when x is negative, and adds nothing otherwise
        /// because Mathf.Sign returns 1 for zero. Example: (-1,1) gives -π/4 + π = 3π/4, and
        /// (-1,-1) gives π/4 - π = -3π/4.
        /// </summary>
        public static float vectorAngle(Vector2 vec)
        {
            // Since -0 equals 0, this turns a negative zero into positive zero. y/x is then
            // ±infinity with y's sign, and Atan yields +π/2 for upward vectors instead of -π/2.
            vec.x = (vec.x == -0 ? 0 : vec.x);
            return Mathf.Atan(vec.y / vec.x)
                   + (Mathf.PI *
                      (1 - Mathf.Sign(vec.x)) * Mathf.Sign(vec.y) / 2);
        }
        public bool VectorInWindow(Vector2 vec)
        {
            var ang = vectorAngle(vec);
            return checkAngle(m_alpha_l, ang, m_alpha_u);
        }
    }
    
    /// <summary>
    /// Inifinite Scroll Sticky Element Behaviour
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    [AddComponentMenu("UI/Scroll Sticky Element", 38), ExecuteInEditMode]
    [SelectionBase]
    public class InfiniteScrollStickyElement : UIBehaviour
    {
        [NonSerialized]
        private InfiniteScrollRect m_parentScrollRect;
        [NonSerialized]
        private Canvas m_parentCanvas;

        /// <summary>
        /// Registers only when a Canvas and an InfiniteScrollRect are both found above and this
        /// transform lies under the scroll rect's content. Otherwise both references are cleared,
        /// which StickyPoint and Reachable read as unregistered.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            m_parentScrollRect = GetComponentInParent<InfiniteScrollRect>();
            m_parentCanvas = GetComponentInParent<Canvas>();
            if ((null != m_parentCanvas) &&
                (null != m_parentScrollRect) &&
                transform.IsChildOf(m_parentScrollRect.content))
            {
                m_parentScrollRect.AddStickyElement(this);
            }
            else
            {
                m_parentScrollRect = null;
                m_parentCanvas = null;
            }
        }

        protected override void OnDisable()
        {
            // Unregisters only if OnEnable registered, then clears the references so that a later
            // enable looks them up afresh.
            if (null != m_parentScrollRect)
            {
                m_parentScrollRect.DelStickyElement(this);
                m_parentScrollRect = null;
                m_parentCanvas = null;
            }

            base.OnDisable();
        }

        /// <summary>
        /// Returns the offset from the scroll rect's stickyObject to this element in world space,
        /// divided per axis by content.lossyScale/content.localScale, the scale contributed by the
        /// content's ancestors. If that ratio is exactly (1,1,1), UnscaledInverseTransform divides
        /// by the canvas scale instead.
        /// </summary>
        public virtual Vector2 StickyPoint()
        {
            if ((null != m_parentCanvas) &&
                (null != m_parentScrollRect) &&
                (null != m_parentScrollRect.content))
            {
                Vector3 localScale = m_parentScrollRect.content.transform.localScale;
                Vector3 unscale    = m_parentScrollRect.content.transform.lossyScale;
                Vector3 scale      = new Vector3(1 / localScale.x, 1 / localScale.y, 1 / localScale.z);
                return (Vector2)(UnscaledInverseTransform(
                            m_parentScrollRect.stickyObject.position,
                            this.transform.position,
                            Vector3.Scale(unscale, scale)));
            }
            return Vector2.zero;
        }

        /// <summary>
        /// Compares the room on each side. The four distances from the stickyObject to the viewport
        /// edges must each be strictly smaller than the matching distances from this element to the
        /// content edges. An Unrestricted scroll rect always passes.
        /// </summary>
        public bool Reachable()
        {
            if ((null == m_parentCanvas) ||
                (null == m_parentScrollRect) ||
                (null == m_parentScrollRect.content) ||
                (null == m_parentScrollRect.viewport))
            {
                return false;
            }
            if (InfiniteScrollRect.MovementType.Unrestricted == m_parentScrollRect.movementType)
            {
                return true;
            }

            Rect v = m_parentScrollRect.viewport.rect;
            Rect c = m_parentScrollRect.content.rect;

            // Brings both rects into canvas-unscaled units so they match the offsets b and d
            // computed below.
            LocallyScaleRect(ref v, m_parentScrollRect.viewport.transform.lossyScale);
            LocallyScaleRect(ref c, m_parentScrollRect.content.transform.lossyScale);

            Vector2 b = (Vector2)(UnscaledInverseTransform(
                            m_parentScrollRect.viewport.transform.position,
                            m_parentScrollRect.stickyObject.transform.position,
                            Vector3.one));
            Vector2 d = (Vector2)(UnscaledInverseTransform(
                            m_parentScrollRect.content.transform.position,
                            this.transform.position,
                            Vector3.one));

            //-v.center:= center point in local view coordinate system
            //ap.w,h := area width/height
            var ap = new AsymmetricRect(b - v.position, v.width, v.height);
            //c.center := locale center point of content coordinate system
            //ac.w,h := content width/height
            var ac = new AsymmetricRect(d - c.position, c.width, c.height);

            return ap < ac;
        }

        /// <summary>
        /// Divides the world offset point - origin per axis by unscaleFactor. Passing Vector3.one
        /// selects the canvas lossy scale as the divisor, which needs m_parentCanvas; callers check
        /// it first.
        /// </summary>
        private Vector3 UnscaledInverseTransform(Vector3 origin, Vector3 point, Vector3 unscaleFactor)
        {
            Vector3 scale;
            if (Vector3.one == unscaleFactor)
            {
                Vector3 unscale = m_parentCanvas.transform.lossyScale;
                scale = new Vector3(1 / unscale.x, 1 / unscale.y, 1 / unscale.z);
            }
            else
            {
                scale = new Vector3(1 / unscaleFactor.x, 1 / unscaleFactor.y, 1 / unscaleFactor.z);
            }
            return Vector3.Scale(scale, point - origin);
        }

        /// <summary>
        /// Multiplies the rect's min and max by lossyScale relative to the canvas scale. Example: a
        /// canvas scale of 2 and a viewport lossy scale of 2 give a factor of 1, and the rect is
        /// unchanged.
        /// </summary>
        private void LocallyScaleRect(ref Rect origin, Vector3 lossyScale)
        {
            Vector3 unscale    = m_parentCanvas.transform.lossyScale;
            Vector3 unscale_xy = new Vector3(1 / unscale.x, 1 / unscale.y, 1 / unscale.z);
            lossyScale         = Vector3.Scale(unscale_xy, lossyScale);

            origin.min = (Vector2)Vector3.Scale(lossyScale, (Vector3)origin.min);
            origin.max = (Vector2)Vector3.Scale(lossyScale, (Vector3)origin.max);
        }
    }

    /// <summary>
    /// pivotPosition is the pivot's offset from the rect's lower-left corner. left and bottom are
    /// the pivot's distances to those edges, and right and top are what remains of width and
    /// height. Example: pivot (30,10), width 100 and height 50 give left 30, right 70, bottom 10
    /// and top 40.
    /// </summary>
    public struct AsymmetricRect
    {
        private float left, right, top, bottom;

        public AsymmetricRect(Vector2 pivotPosition, float width, float hight)
        {
            left   = pivotPosition.x;
            bottom = pivotPosition.y;
            right  = width - left;
            top    = hight - bottom;
        }

        /// <summary>
        /// True only when all four distances are strictly smaller. A tie on any side gives false,
        /// so it can happen that neither a &lt; b nor b &lt; a holds.
        /// </summary>
        public static bool operator <(AsymmetricRect smallRect, AsymmetricRect bigRect)
        {
            if ((smallRect.left   < bigRect.left)   &&
                (smallRect.right  < bigRect.right)  &&
                (smallRect.top    < bigRect.top)    &&
                (smallRect.bottom < bigRect.bottom))
            {
                return true;
            }
            return false;
        }
        public static bool operator >(AsymmetricRect bigRect, AsymmetricRect smallRect)
        {
            return smallRect < bigRect;
        }
    }
}
