using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Scroll rect that a recycling list can steer: it drags the content from where the drag
    /// started, and lets the list change the movement type and shift the drag's start and previous
    /// positions when it moves rows, so the move does not show under the finger. Sticky elements
    /// register with it.
    /// </summary>
    public class InfiniteScrollRect : ScrollRect
    {
        // The point of the viewport the sticky elements are measured from.
        public Transform stickyObject;

        private List<InfiniteScrollStickyElement> m_StickyElements = new List<InfiniteScrollStickyElement>();
        private Vector2 m_PointerStartPosition;
        private Vector2 m_ContentStartPosition;
        private Vector2 m_PrevPosition;

        public void AddStickyElement(InfiniteScrollStickyElement _element)
        {
            m_StickyElements.Add(_element);
        }

        public void DelStickyElement(InfiniteScrollStickyElement _element)
        {
            m_StickyElements.Remove(_element);
        }

        public void AlterMovementType(MovementType _movementType)
        {
            movementType = _movementType;
        }

        public void AlterContentStartPosition(Vector2 _offset)
        {
            m_ContentStartPosition = m_ContentStartPosition + _offset;
        }

        public void AlterPrevPosition(Vector2 _offset)
        {
            m_PrevPosition = m_PrevPosition + _offset;
        }

        /// <summary>
        /// Where this drag event takes the content, from where it was at the last frame.
        /// </summary>
        public Vector2 GetDragDirection(PointerEventData eventData)
        {
            return m_ContentStartPosition + (eventData.position - m_PointerStartPosition) - m_PrevPosition;
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            m_PointerStartPosition = eventData.position;
            m_ContentStartPosition = content.anchoredPosition;
        }

        public override void OnDrag(PointerEventData eventData)
        {
            SetContentAnchoredPosition(m_ContentStartPosition + (eventData.position - m_PointerStartPosition));
        }

        protected override void LateUpdate()
        {
            m_PrevPosition = content.anchoredPosition;
        }
    }
}
