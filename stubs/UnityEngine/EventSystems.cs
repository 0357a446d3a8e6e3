// Stand-in for Unity's event system (UnityEngine.EventSystems): PointerEventData, the pointer and
// drag handler interfaces, and PointerInput, the dispatcher that the host and the tests use in place
// of an input module. Events reach handler components the way Unity's event system picks them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        internal PointerEventData() { }
        public GameObject pointerEnter;
        public GameObject pointerPress { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        internal GameObject pointerDrag;
        internal bool eligibleForClick, dragging;
    }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    /// <summary>
    /// One pointer, driven by the host. As in Unity: enter and exit go to every object from the
    /// target up to the root that has a handler; down, click and drop go up from the target to the
    /// first object with an enabled handler on an active object (ExecuteHierarchy); up goes to the
    /// object that took the down, click only when the press and release objects agree; begin drag,
    /// drag and end drag go to the first drag handler above the pressed object. One PointerEventData
    /// lives from the down to the up, so a long press can compare pointerEnter.
    /// </summary>
    public static class PointerInput
    {
        const int DragSteps = 5;
        static PointerEventData s_Data;
        static List<GameObject> s_Hovered = new List<GameObject>();

        /// <summary>Pointer enter, down, up, click, exit.</summary>
        public static void Click(GameObject target)
        {
            Down(target);
            Up(target);
        }

        /// <summary>Pointer enter and down; for a long press the host then runs frames and calls Up.</summary>
        public static void Down(GameObject target)
        {
            s_Data ??= new PointerEventData();
            Move(ScreenPosition(target), Vector2.zero);
            Hover(target);
            s_Data.eligibleForClick = true;
            s_Data.dragging = false;
            Input.SetMouseButton(0, true);
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(s_Data));
            s_Data.pointerPress = pressed ?? HandlerObject<IPointerClickHandler>(target);
            s_Data.pointerDrag = HandlerObject<IDragHandler>(target);
        }

        /// <summary>Pointer up on the pressed object, click if it is the click handler of target, then exit.</summary>
        public static void Up(GameObject target)
        {
            if (s_Data == null) { s_Data = new PointerEventData(); Move(ScreenPosition(target), Vector2.zero); }
            if (s_Data.pointerEnter != target)
            {
                Move(ScreenPosition(target), ScreenPosition(target) - s_Data.position);
                Hover(target);
            }
            Release(target);
        }

        /// <summary>Press on source, begin drag, drag towards dropTarget, release there: drop on dropTarget, end drag.</summary>
        public static void Drag(GameObject source, Func<GameObject> findDropTarget)
        {
            Down(source);
            GameObject dropTarget = null;
            for (int i = 1; i <= DragSteps; i++)
            {
                // The drop target is looked up once the drag has begun: it may show only then.
                if (i == 2) dropTarget = findDropTarget();
                Vector2 at = s_Data.position;
                Vector2 step = dropTarget == null ? Vector2.one : (ScreenPosition(dropTarget) - at) / (DragSteps - i + 1);
                Move(at + step, step);
                if (i == DragSteps) Hover(dropTarget);
                if (s_Data.pointerDrag == null) continue;
                if (!s_Data.dragging)
                {
                    Execute<IBeginDragHandler>(s_Data.pointerDrag, h => h.OnBeginDrag(s_Data));
                    s_Data.dragging = true;
                }
                if (s_Data.pointerPress != null && s_Data.pointerPress != s_Data.pointerDrag)
                {
                    Execute<IPointerUpHandler>(s_Data.pointerPress, h => h.OnPointerUp(s_Data));
                    s_Data.eligibleForClick = false;
                    s_Data.pointerPress = null;
                }
                Execute<IDragHandler>(s_Data.pointerDrag, h => h.OnDrag(s_Data));
            }
            Release(dropTarget);
        }

        static void Release(GameObject over)
        {
            var data = s_Data;
            Input.SetMouseButton(0, false);
            if (data.pointerPress != null)
                Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            GameObject clickHandler = HandlerObject<IPointerClickHandler>(over);
            if (data.eligibleForClick && data.pointerPress != null && data.pointerPress == clickHandler)
                Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
            if (data.pointerDrag != null && data.dragging)
                ExecuteHierarchy<IDropHandler>(over, h => h.OnDrop(data));
            data.eligibleForClick = false;
            data.pointerPress = null;
            if (data.pointerDrag != null && data.dragging)
                Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
            data.dragging = false;
            data.pointerDrag = null;
            Hover(null);
            s_Data = null;
        }

        static void Move(Vector2 position, Vector2 delta)
        {
            s_Data.position = position;
            s_Data.delta = delta;
            Input.mousePosition = position;
        }

        // Exit on the objects no longer under the pointer (child first), enter on the new ones.
        static void Hover(GameObject target)
        {
            var chain = new List<GameObject>();
            for (Transform t = target == null ? null : target.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            foreach (var go in s_Hovered.Where(g => !chain.Contains(g)).ToList())
                Execute<IPointerExitHandler>(go, h => h.OnPointerExit(s_Data));
            var entered = chain.Where(g => !s_Hovered.Contains(g)).ToList();
            s_Hovered = chain;
            s_Data.pointerEnter = target;
            foreach (var go in entered)
                Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(s_Data));
        }

        // A UI object's position is in screen units; a world object's goes through the main camera.
        static Vector2 ScreenPosition(GameObject go)
        {
            if (go.GetComponentInParent<Canvas>() != null || Camera.main == null) return go.transform.position;
            return Camera.main.WorldToScreenPoint(go.transform.position);
        }

        static List<T> Handlers<T>(GameObject go) where T : class =>
            go == null ? new List<T>() : go.GetComponents<Component>()
                .Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();
        static bool Execute<T>(GameObject go, Action<T> call) where T : class
        {
            var handlers = Handlers<T>(go);
            foreach (var h in handlers) call(h);
            return handlers.Count > 0;
        }
        static GameObject HandlerObject<T>(GameObject target) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }
        static GameObject ExecuteHierarchy<T>(GameObject target, Action<T> call) where T : class
        {
            GameObject go = HandlerObject<T>(target);
            if (go != null) Execute(go, call);
            return go;
        }
    }
}
