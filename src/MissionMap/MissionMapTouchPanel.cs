using UnityEngine;
using UnityEngine.EventSystems;

namespace MissionMap
{
    public class MissionMapTouchPanel : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
    {
        /// <summary>
        /// Stays true until the last finger lifts, so a finger left after a pinch does not drag the
        /// map.
        /// </summary>
        private bool pinching = false;

        public virtual void OnDrag(PointerEventData eventData)
        {
            // Two touches are a pinch; one touch drags only if no pinch is in progress.
            if (Input.touchCount == 2) //pinch or zoom
            {
                pinching = true;
                EventManager.MapPinch(Input.GetTouch(0), Input.GetTouch(1));
            }
            else if (Input.touchCount < 2 && !pinching) //we just drag
            {
                EventManager.MapDrag(eventData.position, eventData.delta);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            EventManager.MapTouch(eventData.position);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (Input.touchCount == 1 || (Input.touchCount == 2 && Input.GetTouch(0).phase == TouchPhase.Ended && Input.GetTouch(1).phase == TouchPhase.Ended)) pinching = false;
            EventManager.MapRelease(eventData.position);
        }
    }
}
