/*
 * Pans and zooms a perspective camera by touch. In the Windows editor it uses the mouse instead,
 * unless OverrideForTouch is set. One finger pans in world X and Z, clamped to fixed bounds. Two
 * fingers zoom by changing the field of view, but only after EventManager has reported a pinch,
 * and a map release clears that flag. Drag events are only stored. The zoom tracking state must be
 * cleared whenever the finger count changes, so that a new pinch starts by recording positions.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour
{
    private static readonly float PanSpeed = 20f;
    private static readonly float ZoomSpeedTouch = 5f;
    private static readonly float ZoomSpeedMouse = 5f;
    private static readonly float[] BoundsX = new float[] { -40f, 50f };
    private static readonly float[] BoundsZ = new float[] { -30f, 55f };
    private static readonly float[] ZoomBounds = new float[] { 10f, 85f };

    private Camera cam = null;
    private Vector3 lastPanPosition;
    private int panFingerId;

    private bool wasZoomingLastFrame;
    private Vector2[] lastZoomPositions;

    private Vector3 dragAdd;
    private Vector3 lastDragAdd;
    private Vector3 dragCurrent;
    private bool touchPinch;
    public bool OverrideForTouch;

    private void Awake()
    {
        cam = GetComponent<Camera>();
    }

    private void Update()
    {
        // In the Windows editor the mouse stands in for touch. Setting OverrideForTouch forces the
        // touch path there too.
        if (!OverrideForTouch && (Application.platform == RuntimePlatform.WindowsEditor))
        {
            HandleMouse();
        }
        else
        {
            HandleTouch();
        }
    }

    private void OnEnable()
    {
        EventManager.OnMapDrag += EventManager_OnMapDrag;
        EventManager.OnMapPinch += EventManager_OnMapPinch;
        EventManager.OnMapRelease += EventManager_OnMapRelease;
    }
    void OnDisable()
    {
        EventManager.OnMapDrag -= EventManager_OnMapDrag;
        EventManager.OnMapPinch -= EventManager_OnMapPinch;
        EventManager.OnMapRelease -= EventManager_OnMapRelease;
    }
    private void EventManager_OnMapDrag(Vector3 value, Vector3 value2)
    {
        dragCurrent = value;
        dragAdd = value2;
    }
    private void EventManager_OnMapRelease(Vector3 value)
    {
        touchPinch = false;
    }
    private void EventManager_OnMapPinch(Touch value, Touch value2)
    {
        // This flag gates zooming in HandleTouch. It stays set until OnMapRelease fires, even if
        // the finger count drops.
        touchPinch = true;
    }

    private void HandleTouch()
    {
        switch (Input.touchCount)
        {
            // One finger pans. Clearing wasZoomingLastFrame makes the next pinch record a fresh
            // baseline instead of comparing against old finger positions.
            case 1:
                // Panning
                wasZoomingLastFrame = false;
                var touch = Input.GetTouch(0);
                // Began records the start point and the finger. After that, only Moved events from
                // that same finger pan the camera.
                if (touch.phase == TouchPhase.Began)
                {
                    lastPanPosition = touch.position;
                    panFingerId = touch.fingerId;
                }
                else if (touch.fingerId == panFingerId && touch.phase == TouchPhase.Moved)
                {
                    PanCamera(touch.position);
                }
                break;
            case 2:
                // The first finger's place is kept, so a pan after the pinch starts from it.
                lastPanPosition = Input.GetTouch(0).position;
                if (touchPinch)
                {
                    // Zooming
                    var newPositions = new Vector2[] { Input.GetTouch(0).position, Input.GetTouch(1).position };
                    Debug.Log(Input.GetTouch(0).position + " " + Input.GetTouch(1).position);
                    // The first zoom frame only records positions, so the FOV does not jump from
                    // an old baseline.
                    if (!wasZoomingLastFrame)
                    {
                        lastZoomPositions = newPositions;
                        wasZoomingLastFrame = true;
                    }
                    else
                    {
                        // Spreading the fingers makes the offset positive. For example, spacing
                        // going from 300 to 304 pixels gives an offset of 4, which with speed 5
                        // narrows the FOV by 20 degrees.
                        var newDistance = Vector2.Distance(newPositions[0], newPositions[1]);
                        var oldDistance = Vector2.Distance(lastZoomPositions[0], lastZoomPositions[1]);
                        var offset = newDistance - oldDistance;

                        ZoomCamera(offset, ZoomSpeedTouch);

                        lastZoomPositions = newPositions;
                    }
                }
                else
                {
                    // Without a reported pinch, two fingers only copy the latest drag delta.
                    lastDragAdd = dragAdd;
                }
                break;

            // With zero or three or more touches, zoom tracking stops.
            default:
                wasZoomingLastFrame = false;
                break;
        }
    }
    private void HandleMouse()
    {
        // On mouse down, capture it's position.
        // Otherwise, if the mouse is still down, pan the camera.
        if (Input.GetMouseButtonDown(0))
        {
            lastPanPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0))
        {
            PanCamera(Input.mousePosition);
        }

        // Check for scrolling to zoom the camera
        var scroll = Input.GetAxis("Mouse ScrollWheel");
        ZoomCamera(scroll, ZoomSpeedMouse);
    }

    private void PanCamera(Vector3 newPanPosition)
    {
        // Determine how much to move the camera
        var offset = cam.ScreenToViewportPoint(lastPanPosition - newPanPosition);
        var move = new Vector3(offset.x * PanSpeed, 0, offset.y * PanSpeed);

        // Perform the movement
        transform.Translate(move, Space.World);

        // Ensure the camera remains within bounds.
        Vector3 pos = transform.position;

        // Clamping after the move keeps X within -40..50 and Z within -30..55. Y is left
        // unchanged.
        pos.x = Mathf.Clamp(transform.position.x, BoundsX[0], BoundsX[1]);
        pos.z = Mathf.Clamp(transform.position.z, BoundsZ[0], BoundsZ[1]);


        transform.position = pos;

        // Cache the position
        lastPanPosition = newPanPosition;
    }

    private void ZoomCamera(float offset, float speed)
    {
        // Frames with no scroll or pinch change return here without touching the FOV.
        if (offset == 0)
        {
            return;
        }

        // Subtracting means a positive offset narrows the FOV, which zooms in. The result is
        // clamped to 10..85 degrees.
        cam.fieldOfView = Mathf.Clamp(cam.fieldOfView - (offset * speed), ZoomBounds[0], ZoomBounds[1]);
    }
}
