// Stand-in for UnityEngine.EventSystems: the UI raycast (graphics whose screen rectangles hold the
// point, topmost first) and the touch input module that sends pointer down, drag, up and click
// to the handlers found there.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        public EventSystem currentInputModule;
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public int index;
        public Vector2 screenPosition;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position, delta, pressPosition;
        public int pointerId;
        public bool dragging, eligibleForClick;
        public GameObject pointerPress, pointerDrag, rawPointerPress;
        public RaycastResult pointerCurrentRaycast, pointerPressRaycast;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentSystem;
        public static EventSystem current { get { return currentSystem != null ? currentSystem : null; } set { currentSystem = value; } }
        void OnEnable() { if (currentSystem == null) currentSystem = this; }
        void OnDisable() { if (currentSystem == this) currentSystem = null; }

        /// <summary>
        /// Results are appended without clearing the list first, unlike Unity, whose RaycastAll
        /// clears the list before filling it.
        /// </summary>
        public void RaycastAll(PointerEventData data, List<RaycastResult> results) { results.AddRange(Raycast(data.position)); }

        // The graphics under a screen point, topmost (drawn last, highest canvas order) first.
        public static List<RaycastResult> Raycast(Vector2 point)
        {
            var found = new List<(int order, int index, Graphic g)>();
            int index = 0;
            foreach (var scene in Engine.scenes.Concat(Engine.dontDestroyScene == null ? new SceneData[0] : new[] { Engine.dontDestroyScene }).ToList())
                foreach (var root in scene.roots.ToList())
                    Walk(root.transform, point, found, ref index, 0, true);
            return found.OrderByDescending(f => f.order).ThenByDescending(f => f.index)
                .Select((f, i) => new RaycastResult { gameObject = f.g.gameObject, index = i, screenPosition = point }).ToList();
        }

        static void Walk(Transform t, Vector2 point, List<(int, int, Graphic)> found, ref int index, int order, bool blocks)
        {
            var go = t.gameObject;
            if (go.destroyed || !go.activeSelf) return;
            var canvas = go.GetComponent<Canvas>();
            if (canvas != null && canvas.enabled) order = canvas.sortingOrder;
            var group = go.GetComponent<CanvasGroup>();
            if (group != null && !group.blocksRaycasts) blocks = false;
            index++;
            // A graphic is hit whenever its screen rectangle holds the point. Unity's
            // GraphicRaycaster also asks each graphic's own Raycast, which lets masks and alpha
            // hit testing reject the point; neither is applied here.
            if (blocks)
                foreach (var g in go.GetComponents<Graphic>())
                    if (g.enabled && g.raycastTarget && t is RectTransform rt && g.GetComponentInParent<Canvas>() != null && rt.ScreenRect().Contains(point))
                        found.Add((order, index, g));
            foreach (Transform c in t) Walk(c, point, found, ref index, order, blocks);
        }

        static T Handler<T>(GameObject go) where T : class
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.GetComponents<T>())
                    if (!(c is Behaviour b) || b.isActiveAndEnabled) return c;
            return null;
        }

        // The input module: finger 0 of Input drives the pointer events, once a frame.
        static PointerEventData pointer;
        internal static void Process()
        {
            if (Input.touchCount == 0) return;
            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                var hit = Raycast(touch.position).FirstOrDefault();
                pointer = new PointerEventData(current) { position = touch.position, pressPosition = touch.position, pointerId = touch.fingerId, pointerCurrentRaycast = hit, pointerPressRaycast = hit, eligibleForClick = true };
                var down = Handler<IPointerDownHandler>(hit.gameObject);
                if (down != null) Engine.Guard(() => down.OnPointerDown(pointer));
                var click = Handler<IPointerClickHandler>(hit.gameObject);
                pointer.pointerPress = down != null ? ((Component)down).gameObject : click != null ? ((Component)click).gameObject : null;
                pointer.rawPointerPress = hit.gameObject;
                var drag = Handler<IDragHandler>(hit.gameObject);
                pointer.pointerDrag = drag == null ? null : ((Component)drag).gameObject;
                return;
            }
            if (pointer == null) return;
            pointer.delta = touch.position - pointer.position;
            pointer.position = touch.position;
            pointer.pointerCurrentRaycast = Raycast(touch.position).FirstOrDefault();
            // A drag begins on any nonzero movement here. Unity waits until the pointer has moved
            // past the event system's drag threshold, and it also sends OnInitializePotentialDrag
            // on press.
            if (touch.phase == TouchPhase.Moved && pointer.pointerDrag != null && pointer.delta.sqrMagnitude > 0)
            {
                var go = pointer.pointerDrag;
                if (!pointer.dragging)
                {
                    pointer.dragging = true;
                    pointer.eligibleForClick = false;
                    var begin = Handler<IBeginDragHandler>(go);
                    if (begin != null) Engine.Guard(() => begin.OnBeginDrag(pointer));
                }
                var drag = Handler<IDragHandler>(go);
                if (drag != null) Engine.Guard(() => drag.OnDrag(pointer));
            }
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                var p = pointer;
                pointer = null;
                var up = Handler<IPointerUpHandler>(p.pointerPress != null ? p.pointerPress : p.rawPointerPress);
                if (up != null) Engine.Guard(() => up.OnPointerUp(p));
                var click = Handler<IPointerClickHandler>(p.pointerCurrentRaycast.gameObject);
                if (p.eligibleForClick && click != null && ReferenceEquals(click, Handler<IPointerClickHandler>(p.rawPointerPress)))
                    Engine.Guard(() => click.OnPointerClick(p));
                // No OnDrop is sent here, unlike Unity, which sends it to the drop handler under
                // the pointer before OnEndDrag.
                if (p.dragging)
                {
                    var end = Handler<IEndDragHandler>(p.pointerDrag);
                    if (end != null) Engine.Guard(() => end.OnEndDrag(p));
                }
            }
        }
    }
}
