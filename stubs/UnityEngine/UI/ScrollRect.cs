// Stand-in for Unity's UI ScrollRect and the event types its drag handlers take: the game moves the content itself.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public float scrollSensitivity = 1f;

        // Dragging is not simulated: no pointer drags reach the UI here.
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
